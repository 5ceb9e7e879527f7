/*
 * Plain data holder for the game's persisted player state: tutorial miss counters and flags,
 * stage-mode progress and tuning set, endless-mode records and general preferences. AnalyticsDB
 * copies most of these fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class GameDb
{
    public int gameDbSchemaVersion;
    /// <summary>
    /// XmlIgnore keeps this constant out of XML output. A fresh instance has gameDbSchemaVersion 0
    /// until it is set, while the latest value is 2.
    /// </summary>
    [XmlIgnoreAttribute]
    public static readonly int LatestGameDbSchemaVersion = 2;

    public bool isVirginDb = true;
    //Tutorial 
    public string ModeType = "NotSetYet";
    public bool EndlessTutorialPass;
    public int Tutorial_TooLateCount;
    public int Tutorial_TooFastCount;
    public int Tutorial_WrongSideCount;
    public int Tutorial_DidntSwingCount;
    public bool isTutorialStart;
    public bool isTutorialPass;

    public bool Tutorial_IsFirstPartPass;
    public int Tutorial_RetryCount;
    // =======


    // Stage 模式
    public string TuningSetName = string.Empty;
    /// <summary>
    /// -1 means no tuning set has been chosen.
    /// </summary>
    public int TuningSetNumber = -1;
    public List<StageModeAnalyticData> StageModeAnalyticsDataList = new List<StageModeAnalyticData>();
    public int HighestStageReached = 1;
    public bool isAllLevelComplete; // 是否在 stage mode 已經走完每個level, 而正處於reevalug階段
    // =====================

    // Endless 模式
    public List<EndlessModeAnalyticsData> EndlessModeAnalyticsDataList = new List<EndlessModeAnalyticsData>();
    public int EndlessRetryTime;
    // =======================


    public bool isWillingToShare;
    public int BestScore;
    public bool isPlayTableTennisSurveyShow;
    public bool isPlayerKnowTheRule;
}
