/*
 * Runs the endless mode of a two-player table game: a serve animation, then a looping coroutine
 * that steps through ball-trail sprites each round. That loop opens and closes a hit window, and
 * ends either in a scored return or in the lose sequence. GoLeft and GoRight move the player and
 * start a swing coroutine, which reads the window and side flags the trail loop writes. Each
 * round's ball type and base frame time come from the tuner and depend on the score, and
 * SetCurRoundMovement must run before SetCurRoundDirection because the second reads what the first
 * stores. Several coroutines, started and stopped by name, share state through the public fields
 * (CurSpriteIndex, IsHitBack, IsAbleToHitBack). On a loss the best score and an analytics record
 * are stored, then the table slides away and the result group is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneEndless : BaseScene
{
    #region Public Fields
    // About Server And Analytics
    public GameDb GameDb;

    // About Tuner
    public OnScreenTuner Tuner;

    // Convenience
    public OGStats OGStats;
    public OGAnalytics OGAnalytics;
    public OGDatastore OGDataStore;

    // Scene UI
    public GameSceneEndlessUI GameSceneUI;

    public TouchTableNotification RightNotification;
    public TouchTableNotification LeftNotification;

    /// <summary>
    /// Trail sprite sequences for each side and speed. SetCurRoundDirection copies one of them into
    /// BallTrailSequenceTmp, and CurSpriteIndex indexes it. Each sequence must be longer than the
    /// key frames used for its side, or the trail loop indexes past its end.
    /// </summary>
    public Sprite[] Stage_SlowBallL;
    public Sprite[] Stage_SlowBallR;
    public Sprite[] Stage_FastBallL;
    public Sprite[] Stage_FastBallR;

    /// <summary>
    /// Element 0 is the rest pose, and each swing coroutine restores it after cycling through every
    /// frame.
    /// </summary>
    public Sprite[] Stage_ManASwing;
    public Sprite[] Stage_ManBSwing;

    public Sprite[] Stage_ManALoseR;
    public Sprite[] Stage_ManALoseL;
    public Sprite[] Stage_ManBLoseR;
    public Sprite[] Stage_ManBLoseL;

    public Sprite[] Stage_StartBall;
    /// <summary>
    /// BManStartAnim starts the serve only when its index equals Length - 4, so this array needs at
    /// least four frames or the serve never begins.
    /// </summary>
    public Sprite[] StageStartManB;
    public Sprite[] ManBFastStartBall;

    /// <summary>
    /// Sequence for the current round, replaced in SetCurRoundDirection each round; the ball trail
    /// images show its frames.
    /// </summary>
    public Sprite[] BallTrailSequenceTmp;
    /// <summary>
    /// Chosen by ball side in SetCurRoundDirection. StartBallAnim forces the left set when the
    /// serve is missed.
    /// </summary>
    public Sprite[] PlayerLoseBallSequence;
    public Sprite[] EnemyLoseBallSequence;

    public Sprite NothingSprite;
    public Sprite GameStartSprite;

    public Sprite HitBtnPress;
    public Sprite HitBtnNotPress;

    public Sprite ManWinImage;
    public Sprite ManLoseImage;
    public Sprite LoseTableSprite;
    public Sprite NormalTableSprite;

    public Image BgImage;
    public Image ManBWinLoseImage;
    public Image ManAWinLoseImage;
    public Image ControlPanelImage;

    /// <summary>
    /// Table currently in play. It stays null until ChangeMainImage first runs, and the loss and
    /// return slides move it, so it must be set before either runs.
    /// </summary>
    public Image MainImageTmp;
    public Image MainImage1;
    public Image MainImage2;
    public Image ManBImage;
    public Image ManBSurpriseImage;
    public Image ManAImage;
    public Image ManASurpriseImage;
    public Image BallTrailImage;
    public Image TableImage;
    public Image DirectionReminderDialogImage;

    public Text DirectionReminderText;
    public Text MissNotificationText;
    public Text ScoreText;
    public Text BestScoreText;
    public Text HitNowText;

    // Cur Round State
    public int Score = 0;
    /// <summary>
    /// Index into BallTrailSequenceTmp. It is reset to 0 by Reset and at the end of each sequence.
    /// A valid swing jumps it to the hit-back end frame.
    /// </summary>
    public int CurSpriteIndex = 5;
    /// <summary>
    /// Loaded from the tuner in Reset. In the trail loop a value above 0 allows ManB's fast swing
    /// on the last frame, and a value of exactly 1 speeds up the ball after the window closes.
    /// </summary>
    public int RemainGoal = 10;

    public int BestScore;

    /// <summary>
    /// Guards GoLeft and GoRight: input is ignored until ManASwingAnim finishes its frames and
    /// clears this flag.
    /// </summary>
    public bool IsSwing = false;
    /// <summary>
    /// Set by a valid swing. The trail loop consumes it at the end frame, where it scores and
    /// clears it. StartBallAnim also checks it each serve frame.
    /// </summary>
    public bool IsHitBack = false;
    /// <summary>
    /// Compared with IsBallFromLeft: a swing counts only when they match, and a mismatch at loss
    /// time gives the wrong-side message.
    /// </summary>
    public bool IsPlayerAtLeft = false;

    public bool IsBallFromLeft = false;
    /// <summary>
    /// True from the hit-back start frame until the end frame, or from serve frame 6 until serve
    /// frame 11.
    /// </summary>
    public bool IsAbleToHitBack = false;
    /// <summary>
    /// isGameStart makes StartGame run once per run. isLose gates the retry branch of OnClick and
    /// suppresses the too-early text after a loss.
    /// </summary>
    private bool isGameStart;
    private bool isLose;

    public int CurStageOrder = 0;

    [Header("CurStageData")]
    public int CurRound = 1;
    /// <summary>
    /// Counts serve frames in StartBallAnim and is zeroed when the serve is returned. ManASwingAnim
    /// adds it with the trail and lose counters to get the analytics hit frame.
    /// </summary>
    public int FirstBallFrameIndex;
    public int LoseFrameIndex;
    /// <summary>
    /// Seconds per trail frame. Reset sets it to 0.045 after the round setup, so the serve runs at
    /// that rate. SetCurRoundMovement and SetCurRoundDirection overwrite it for later rounds.
    /// </summary>
    public float FrameInterval = 0.03f;
    /// <summary>
    /// Base interval for the current score band. It changes only at threshold scores, so it keeps
    /// its value between them: scores 4 to 9 keep 0.047 from score 3.
    /// </summary>
    public float FrameIntervalTmp = 0f;
    public float NormalFrameInterval;
    public RoundData FirstRoundData = new RoundData()
    {
        IsFromLeft = true,
        MovementType = MovementType.Fast,
        SpeedType = SpeedType.Nothing
    };

    /// <summary>
    /// CurRoundData drives this round. NextRoundData is read ahead so ManB's swing can be chosen
    /// one round early.
    /// </summary>
    public RoundData CurRoundData = new RoundData();
    public RoundData NextRoundData = new RoundData();

    public MovementType CurMovementType = MovementType.Normal;
    public MovementType NextMovementType = MovementType.Normal;

    [Header("KeyFrame")]
    private int PlayerHitBackStartFrame = 0;
    private int PLayerHitBackEndFrame = 0;
    private int TouchTableFrame = 0;

    // KeyFrame
    private int LeftFastPlayerHitBackStartFrame = 5;
    private int LeftFastPLayerHitBackEndFrame = 11;

    private int RightFastPlayerHitBackStartFrame = 6;
    private int RightFastPLayerHitBackEndFrame = 12;

    private int LeftSlowPlayerHitBackStartFrame = 9;
    private int LeftSlowPlayerHitBackEndFrame = 15;

    private int RightSlowPlayerHitBackStartFrame = 13;
    private int RightSlowPlayerHitBackEndFrame = 19;

    private int LeftFastTouchTableFrame = 3;
    private int LeftSlowTouchTableFrame = 7;

    private int RightFastTouchTableFrame = 3;
    private int RightSlowTouchTableFrame = 9;

    /// <summary>
    /// Serve description put into BallQueue by every Reset.
    /// </summary>
    private EndlessSetsDataObj firstBallSet = new EndlessSetsDataObj()
    {
        IsFromLeft = true,
        MovementType = MovementType.Fast
    };
    public Queue<EndlessSetsDataObj> BallQueue = new Queue<EndlessSetsDataObj>();

    // Sprite Image View
    public Image LeftFastBallTrailImage;
    public Image LeftSlowBallTrailImage;
    public Image LeftManALoseImage;

    public Image RightFastBallTrailImage;
    public Image RightSlowBallTrailImage;
    public Image RightManALoseImage;

    public Image TossBallTrailImage;

    public Image FirstBallTrailImage;
    public Image ManBLeftLoseImage;
    public Image ManBRightLoseImage;

    /// <summary>
    /// Trail image chosen for the round. ManASwingAnim restores it after a hit because
    /// ChangeTrialImage may already have switched to a lose trail.
    /// </summary>
    private Image curRoundTrailImage = null;
    private EndlessSetsDataObj curSetsDataObj = null;
    /// <summary>
    /// Counts losses for the background color cycle: loseCount 1 to 4 gives index 0, 5 to 9 gives
    /// 1, and 25 wraps back to 0.
    /// </summary>
    private int loseCount = 0;
    private string[] colorList = new string[5] { "FFCB39", "2EEDC8", "FF7DA8", "64A3FF", "69DEF9" };
    /// <summary>
    /// Cached waits. A WaitForSeconds keeps the duration it was built with, so BallTrailAnimDelay
    /// is rebuilt every time FrameInterval changes.
    /// </summary>
    private WaitForSeconds BallTrailAnimDelay = new WaitForSeconds(0.065f);
    private WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    private WaitForSeconds ManASwingAnimDelay = new WaitForSeconds(0.034f);
    private WaitForSeconds PlayerLoseAnimDelay = new WaitForSeconds(0.06f);

    public EndlessModeAnalyticsData analyticsData = new EndlessModeAnalyticsData();

    /// <summary>
    /// Toggled after each loss: starting true, the first loss posts to the analytics server, the
    /// second saves GameDb to disk, the third posts, and so on. Reset does not restore it.
    /// </summary>
    public bool PostToAnalyticOrSaveGameDb = true;
    #endregion Public Fields

    #region OnViewEnable/Disable

    protected override void OnViewEnable()
    {
        // Service references are cached on each enable and then used by Reset and the loss path.
        GameDb = TechMgr.Datastore.GameDb;
        OGStats = TechMgr.Stats;
        OGAnalytics = TechMgr.AnalyticsServer;
        OGDataStore = TechMgr.Datastore;
        BestScoreText.text = "BEST: " + TechMgr.Datastore.GameDb.BestScore;
        GameSceneUI.Home_TitleAnimation();
        // Reset runs last so it can use the datastore values assigned above.
        Reset();
    }

    protected override void OnViewDisable()
    {
    }

    /// <summary>
    /// Restores the state of a new run. It is called on enable, on retry after a loss, after a
    /// stage pass, on MovePlayerBack and on GoToSpecificStage.
    /// </summary>
    public void Reset()
    {
        // Current Round State
        RemainGoal = Singleton<GameMgr>.Instance.Tuner.Level_Goal();
        BestScore = TechMgr.Datastore.GameDb.BestScore;

        CurSpriteIndex = 0;
        LoseFrameIndex = 0;
        FirstBallFrameIndex = 0;
        CurRound = 1;
        isLose = false;
        isGameStart = false;
        // A fresh record for each run, replaced before SetCurRoundMovement writes ball types into
        // it.
        analyticsData = new EndlessModeAnalyticsData();

        ManBImage.sprite = Stage_ManBSwing[0];
        BallQueue.Clear();

        BallQueue.Enqueue(firstBallSet);
        Score = 0;
        ScoreText.text = Score + string.Empty;
        BestScoreText.text = "BEST: " + TechMgr.Datastore.GameDb.BestScore;

        // Order matters: SetCurRoundMovement fills CurRoundData and CurMovementType, which
        // SetCurRoundDirection reads to choose the trail, frames and speed.
        SetCurRoundMovement();
        SetCurRoundDirection();

        // This overrides the interval the two calls above just computed. The serve waits on
        // FrameInterval directly, so it runs at 0.045 s per frame. BallTrailAnim calls
        // SetCurRoundDirection again when it starts, which rebuilds the delay.
        FrameInterval = 0.045f;
        ManAImage.enabled = true;
        ManBImage.enabled = true;
        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;
        MissNotificationText.text = string.Empty;
        GameSceneUI.HideFingerTouch();

        // Key Frame
        LeftFastPlayerHitBackStartFrame = Singleton<GameMgr>.Instance.LeftFastPlayerHitBackStartFrame;
        LeftFastPLayerHitBackEndFrame = Singleton<GameMgr>.Instance.LeftFastPLayerHitBackEndFrame;

        RightFastPlayerHitBackStartFrame = Singleton<GameMgr>.Instance.RightFastPlayerHitBackStartFrame;
        RightFastPLayerHitBackEndFrame = Singleton<GameMgr>.Instance.RightFastPLayerHitBackEndFrame;

        LeftSlowPlayerHitBackStartFrame = Singleton<GameMgr>.Instance.LeftSlowPlayerHitBackStartFrame;
        LeftSlowPlayerHitBackEndFrame = Singleton<GameMgr>.Instance.LeftSlowPlayerHitBackEndFrame;

        RightSlowPlayerHitBackStartFrame = Singleton<GameMgr>.Instance.RightSlowPlayerHitBackStartFrame;
        RightSlowPlayerHitBackEndFrame = Singleton<GameMgr>.Instance.RightSlowPlayerHitBackEndFrame;
    }
    #endregion OnViewEnable/Disable

    /// <summary>
    /// Alternates between two table images by checking the current one's object name; the first
    /// call picks MainImage1. It then looks up the new table's children by name. If a name is
    /// missing, Transform.Find returns null and GetComponent throws.
    /// </summary>
    public void ChangeMainImage()
    {
        if (MainImageTmp == null)
        {
            MainImageTmp = MainImage1;
        }
        else if (MainImageTmp.gameObject.name == "Main1 Image")
        {
            MainImageTmp = MainImage2;
        }
        else
        {
            MainImageTmp = MainImage1;
        }
        // These rebinds make later code drive the new table's ManB, texts and notifications.
        // ManAImage and the trail images are not rebound and stay shared between tables.
        ManBImage = MainImageTmp.transform.Find("ManB Image").GetComponent<Image>();
        DirectionReminderDialogImage = MainImageTmp.transform.Find("DirectionReminderDialog Image").GetComponent<Image>();
        DirectionReminderText = DirectionReminderDialogImage.gameObject.transform.Find("DirectionReminder Text").GetComponent<Text>();
        LeftNotification = MainImageTmp.transform.Find("LeftTouch Mask").GetComponent<TouchTableNotification>();
        RightNotification = MainImageTmp.transform.Find("RightTouch Mask").GetComponent<TouchTableNotification>();
        ScoreText = MainImageTmp.transform.Find("StageOrder Text").GetComponent<Text>();
        ManBWinLoseImage = MainImageTmp.transform.Find("ManBWinLose Image").GetComponent<Image>();
        BestScoreText = MainImageTmp.transform.Find("Level Text").GetComponent<Text>();
        ManBSurpriseImage = ManBImage.gameObject.transform.Find("ManBSurprise Image").GetComponent<Image>();
    }

    /// <summary>
    /// Records the outgoing ball type, sets tuner weights and the base interval for the score band,
    /// then takes the current round and reads the next one from the tuner.
    /// </summary>
    public void SetCurRoundMovement()
    {
        // CurRoundData still holds the previous round here, so this writes PrevBallType before the
        // new data is fetched.
        if (CurRoundData.IsFromLeft)
        {
            analyticsData.PrevBallType = "Left " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }
        else
        {
            analyticsData.PrevBallType = "Right " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }
        // Set Normal Probability According To Score
        if (Score < 3)
        {
            // Six weights in an order defined by the tuner.
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(80, 20, 0, 0, 0, 0);
            FrameIntervalTmp = 0.05f;
        }
        else if (Score == 3)
        {
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(10, 90, 0, 0, 0, 0);
            FrameIntervalTmp = 0.047f;
        }
        else if (Score == 10)
        {
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(50, 20, 20, 0, 0, 10);
            FrameIntervalTmp = 0.047f;
        }
        else if (Score == 15)
        {
            // At scores 15, 30 and 45 the tuner is also forced to a left fast ball before the new
            // weights are set.
            Singleton<GameMgr>.Instance.Tuner.Endless_ForceSetToLeftFast();
            FrameIntervalTmp = 0.045f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(40, 20, 20, 0, 0, 20);
        }
        else if (Score == 22)
        {
            FrameIntervalTmp = 0.045f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(20, 20, 20, 15, 0, 25);
        }
        else if (Score == 30)
        {
            Singleton<GameMgr>.Instance.Tuner.Endless_ForceSetToLeftFast();
            FrameIntervalTmp = 0.043f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(20, 10, 20, 30, 0, 20);
        }
        else if (Score == 37)
        {
            FrameIntervalTmp = 0.041f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(30, 20, 0, 15, 0, 30);
        }
        else if (Score == 45)
        {
            Singleton<GameMgr>.Instance.Tuner.Endless_ForceSetToLeftFast();
            FrameIntervalTmp = 0.04f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(10, 20, 0, 20, 10, 40);
        }
        else if (Score == 52)
        {
            FrameIntervalTmp = 0.04f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(10, 10, 0, 45, 10, 25);
        }
        else if (Score == 60)
        {
            FrameIntervalTmp = 0.04f;
            Singleton<GameMgr>.Instance.Tuner.Endless_SetProb(10, 10, 10, 35, 0, 35);
        }
        // Base interval before the speed-type adjustment made in SetCurRoundDirection.
        FrameInterval = FrameIntervalTmp;
        CurMovementType = MovementType.Normal;
        NextMovementType = MovementType.Normal;

        // The current round is fetched from the tuner with the score as argument, then the next
        // round is read so ManB can prepare for a slow ball.
        CurRoundData = Singleton<GameMgr>.Instance.Tuner.Endless_GetRoundDataAndDelete(Score);
        NextRoundData = Singleton<GameMgr>.Instance.Tuner.Endless_GetNextRoundData();

        if (CurRoundData.IsFromLeft)
        {
            analyticsData.CurBallType = "Left " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }
        else
        {
            analyticsData.CurBallType = "Right " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }

        // CurMovementType picks the trail set. NextMovementType decides which ManB swing the trail
        // loop starts.
        CurMovementType = CurRoundData.MovementType;
        NextMovementType = NextRoundData.MovementType;
    }

    /// <summary>
    /// Picks lose sequences, trail sequence, key frames and trail image by ball side, and by Slow
    /// versus any other movement type. It then scales the frame interval by speed type and rebuilds
    /// the trail delay.
    /// </summary>
    public void SetCurRoundDirection()
    {
        IsBallFromLeft = CurRoundData.IsFromLeft;
        if (IsBallFromLeft)
        {
            PlayerLoseBallSequence = Stage_ManALoseL;
            EnemyLoseBallSequence = Stage_ManBLoseL;
            if (CurMovementType == MovementType.Slow)
            {
                BallTrailSequenceTmp = Stage_SlowBallL;
                PlayerHitBackStartFrame = LeftSlowPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = LeftSlowPlayerHitBackEndFrame;
                TouchTableFrame = LeftSlowTouchTableFrame;
                LeftSlowBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = LeftSlowBallTrailImage;
                curRoundTrailImage = LeftSlowBallTrailImage;
            }
            else
            {
                BallTrailSequenceTmp = Stage_FastBallL;
                PlayerHitBackStartFrame = LeftFastPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = LeftFastPLayerHitBackEndFrame;
                TouchTableFrame = LeftFastTouchTableFrame;
                LeftFastBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = LeftFastBallTrailImage;
                BallTrailImage.enabled = true;
                curRoundTrailImage = LeftFastBallTrailImage;
            }
        }
        else
        {
            PlayerLoseBallSequence = Stage_ManALoseR;
            EnemyLoseBallSequence = Stage_ManBLoseR;
            if (CurMovementType == MovementType.Slow)
            {
                BallTrailSequenceTmp = Stage_SlowBallR;
                PlayerHitBackStartFrame = RightSlowPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = RightSlowPlayerHitBackEndFrame;
                TouchTableFrame = RightSlowTouchTableFrame;
                RightSlowBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = RightSlowBallTrailImage;
                curRoundTrailImage = RightSlowBallTrailImage;
            }
            else
            {
                BallTrailSequenceTmp = Stage_FastBallR;
                PlayerHitBackStartFrame = RightFastPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = RightFastPLayerHitBackEndFrame;
                TouchTableFrame = RightFastTouchTableFrame;
                RightFastBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = RightFastBallTrailImage;
                curRoundTrailImage = RightFastBallTrailImage;
            }

            // Only balls from the right show the direction reminder, and only for 0.4 s.
            DirectionReminderDialogImage.gameObject.SetActive(true);
            LeanTween.delayedCall(0.4f, () =>
            {
                DirectionReminderDialogImage.gameObject.SetActive(false);
            });
        }
        if (CurRoundData.SpeedType == SpeedType.Impulse)
        {
            // Impulse runs 20% faster: a base of 0.045 becomes 0.036 s per frame.
            FrameInterval = FrameIntervalTmp * 0.8f;
        }
        else if (CurRoundData.SpeedType == SpeedType.ImpulseEaseIn)
        {
            // Starts slow at 0.06 s and switches to 0.037 s after roughly (start frame - 2)
            // frames. With a start frame of 6 the switch comes after 0.06 × 4 = 0.24 s, two frames
            // before the window opens.
            FrameInterval = 0.06f;
            LeanTween.delayedCall(FrameInterval * (PlayerHitBackStartFrame - 2), () =>
            {
                FrameInterval = 0.037f;
                BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
            });
        }
        else if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
        {
            // Starts very fast and switches to 0.04 s after 0.007 × (start frame - 2) seconds,
            // which is 0.028 s for a start frame of 6. A coroutine resumes at most once per
            // rendered frame, so the first frames advance one sprite per frame.
            FrameInterval = 0.004f;
            LeanTween.delayedCall(0.007f * (PlayerHitBackStartFrame - 2), () =>
            {
                FrameInterval = 0.04f;
                BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
            });
        }
        // Built after the branches so the starting speed applies at once; the delayed callbacks
        // replace it when the speed switches.
        BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
        analyticsData.FrameInterval = FrameInterval;
        analyticsData.HitFrame = 0f;
        analyticsData.HitStartFrame = PlayerHitBackStartFrame;
        analyticsData.HitEndFrame = PLayerHitBackEndFrame;
    }

    /// <summary>
    /// Unlocks the next stage in GameMgr and copies its stage order here.
    /// </summary>
    public void StagePass()
    {
        Singleton<GameMgr>.Instance.UnLockNextStage();
        CurStageOrder = Singleton<GameMgr>.Instance.CurStageOrder;
    }

    /// <summary>
    /// Main ball loop. Each tick it shows one trail sprite, fires ManB swings and the table-touch
    /// effects at key frames, opens and closes the hit window, and at the last frame moves on to
    /// the next round. A miss at the end frame breaks out and ends the coroutine.
    /// </summary>
    private IEnumerator BallTrailAnim()
    {
        // Rebuilds the trail delay and activates this round's trail image, because Reset set
        // FrameInterval after its own call.
        SetCurRoundDirection();
        while (true)
        {
            // May switch to a lose trail image at a fixed frame before the sprite is drawn.
            ChangeTrialImage();
            BallTrailImage.enabled = true;
            BallTrailImage.sprite = BallTrailSequenceTmp[CurSpriteIndex];
            // A slow next ball makes ManB start two frames after the window closes, since the slow
            // swing includes a lunge. Other balls trigger the plain swing on the last frame, and
            // only while RemainGoal is above 0.
            if (CurSpriteIndex == PLayerHitBackEndFrame + 2 && NextMovementType == MovementType.Slow)
            {
                StartCoroutine("ManBSwingSlowAnim");
            }
            if (CurSpriteIndex == BallTrailSequenceTmp.Length - 1 && RemainGoal > 0 && NextMovementType != MovementType.Slow)
            {
                StartCoroutine("ManBSwingAnim");
            }
            // When the ball touches the table, the notification on the ball's side plays. Slow
            // balls also play the enemy sound here.
            if (CurSpriteIndex == TouchTableFrame)
            {
                if (IsBallFromLeft)
                {
                    LeftNotification.PlayAnim();
                }
                else
                {
                    RightNotification.PlayAnim();
                }
                if (CurMovementType == MovementType.Slow)
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
                }
            }
            // The hit window is inclusive of PlayerHitBackStartFrame and closes when the index
            // reaches PLayerHitBackEndFrame; for a left fast ball with GameMgr's defaults 6 and 11
            // that is frames 6 to 10.
            if (CurSpriteIndex == PlayerHitBackStartFrame)
            {
                IsAbleToHitBack = true;
                if (!TechMgr.Datastore.GameDb.EndlessTutorialPass && Score <= 3)
                {
                    HitNowText.gameObject.SetActive(true);
                }
            }
            else if (CurSpriteIndex == PLayerHitBackEndFrame)
            {
                IsAbleToHitBack = false;
                HitNowText.gameObject.SetActive(false);
                // On the last goal the rest of the round runs at 0.3 × the stage start interval: a
                // start interval of 0.05 gives 0.015 s per frame.
                if (RemainGoal == 1)
                {
                    FrameInterval = Singleton<GameMgr>.Instance.CurStageStartFrameInterval * 0.3f;
                    BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
                }
                // No return by the end frame counts as a miss. The background changes color, the
                // lose animation takes over, and the break stops this loop with CurSpriteIndex
                // left at the end frame.
                if (!IsHitBack)
                {
                    BgImage.color = OGGameUtil.HexToColor("FF6B5C");
                    StartCoroutine("PlayerLoseAnim");
                    break;
                }
                else
                {
                    // A return scores one point. Once the score passes 3 the tutorial flag is
                    // stored, and IsHitBack is cleared so the next round needs a new swing.
                    Score++;
                    ScoreText.text = Score + string.Empty;
                    if (Score > 3)
                    {
                        TechMgr.Datastore.GameDb.EndlessTutorialPass = true;
                    }
                    IsHitBack = false;
                }
            }
            // The last frame is held for two delays, because of the wait here and the one at the
            // bottom. The code then hides all trails, sets up the next round in the required order
            // and re-enables its trail image.
            if (CurSpriteIndex == BallTrailSequenceTmp.Length - 1)
            {
                CurSpriteIndex = 0;
                CurRound++;
                yield return BallTrailAnimDelay;
                TurnOnTrailImage();
                SetCurRoundMovement();
                SetCurRoundDirection();
                BallTrailImage.enabled = true;
                MissNotificationText.text = string.Empty;
            }
            else
            {
                CurSpriteIndex++;
            }
            yield return BallTrailAnimDelay;
        }
    }

    /// <summary>
    /// Plays the enemy sound, cycles ManB's swing frames at 0.04 s each, and ends on the rest
    /// frame.
    /// </summary>
    private IEnumerator ManBSwingAnim()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
        for (int i = 0; i < Stage_ManBSwing.Length; i++)
        {
            ManBImage.sprite = Stage_ManBSwing[i];
            yield return ManBSwingAnimDelay;
        }
        ManBImage.sprite = Stage_ManBSwing[0];
    }

    /// <summary>
    /// Lunges ManB by (200, -70) local units over 0.1 s, waits four trail frames, then eases back
    /// to the position captured at the start before playing the swing frames.
    /// </summary>
    private IEnumerator ManBSwingSlowAnim()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
        Vector3 manBPosTmp = ManBImage.gameObject.transform.localPosition;
        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp + new Vector3(200, -70, 0), 0.1F).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(FrameInterval * 4);
        LeanTween.rotateZ(ManBImage.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, 0.2f).setEase(LeanTweenType.easeOutBack);

        for (int i = 0; i < Stage_ManBSwing.Length; i++)
        {
            ManBImage.sprite = Stage_ManBSwing[i];
            yield return ManBSwingAnimDelay;
        }
        ManBImage.sprite = Stage_ManBSwing[0];
    }

    /// <summary>
    /// The hit is judged as soon as this coroutine starts; the animation follows. IsSwing is
    /// cleared only after every frame has played, so no second swing can start before then.
    /// </summary>
    private IEnumerator ManASwingAnim()
    {
        analyticsData.HitFrame = FirstBallFrameIndex + CurSpriteIndex + LoseFrameIndex;
        // A swing counts only with the window open and the player on the ball's side. Jumping
        // CurSpriteIndex to the end frame makes the trail loop's next tick hit the end-frame
        // branch, where IsHitBack scores the return.
        if (IsAbleToHitBack && IsBallFromLeft == IsPlayerAtLeft)
        {
            IsHitBack = true;
            CurSpriteIndex = PLayerHitBackEndFrame;
            // Restores the round's own trail in case ChangeTrialImage already switched to a lose
            // trail.
            TurnOnTrailImage(curRoundTrailImage);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
        }
        // A same-side swing before the window opens sets the "too early" text; PlayerLoseAnim only
        // writes "too late" when this text is still empty. CurSpriteIndex stays 0 during the serve,
        // whose window opens once FirstBallFrameIndex passes 6 (s == 6 in StartBallAnim).
        if (!isLose && CurSpriteIndex >= 0 && IsPlayerAtLeft == IsBallFromLeft && !IsAbleToHitBack && CurSpriteIndex <= PlayerHitBackStartFrame && FirstBallFrameIndex <= 6)
        {
            MissNotificationText.text = "too early!";
        }
        // During round 1 a returned serve is handed from StartBallAnim to the trail loop here,
        // with the serve counter zeroed.
        if (CurRound == 1)
        {
            if (IsAbleToHitBack && IsBallFromLeft == IsPlayerAtLeft)
            {
                FirstBallFrameIndex = 0;
                StopCoroutine("StartBallAnim");
                StartCoroutine("BallTrailAnim");
            }
            // Serve window frames for analytics, matching the s == 6 and s == 11 checks in
            // StartBallAnim.
            analyticsData.HitStartFrame = 6;
            analyticsData.HitEndFrame = 11;
        }
        for (int i = 0; i < Stage_ManASwing.Length; i++)
        {
            ManAImage.sprite = Stage_ManASwing[i];
            yield return ManASwingAnimDelay;
        }
        ManAImage.sprite = Stage_ManASwing[0];
        IsSwing = false;
        ManASwingAnimDelay = new WaitForSeconds(0.034f);
    }

    /// <summary>
    /// Player-miss sequence: lose ball frames, best-score update, win and lose poses, message
    /// choice, analytics and storage, then the table slides out and the result group opens with the
    /// old best score.
    /// </summary>
    private IEnumerator PlayerLoseAnim()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        ManASurpriseImage.enabled = true;
        LoseFrameIndex = 0;
        for (int i = 0; i < PlayerLoseBallSequence.Length; i++)
        {
            LoseFrameIndex++;
            BallTrailImage.sprite = PlayerLoseBallSequence[i];
            yield return PlayerLoseAnimDelay;
        }
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.AfterLose);
        GameSceneUI.BlockTouch();
        if (IsPlayerAtLeft)
        {
            // Places the lose pose under the player's current side.
            ManAWinLoseImage.transform.localPosition = new Vector3(-364, -586, 0);
        }
        else
        {
            ManAWinLoseImage.transform.localPosition = new Vector3(-4f, -586, 0);
        }
        // Captured before the update so the result screen can compare the new score with the old
        // best.
        int prevBestScore = BestScore;
        if (Score > BestScore)
        {
            BestScore = Score;
            BestScoreText.text = "BEST: " + BestScore;
            Singleton<GameMgr>.Instance.BestScore = BestScore;
            TechMgr.Datastore.GameDb.BestScore = BestScore;
        }
        BestScoreText.enabled = true;
        LeanTween.textAlpha(BestScoreText.rectTransform, 1, 0.2f);

        ManASurpriseImage.enabled = false;
        ManAImage.enabled = false;
        ManBImage.enabled = false;
        ManAWinLoseImage.enabled = true;
        ManBWinLoseImage.enabled = true;
        ManAWinLoseImage.sprite = ManLoseImage;
        ManBWinLoseImage.sprite = ManWinImage;
        Singleton<OGAnimation>.Instance.Shake(ScoreText.gameObject, 0.2f, 0.4f);
        LeanTween.moveLocalY(ManBWinLoseImage.gameObject, ManBWinLoseImage.gameObject.transform.localPosition.y + 50, 0.15f).setLoopPingPong(1);
        ManAWinLoseImage.SetNativeSize();
        ManBWinLoseImage.SetNativeSize();
        // Message precedence: too late only when nothing is set yet, for example by a too-early
        // swing, and wrong side overrides both.
        if (MissNotificationText.text == string.Empty)
        {
            MissNotificationText.text = "too late!";
        }
        if (IsPlayerAtLeft != IsBallFromLeft)
        {
            MissNotificationText.text = "wrong side!";
            analyticsData.IsWrongSide = true;
        }
        isLose = true;
        ControlPanelImage.raycastTarget = true;
        GameSceneUI.EnableTouch();
        // Each loss bumps the retry count and appends this run's record to GameDb's analytics
        // list.
        GameDb.EndlessRetryTime++;
        // After Lose Do Analytics Post //
        analyticsData.Score = Score;
        analyticsData.RetryTime = GameDb.EndlessRetryTime;
        GameDb.EndlessModeAnalyticsDataList.Add(analyticsData);
        if (!PostToAnalyticOrSaveGameDb)
        {
            TechMgr.Datastore.SaveGameDbToDisk();
        }
        else
        {
           TechMgr.AnalyticsServer.PostDataToServer();
        }
        PostToAnalyticOrSaveGameDb = !PostToAnalyticOrSaveGameDb;

        // Garbage collection waits for the end of the frame, and the miss text appears half a
        // second later.
        yield return new WaitForEndOfFrame();
        System.GC.Collect();
        yield return new WaitForSeconds(0.5f);

        // The miss text fades in over 0.5 s, stays for 1 s and fades out in 0.1 s.
        LeanTween.textAlpha(MissNotificationText.rectTransform, 1f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.delayedCall(1, () =>
            {
                LeanTween.textAlpha(MissNotificationText.rectTransform, 0, 0.1f);
            });
        });

        yield return new WaitForSeconds(0.75f);
        loseCount++;
        // The table and player slide off to x = -2000. After 0.9 s they are parked at x = 2000
        // with their normal poses, ready for MovePlayerBack to slide them in.
        LeanTween.moveLocalX(MainImageTmp.gameObject, -2000, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(ManAImage.gameObject, -2000, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(ManAWinLoseImage.gameObject, -2000, 0.5f).setEase(LeanTweenType.easeInBack);
        // The background color steps once every five losses and wraps at the end of colorList.
        LeanTween.color(BgImage.rectTransform, OGGameUtil.HexToColor(colorList[(loseCount / 5) % colorList.Length]), 0.45f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.delayedCall(0.9f, () =>
        {
            MainImageTmp.transform.localPosition = new Vector3(2000, 0, 0);
            ManAImage.transform.localPosition = new Vector3(2000, ManAImage.transform.localPosition.y, 0);
            ManAWinLoseImage.transform.localPosition = new Vector3(2000, ManAWinLoseImage.transform.localPosition.y, 0);
            ManAImage.enabled = true;
            ManBImage.enabled = true;
            ManAWinLoseImage.enabled = false;
            ManBWinLoseImage.enabled = false;
        });
        
        yield return new WaitForSeconds(0.6f);
        BallTrailImage.sprite = NothingSprite;

        GameSceneUI.ShowResultGroup(Score, prevBestScore);
    }

    /// <summary>
    /// ManB-miss sequence: plays the enemy lose frames at the trail rate and shows the player's win
    /// pose. It changes neither score nor storage.
    /// </summary>
    private IEnumerator EnemyLoseAnim()
    {

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        ManBSurpriseImage.enabled = true;
        if (IsBallFromLeft)
        {
            TurnOnTrailImage(ManBLeftLoseImage);
        }
        else
        {
            TurnOnTrailImage(ManBRightLoseImage);
        }
        for (int i = 0; i < EnemyLoseBallSequence.Length; i++)
        {
            BallTrailImage.sprite = EnemyLoseBallSequence[i];
            yield return BallTrailAnimDelay;
        }
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.AfterWin);
        if (IsPlayerAtLeft)
        {
            ManAWinLoseImage.transform.localPosition = new Vector3(-364, -586, 0);
        }
        else
        {
            ManAWinLoseImage.transform.localPosition = new Vector3(-4f, -586, 0);
        }
        ManBSurpriseImage.enabled = false;
        ManAImage.enabled = false;
        ManBImage.enabled = false;
        ManAWinLoseImage.enabled = true;
        ManBWinLoseImage.enabled = true;
        ManAWinLoseImage.sprite = ManWinImage;
        ManBWinLoseImage.sprite = ManLoseImage;
        LeanTween.moveLocalY(ManAWinLoseImage.gameObject, ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.15f).setLoopPingPong(1);
        ManAWinLoseImage.SetNativeSize();
        ManBWinLoseImage.SetNativeSize();
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Starts the table swap coroutine so the swap runs over several frames.
    /// </summary>
    public void ChangeEnemyAfterWin()
    {
        StartCoroutine("ChangeMainImageAnim");
    }

    /// <summary>
    /// The old table slides left and is parked on the right while ChangeMainImage swaps to the
    /// other of the two tables, so the new one can slide in to 0.
    /// </summary>
    private IEnumerator ChangeMainImageAnim()
    {
        yield return new WaitForSeconds(0.5f);
        BallTrailImage.sprite = NothingSprite;
        // Kept in a local because ChangeMainImage replaces MainImageTmp before the slide-out
        // callback runs.
        GameObject oldMainImage = MainImageTmp.gameObject;
        LeanTween.moveLocalX(oldMainImage, -2000, 0.7f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            oldMainImage.transform.localPosition = new Vector3(2000, 0, 0);
        });
        // From here on, ManBImage, ScoreText and the other rebound fields refer to the incoming
        // table.
        ChangeMainImage();
        yield return new WaitForSeconds(0.5f);
        ManAImage.enabled = true;
        ManBImage.enabled = true;
        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;
        ManAImage.sprite = Stage_ManASwing[0];
        ManBImage.sprite = Stage_ManBSwing[0];
        BestScoreText.enabled = true;
        LeanTween.moveLocalX(MainImageTmp.gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack);
        // Reset writes 0 to ScoreText, so the stage order is written after it.
        StagePass();
        Reset();
        ScoreText.text = Singleton<GameMgr>.Instance.CurStageOrder + string.Empty;
        yield return new WaitForSeconds(1f);
        // Reset cleared isGameStart, so this OnClick takes the Retry branch.
        OnClick();
    }

    /// <summary>
    /// Serve: toss frames at 0.04 s, then ManB's swing and the first ball at FrameInterval per
    /// frame. The window covers serve frames 6 to 10 and frame 10 switches to the lose trail. A
    /// return hands off to the trail loop; reaching the end unreturned starts the player's lose
    /// sequence.
    /// </summary>
    private IEnumerator StartBallAnim()
    {
        analyticsData.PrevBallType = string.Empty;
        analyticsData.CurBallType = "Left Fast Nothing";
        TurnOnTrailImage(TossBallTrailImage);
        for (int i = 0; i < Stage_StartBall.Length; i++)
        {
            BallTrailImage.sprite = Stage_StartBall[i];
            yield return new WaitForSeconds(0.04f);
        }
        StartCoroutine("ManBSwingAnim");
        TurnOnTrailImage(FirstBallTrailImage);
        FirstBallFrameIndex = 0;
        for (int s = 0; s < ManBFastStartBall.Length; s++)
        {
            FirstBallFrameIndex++;
            if (s == 10)
            {
                TurnOnTrailImage(LeftManALoseImage);
            }
            BallTrailImage.sprite = ManBFastStartBall[s];
            if (s == 6)
            {
                IsAbleToHitBack = true;
                LeftNotification.PlayAnim();
                if (!TechMgr.Datastore.GameDb.EndlessTutorialPass)
                {
                    HitNowText.gameObject.SetActive(true);
                }
            }
            if (s == 11)
            {
                IsAbleToHitBack = false;
                HitNowText.gameObject.SetActive(false);
            }
            // When a swing has already registered, the trail loop starts at the end frame.
            // Stopping this coroutine by name means it does not resume after the yield below.
            if (IsHitBack)
            {
                CurSpriteIndex = PLayerHitBackEndFrame;
                StartCoroutine("BallTrailAnim");
                StopCoroutine("StartBallAnim");
            }
            yield return new WaitForSeconds(FrameInterval);
        }
        if (!IsHitBack)
        {
            // The serve always comes from the left, so the left lose sequence is forced here.
            PlayerLoseBallSequence = Stage_ManALoseL;
            BgImage.color = OGGameUtil.HexToColor("FF6B5C");
            StartCoroutine("PlayerLoseAnim");
        }
    }

    /// <summary>
    /// Plays ManB's start frames at 0.06 s each and starts the serve from inside the loop.
    /// </summary>
    private IEnumerator BManStartAnim()
    {
        for (int i = 0; i < StageStartManB.Length; i++)
        {
            ManBImage.sprite = StageStartManB[i];
            yield return new WaitForSeconds(0.06f);
            // The serve begins three frames before ManB's start animation ends, so the toss
            // overlaps the end of the wind-up.
            if (i == StageStartManB.Length - 4)
            {
                StartCoroutine("StartBallAnim");
            }
        }
    }

    /// <summary>
    /// Runs once per run. It starts ManB's wind-up, stops the control panel from catching touches,
    /// and fades out the best-score text. The text's alpha is then restored to 1 while disabled, so
    /// it shows fully when enabled again.
    /// </summary>
    public void StartGame()
    {
        if (!isGameStart)
        {
            isGameStart = true;
            ManAImage.enabled = true;
            StartCoroutine("BManStartAnim");
            ControlPanelImage.raycastTarget = false;
            if (BestScoreText.IsActive())
            {
                LeanTween.textAlpha(BestScoreText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    BestScoreText.enabled = false;
                    LeanTween.textAlpha(BestScoreText.rectTransform, 1, 0);
                });
            }
        }
    }

    /// <summary>
    /// Switches to the lose trail at a fixed frame for each side and speed: left slow 13, left fast
    /// 9, right slow 17, right fast 10. These values are constants and do not follow the hit frames
    /// loaded from GameMgr.
    /// </summary>
    public void ChangeTrialImage()
    {
        if (IsBallFromLeft && CurMovementType == MovementType.Slow && CurSpriteIndex == 13)
        {
            TurnOnTrailImage(LeftManALoseImage);
        }
        else if (IsBallFromLeft && CurMovementType != MovementType.Slow && CurSpriteIndex == 9)
        {
            TurnOnTrailImage(LeftManALoseImage);
        }
        else if (!IsBallFromLeft && CurMovementType == MovementType.Slow && CurSpriteIndex == 17)
        {
            TurnOnTrailImage(RightManALoseImage);
        }
        else if (!IsBallFromLeft && CurMovementType != MovementType.Slow && CurSpriteIndex == 10)
        {
            TurnOnTrailImage(RightManALoseImage);
        }
    }

    /// <summary>
    /// Blanks the current sprite and hides all ten trail images, then activates the given image and
    /// makes it BallTrailImage. With no argument, everything stays hidden and BallTrailImage still
    /// refers to the last image.
    /// </summary>
    public void TurnOnTrailImage(Image trailImage = null)
    {
        if (BallTrailImage != null)
        {
            BallTrailImage.sprite = NothingSprite;
        }
        LeftFastBallTrailImage.enabled = false;
        LeftSlowBallTrailImage.enabled = false;
        LeftManALoseImage.enabled = false;
        RightFastBallTrailImage.enabled = false;
        RightSlowBallTrailImage.enabled = false;
        RightManALoseImage.enabled = false;
        TossBallTrailImage.enabled = false;
        FirstBallTrailImage.enabled = false;
        ManBLeftLoseImage.enabled = false;
        ManBRightLoseImage.enabled = false;

        LeftFastBallTrailImage.gameObject.SetActive(false);
        LeftSlowBallTrailImage.gameObject.SetActive(false);
        LeftManALoseImage.gameObject.SetActive(false);
        RightFastBallTrailImage.gameObject.SetActive(false);
        RightSlowBallTrailImage.gameObject.SetActive(false);
        RightManALoseImage.gameObject.SetActive(false);
        TossBallTrailImage.gameObject.SetActive(false);
        FirstBallTrailImage.gameObject.SetActive(false);
        ManBLeftLoseImage.gameObject.SetActive(false);
        ManBRightLoseImage.gameObject.SetActive(false);

        if (trailImage != null)
        {
            trailImage.gameObject.SetActive(true);
            BallTrailImage = trailImage;
            BallTrailImage.enabled = true;
        }
    }

    /// <summary>
    /// Slides the parked table and player back in, puts the player on the left, hides trails,
    /// clears the miss text instantly and resets the run.
    /// </summary>
    public void MovePlayerBack()
    {
        LeanTween.moveLocalX(MainImageTmp.gameObject, 0, 0.4f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.4f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalX(ManAWinLoseImage.gameObject, -387.6f, 0.4f).setEase(LeanTweenType.easeOutBack);
        IsPlayerAtLeft = true;
        ControlPanelImage.raycastTarget = false;
        TurnOnTrailImage();
        LeanTween.textAlpha(MissNotificationText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        Reset();
    }

    /// <summary>
    /// After a loss isGameStart is still true, so only the second branch runs. After a Reset only
    /// the first branch runs.
    /// </summary>
    public void OnClick()
    {
        if (!isGameStart)
        {
            GameSceneUI.Retry();
        }
        if (isLose)
        {
            LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack);
            IsPlayerAtLeft = true;
            ControlPanelImage.raycastTarget = false;
            TurnOnTrailImage();
            LeanTween.textAlpha(MissNotificationText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
            Reset();
            GameSceneUI.Retry();
        }
    }
    /// <summary>
    /// IsPlayerAtLeft is set right away, but the swing starts when the 0.05 s move ends, so the
    /// side check in ManASwingAnim sees the new side.
    /// </summary>
    public void GoLeft()
    {
        if (!IsSwing)
        {
            IsSwing = true;
            if (!IsPlayerAtLeft)
            {
                LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    StartCoroutine("ManASwingAnim");
                });
                IsPlayerAtLeft = true;
            }
            else
            {
                StartCoroutine("ManASwingAnim");
            }
        }
    }
    /// <summary>
    /// The move right takes two trail frames (0.09 s at 0.045), while the move left takes a fixed
    /// 0.05 s. The swing is judged only after the move, so the ball has advanced meanwhile.
    /// </summary>
    public void GoRight()
    {
        if (!IsSwing)
        {
            IsSwing = true;
            if (IsPlayerAtLeft)
            {
                LeanTween.moveLocalX(ManAImage.gameObject, 0, FrameInterval * 2).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    StartCoroutine("ManASwingAnim");
                });

                IsPlayerAtLeft = false;
            }
            else
            {
                StartCoroutine("ManASwingAnim");
            }
        }
    }

    /// <summary>
    /// Lets GameMgr load the chosen stage's data before Reset reads the goal and hit frames from
    /// it.
    /// </summary>
    public void GoToSpecificStage()
    {
        Singleton<GameMgr>.Instance.SetUpCurStageData();
        Reset();
    }

    public void TestFunction_TurnOnCameraMoving()
    {
        isCamMovingTurnOn = !isCamMovingTurnOn;
    }

    public void TestFunction_ChangeToLevelMode()
    {
        // Cancels every running tween, including pending delayed calls, before the scene changes.
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Scenes.GoToScene<GameScene>();
    }

    /// <summary>
    /// Toggles the on-screen tuner panel.
    /// </summary>
    public void TunerSwitch()
    {
        Tuner.gameObject.SetActive(!Tuner.gameObject.activeSelf);
    }

    private Vector3 cameraTargetPos;
    private Vector3 cameraTargetScale;

    private bool isCamMovingTurnOn = false;
}
