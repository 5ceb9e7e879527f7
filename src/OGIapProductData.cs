using System;

/// <summary>
/// An in-app product, element of OGKey.OGIapProductDataList. The project defines none.
/// </summary>
[Serializable]
public class OGIapProductData
{
}
