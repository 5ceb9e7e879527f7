/*
 * Holds a serializable snapshot of tutorial, stage-mode, endless-mode and general player stats
 * that mirrors fields kept in GameDb. The copy method pulls each value from
 * TechMgr.Datastore.GameDb, so the snapshot is current only after it runs, and the field defaults
 * apply until then. Not every GameDb field is mirrored, and TestingTag is never overwritten by the
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class AnalyticsDB
{
    //Tutorial 
    public string ModeType = "NotSetYet";
    public bool isTutorialPass;
    public bool isTutorialStart;
    public int Tutorial_TooLateCount;
    public int Tutorial_TooFastCount;
    public int Tutorial_WrongSideCount;
    public int Tutorial_DidntSwingCount;
    public bool Tutorial_IsFirstPartPass;
    public int Tutorial_RetryCount;
    // =======

    // Stage 模式
    public List<StageModeAnalyticData> StageAnalyticsDataList = new List<StageModeAnalyticData>();
    public bool isAllLevelComplete;
    /// <summary>
    /// Stays 0 here until copied, whereas GameDb starts it at 1.
    /// </summary>
    public int HighestStageReached;    
    public string TestingTag = "2017/12/29";

    /// <summary>
    /// Defaults of -1 and empty mean no tuning set until the copy fills them from GameDb.
    /// </summary>
    public int TuningSetNumber = -1;
    public string TuningSetName = string.Empty;
    // =====================

    // Endless 模式
    public List<EndlessModeAnalyticsData> EndlessModeAnalyticsDataList = new List<EndlessModeAnalyticsData>();
    public int EndlessRetryTime;
    // =======================


    public bool isWillingToShare;
    public int BestScore;
    public bool isPlayerKnowTheRule;

    /// <summary>
    /// Assigns field by field with no checks. The two list fields take the same list objects GameDb
    /// holds, so later changes to those lists show up here too, while the value fields keep the
    /// values they had when copied.
    /// </summary>
    public void __UpdateCustomFieldsBeforeUploading()
    {
        ModeType = TechMgr.Datastore.GameDb.ModeType;
        isTutorialStart = TechMgr.Datastore.GameDb.isTutorialStart;
        isTutorialPass = TechMgr.Datastore.GameDb.isTutorialPass;
        Tutorial_TooLateCount = TechMgr.Datastore.GameDb.Tutorial_TooLateCount;
        Tutorial_TooFastCount = TechMgr.Datastore.GameDb.Tutorial_TooFastCount;
        Tutorial_WrongSideCount = TechMgr.Datastore.GameDb.Tutorial_WrongSideCount;
        Tutorial_DidntSwingCount = TechMgr.Datastore.GameDb.Tutorial_DidntSwingCount;
        Tutorial_IsFirstPartPass = TechMgr.Datastore.GameDb.Tutorial_IsFirstPartPass;
        Tutorial_RetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount;

        StageAnalyticsDataList = TechMgr.Datastore.GameDb.StageModeAnalyticsDataList;
        isAllLevelComplete = TechMgr.Datastore.GameDb.isAllLevelComplete;
        HighestStageReached = TechMgr.Datastore.GameDb.HighestStageReached;
        TuningSetNumber = TechMgr.Datastore.GameDb.TuningSetNumber;
        TuningSetName = TechMgr.Datastore.GameDb.TuningSetName;

        EndlessModeAnalyticsDataList = TechMgr.Datastore.GameDb.EndlessModeAnalyticsDataList;
        EndlessRetryTime = TechMgr.Datastore.GameDb.EndlessRetryTime;

        isWillingToShare = TechMgr.Datastore.GameDb.isWillingToShare;
        BestScore = TechMgr.Datastore.GameDb.BestScore;
        isPlayerKnowTheRule = TechMgr.Datastore.GameDb.isPlayerKnowTheRule;
    }
}
