using System;

/// <summary>
/// OGStats' model, kept by OGDatastore. Times are UTC.
/// </summary>
[Serializable]
public class OGStatsDb
{
    public string userGuid;
    public bool hasOpenedBackdoor;
    public double appTimeInSeconds; // entire life time
    public int numOfSessions;
    public DateTime dateTimeFirstActive;
    public DateTime dateTimeLastActive;
    public int numOfDaysActive; // days with a start
    public int numOfDaysInstalled; // days since the first start
}
