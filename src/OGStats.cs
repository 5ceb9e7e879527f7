using System;
using UnityEngine;

/// <summary>
/// Counts sessions, active days and app time, and calls onEverySecondDelegate once per second of
/// app time. Counting starts with Init.
/// </summary>
public class OGStats : BasePlugin
{
    public delegate void OnEverySecondDelegate(int appTimeInSeconds);

    public OnEverySecondDelegate onEverySecondDelegate;

    public OGStatsDb db;

    bool m_isInit = false;
    bool m_isPaused = false;
    double m_appTimeInSeconds = 0;
    int m_wholeSeconds = 0;

    #region Public API

    /// <summary>
    /// App time of this run.
    /// </summary>
    public float AppTimeInSeconds
    {
        get { return (float)m_appTimeInSeconds; }
    }

    /// <summary>
    /// App time of every run, this one included.
    /// </summary>
    public int AccumAppTimeInSeconds
    {
        get { return (int)db.appTimeInSeconds; }
    }

    #endregion

    #region Plugin

    public override void Init()
    {
        db = TechMgr.Datastore.GetModel<OGStatsDb>();

        DateTime now = DateTime.UtcNow;

        if (string.IsNullOrEmpty(db.userGuid))
        {
            db.userGuid = Guid.NewGuid().ToString();
            db.dateTimeFirstActive = now;
        }

        // A start on a new day, or the very first start, counts one more active day.
        if (db.numOfSessions == 0 || db.dateTimeLastActive.Date != now.Date)
        {
            db.numOfDaysActive++;
        }

        db.numOfSessions++;
        db.dateTimeLastActive = now;
        db.numOfDaysInstalled = (now.Date - db.dateTimeFirstActive.Date).Days;

        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
        m_isInit = true;

        if (m_logEnabled) Debug.Log("[OGStats].Init: userGuid = " + db.userGuid + ", session " + db.numOfSessions +
            ", days active = " + db.numOfDaysActive + ", days installed = " + db.numOfDaysInstalled);
    }

    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (!m_isInit)
            return;

        m_isPaused = pauseStatus;
        if (pauseStatus)
        {
            db.dateTimeLastActive = DateTime.UtcNow;
            TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();

            if (m_logEnabled) Debug.Log("[OGStats]._OnApplicationPause: saved, app time = " + db.appTimeInSeconds);
        }
    }

    #endregion

    #region Private Method

    void Update()
    {
        // Time in the background is not app time.
        if (!m_isInit || m_isPaused)
            return;

        m_appTimeInSeconds += Time.deltaTime;
        db.appTimeInSeconds += Time.deltaTime;

        while (m_wholeSeconds < (int)m_appTimeInSeconds)
        {
            m_wholeSeconds++;
            if (onEverySecondDelegate != null)
            {
                onEverySecondDelegate(m_wholeSeconds);
            }
        }
    }

    #endregion
}
