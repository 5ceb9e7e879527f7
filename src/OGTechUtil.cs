using System.Globalization;

public static class OGTechUtil
{
    /// <summary>
    /// The value with leading zeros up to width digits: PadZero(0, 4) is "0000".
    /// </summary>
    public static string PadZero(int value, int width)
    {
        return value.ToString("D" + width, CultureInfo.InvariantCulture);
    }
}
