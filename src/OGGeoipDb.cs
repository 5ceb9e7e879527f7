using System;

/// <summary>
/// The geoip web service's answer, e.g. {"country":{"iso_code":"TW"}}.
/// </summary>
[Serializable]
public class OGGeoipDb
{
    [Serializable]
    public class Country
    {
        public string iso_code; // ISO 3166 country code
    }

    public Country country = new Country();
}
