using UnityEngine;

/// <summary>
/// The start, on the first scene's object: starts TechMgr, picks the player's mode and tuning set
/// once, loads the current stage and shows the mode's scene.
/// </summary>
public class GameMgr : Singleton<GameMgr>
{
    public Audios Audios;
    public Scenes Scenes;
    public Tuner Tuner;

    [Header("KeyFrame")]
    public int LeftFastPlayerHitBackStartFrame = 6;
    public int LeftFastPLayerHitBackEndFrame = 11;
    public int RightFastPlayerHitBackStartFrame = 6;
    public int RightFastPLayerHitBackEndFrame = 12;

    public int LeftSlowPlayerHitBackStartFrame = 10;
    public int LeftSlowPlayerHitBackEndFrame = 15;
    public int RightSlowPlayerHitBackStartFrame = 13;
    public int RightSlowPlayerHitBackEndFrame = 19;

    public float UIScaleFactor = 1f;
    public int BestScore;
    /// <summary>
    /// While true a passed stage is replayed instead of unlocking the next.
    /// </summary>
    public bool LockStage;
    public float CurStageStartFrameInterval;

    int curStageOrder = 1;

    /// <summary>
    /// Setting it loads that stage's data through the tuner.
    /// </summary>
    public int CurStageOrder
    {
        get { return curStageOrder; }
        set
        {
            curStageOrder = value;
            SetUpCurStageData();
        }
    }

    void Start()
    {
        TechMgr.Instance.Init();
        var gameDb = TechMgr.Datastore.GameDb;

        // First launch: the mode and tuning set are a per-player test, picked once and saved.
        bool isPicked = false;
        if (gameDb.ModeType == "NotSetYet")
        {
            gameDb.ModeType = Random.Range(0, 2) == 0 ? "Stage" : "Endless";
            isPicked = true;
        }
        if (gameDb.TuningSetNumber == -1)
        {
            gameDb.TuningSetNumber = Random.Range(1, 6);
            gameDb.TuningSetName = Tuner.LevelDatasName(gameDb.TuningSetNumber);
            isPicked = true;
        }
        if (isPicked)
        {
            TechMgr.Datastore.SaveGameDbToDisk();
        }
        Debug.Log("[GameMgr] Mode: " + gameDb.ModeType + ", tuning set: " + gameDb.TuningSetName);

        BestScore = gameDb.BestScore;
        Tuner = new Tuner();
        Tuner.SetWhichOneToUse(gameDb.TuningSetNumber);
        Tuner.Init();
        CurStageOrder = gameDb.HighestStageReached;

        UIScaleFactor = (float)Screen.width / Screen.height / (1280f / 2272f);

        Scenes.Init();
        if (gameDb.ModeType == "Endless")
        {
            Scenes.GoToScene<GameSceneEndless>();
        }
        else
        {
            Scenes.GoToScene<GameScene>();
        }
    }

    /// <summary>
    /// Loads the current stage's data and its start frame interval.
    /// </summary>
    public void SetUpCurStageData()
    {
        if (Tuner == null)
        {
            return;
        }
        Tuner.LoadLevelProb(curStageOrder);
        CurStageStartFrameInterval = Tuner.Level_StartFrameInterval();
    }

    /// <summary>
    /// Reports the passed stage and moves to the next one (or replays it while LockStage is on),
    /// raising the highest stage reached, then saves.
    /// </summary>
    public void UnLockNextStage()
    {
        TechMgr.AnalyticsServer.LogHighestStageOrderPassed(CurStageOrder);
        if (LockStage)
        {
            SetUpCurStageData();
        }
        else
        {
            CurStageOrder = CurStageOrder + 1;
            if (CurStageOrder > TechMgr.Datastore.GameDb.HighestStageReached)
            {
                TechMgr.Datastore.GameDb.HighestStageReached = CurStageOrder;
            }
        }
        TechMgr.Datastore.SaveGameDbToDisk();
    }
}
