/*
 * Runs one stage of a two-player table-tennis rally as frame-by-frame sprite animation, and checks
 * left and right swing input against timed hit windows. StartGame starts BManStartAnim, which
 * starts the serve in StartBallAnim. A hit during the serve starts BallTrailAnim, which plays one
 * round after another, using round data that SetCurRoundMovement and SetCurRoundDirection fetch
 * from the tuner. The stage ends either when RemainGoal reaches zero (EnemyLoseAnim, then
 * ChangeMainImageAnim moves on to the next stage) or when a hit window closes without a hit
 * (PlayerLoseAnim, then OnClick retries). The coroutines and the input handlers share state
 * through IsAbleToHitBack, IsHitBack, CurSpriteIndex and IsPlayerAtLeft. Coroutines are started
 * and stopped by their name as a string, so renaming any of those methods breaks the calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : BaseScene
{
    public GameDb GameDb;
    public OGStats OGStats;
    public OnScreenTuner OnScreenTuner;
    public GameSceneUI GameSceneUI;

    /// <summary>
    /// Set when a swing input is accepted and cleared only at the end of ManASwingAnim, so GoLeft
    /// and GoRight ignore further swings until the current swing animation finishes.
    /// </summary>
    [HideInInspector]
    public bool IsSwing;
    /// <summary>
    /// Set by ManASwingAnim when a swing lands inside the hit window on the ball's side.
    /// BallTrailAnim reads it at the window's end frame and clears it after a successful return,
    /// and StartBallAnim checks it on every serve frame.
    /// </summary>
    [HideInInspector]
    public bool IsHitBack;
    [HideInInspector]
    public bool IsPlayerAtLeft;
    [HideInInspector]
    public bool IsBallFromLeft;
    /// <summary>
    /// True only between a hit window's start frame and its end frame. BallTrailAnim and
    /// StartBallAnim set it, and ManASwingAnim reads it to decide whether a swing counts as a hit.
    /// </summary>
    public bool IsAbleToHitBack;
    public bool IsBlackBackGround;
    /// <summary>
    /// Makes StartGame run once per attempt; only Reset clears it again.
    /// </summary>
    bool isGameStart;
    /// <summary>
    /// Set at the end of PlayerLoseAnim and read by OnClick to decide whether a tap means retry.
    /// Reset clears it, which also keeps the miss message hidden if a retry happens during the lose
    /// animation's final wait.
    /// </summary>
    bool isLose;
    float startTime;
    float endTime;
    public int CurStageOrder;
    /// <summary>
    /// Index into BallTrailSequenceTmp for the frame on screen. A successful hit jumps it straight
    /// to PLayerHitBackEndFrame, which skips the rest of the incoming flight.
    /// </summary>
    public int CurSpriteIndex = 5;
    /// <summary>
    /// LoseFrameIndex and FirstBallFrameIndex count frames shown by PlayerLoseAnim and
    /// StartBallAnim. ManASwingAnim adds both to CurSpriteIndex to log the frame a swing happened
    /// on.
    /// </summary>
    public int LoseFrameIndex;

    /// <summary>
    /// Balls the player still has to return. The counter shows RemainGoal + 1 before the serve
    /// because the return of the serve is not counted. Example: goal 10 shows x 11, then x 10 once
    /// the serve is returned, and the stage is won after 10 more returns.
    /// </summary>
    public int RemainGoal = 10;
    public int FirstBallFrameIndex;
    /// <summary>
    /// Stays true until a swing is accepted, is set again at the start of every round, and is
    /// logged when the player loses.
    /// </summary>
    public bool IsDidntSwing = true;

    [Header("OBJ")]
    public TouchTableNotification RightNotification;
    public TouchTableNotification LeftNotification;
    public TouchTableNotification RightTouchGroundNotification;
    public TouchTableNotification LeftTouchGroundNotification;
    public TouchTableNotification ManBRightTouchGroundNotification;
    public TouchTableNotification ManBLeftTouchGroundNotification;

    [Header("SPRITE")]
    public Sprite[] Stage_SlowBallL;
    public Sprite[] Stage_SlowBallR;
    public Sprite[] Stage_FastBallL;
    public Sprite[] Stage_FastBallR;
    public Sprite[] Stage_ManASwing;
    public Sprite[] Stage_ManBSwing;
    public Sprite[] Stage_ManALoseR;
    public Sprite[] Stage_ManALoseL;
    public Sprite[] Stage_ManBLoseR;
    public Sprite[] Stage_ManBLoseL;
    public Sprite[] Stage_StartBall;
    public Sprite[] StageStartManB;
    public Sprite[] ManBFastStartBall;

    public Sprite[] BallTrailSequenceTmp;
    public Sprite[] PlayerLoseBallSequence;
    public Sprite[] EnemyLoseBallSequence;
    public Sprite[] ManSwingBlackSequence;
    public Sprite NothingSprite;
    public Sprite ManBlack;
    public Sprite TableNormal;
    public Sprite TableBlack;
    public Sprite GameStartSprite;
    public Sprite ManWinImage;
    public Sprite ManLoseImage;
    public Sprite ManWinBlackImage;
    public Sprite ManLoseBlackImage;

    [Header("UI")]
    public Image BgImage;
    public Image ManBWinLoseImage;
    public Image ManAWinLoseImage;
    public Image ControlPanelImage;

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

    public Image LeftLastBallManLeftImage;
    public Image RightLastBallManRightImage;
    public Image LeftLastBallManRightImage;
    public Image RightLastBallManLeftImage;
    public Image RemainBallImage;

    public Text HitNowText;
    public Text DirectionReminderText;
    public Text MissNotificationText;
    public Text StageOrderText;
    public Text LevelText;
    public Text NumOfRemainBallText;
    public Text ManBNameText;

    [Header("CurStageData")]

    public int CurRound = 1;

    public MovementType CurMovementType = MovementType.Normal;
    public MovementType NextMovementType = MovementType.Normal;

    /// <summary>
    /// Seconds per ball frame. A change only takes effect once BallTrailAnimDelay is rebuilt from
    /// it, because WaitForSeconds keeps the duration it was constructed with.
    /// </summary>
    public float FrameInterval = 0.03f;

    public RoundData CurRoundData = new RoundData();
    public RoundData NextRoundData = new RoundData();

    /// <summary>
    /// Data for the current attempt. Reset replaces it, and the lose and win animations add it to
    /// the GameDb list.
    /// </summary>
    private StageModeAnalyticData analyticsData = new StageModeAnalyticData();
    /// <summary>
    /// Flipped after every loss, so losses alternate between posting to the analytics server and
    /// saving GameDb to disk. The first loss posts.
    /// </summary>
    public bool PostToAnalyticOrSaveGameDb = true;

    /// <summary>
    /// These wait objects are cached and reused by the coroutines. Assigning a new instance is the
    /// only way to change a delay.
    /// </summary>
    WaitForSeconds BallTrailAnimDelay = new WaitForSeconds(0.065f);
    WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    WaitForSeconds ManASwingAnimDelay = new WaitForSeconds(0.034f);
    WaitForSeconds PlayerLoseAnimDelay = new WaitForSeconds(0.058f);

    [Header("KeyFrame")]
    int PlayerHitBackStartFrame;
    int PLayerHitBackEndFrame;
    int TouchTableFrame;

    /// <summary>
    /// Example for a left fast ball: it touches the table on frame 3, the window opens on frame 5,
    /// and IsAbleToHitBack is cleared when frame 11 is reached.
    /// </summary>
    int LeftFastPlayerHitBackStartFrame = 5;
    int LeftFastPLayerHitBackEndFrame = 11;
    int RightFastPlayerHitBackStartFrame = 5;
    int RightFastPLayerHitBackEndFrame = 12;

    int LeftSlowPlayerHitBackStartFrame = 9;
    int LeftSlowPlayerHitBackEndFrame = 15;
    int RightSlowPlayerHitBackStartFrame = 11;
    int RightSlowPlayerHitBackEndFrame = 19;

    int LeftFastTouchTableFrame = 3;
    int LeftSlowTouchTableFrame = 7;
    int RightFastTouchTableFrame = 3;
    int RightSlowTouchTableFrame = 9;

    /// <summary>
    /// Background colours chosen by (CurStageOrder / 5) % 5, so the colour changes every five
    /// stages and cycles. Example: stage 12 gives 12 / 5 = 2, which is index 2. Stage 27 gives 5 %
    /// 5 = 0.
    /// </summary>
    string[] colorList = { "FFCB39", "2EEDC8", "FF7DA8", "64A3FF", "69DEF9" };

    [Header("BallTrailImage")]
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
    /// Trail image of the current round. A hit switches back to it, replacing the lose-side trail
    /// that ChangeTrialImage may have shown.
    /// </summary>
    private Image curRoundTrailImage;

    public Text CurSetText;

    /// <summary>
    /// Fetches the stage order, database and stats from the managers, then binds the first panel's
    /// child references through ChangeMainImage. Reset needs those references, so it must run after
    /// ChangeMainImage.
    /// </summary>
    protected override void OnViewEnable()
    {
        CurStageOrder = GameMgr.Instance.CurStageOrder;
        GameDb = TechMgr.Datastore.GameDb;
        OGStats = TechMgr.Stats;

        GameSceneUI.Home_TitleAnimation();
        ChangeMainImage();
        Reset();
    }

    protected override void OnViewDisable()
    {

    }

    /// <summary>
    /// Puts the current panel back into its pre-serve state for CurStageOrder: goal, counters,
    /// flags, round 0's movement and direction, sprites, layout and colours. It is called on
    /// enable, on retry after a loss, and after passing a stage.
    /// </summary>
    public void Reset()
    {
        RemainGoal = GameMgr.Instance.Tuner.Level_Goal();

        MainImage1.sprite = GameStartSprite;
        MainImage2.sprite = GameStartSprite;
        // Round 0 is the serve. BallTrailAnim does not take a ball off RemainGoal for it.
        CurSpriteIndex = 0;
        CurRound = 0;
        LoseFrameIndex = 0;
        FirstBallFrameIndex = 0;
        IsDidntSwing = true;
        ManBImage.sprite = Stage_ManBSwing[0];

        analyticsData = new StageModeAnalyticData();
        analyticsData.Goal = GameMgr.Instance.Tuner.Level_Goal();

        // The level sequence must be rebuilt before SetCurRoundMovement fetches round 0 from it.
        // SetCurRoundDirection then depends on the movement type that call sets.
        GameMgr.Instance.Tuner.RemakeLevelGroupSequence();
        SetCurRoundMovement();
        SetCurRoundDirection();

        // This overwrites the interval that SetCurRoundDirection just computed, so the serve runs
        // at the tuner's start interval. BallTrailAnim recomputes it when the rally begins.
        FrameInterval = GameMgr.Instance.Tuner.Level_StartFrameInterval();
        isLose = false;
        isGameStart = false;
        IsPlayerAtLeft = true;
        IsBlackBackGround = false;
        ManAImage.sprite = Stage_ManASwing[0];
        ManBImage.sprite = Stage_ManBSwing[0];
        ManAImage.rectTransform.sizeDelta = new Vector2(410, 410);
        ManAImage.rectTransform.localPosition = new Vector3(-387.6f, -243f, 0f);
        MissNotificationText.enabled = false;
        ManAImage.enabled = true;
        ManBImage.enabled = true;

        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;

        LeftLastBallManLeftImage.gameObject.SetActive(false);
        RightLastBallManRightImage.gameObject.SetActive(false);
        LeftLastBallManRightImage.gameObject.SetActive(false);
        RightLastBallManLeftImage.gameObject.SetActive(false);
        RemainBallImage.gameObject.SetActive(true);

        TableImage.sprite = TableNormal;
        TableImage.rectTransform.localPosition = new Vector3(0f, 105f, 0f);
        TableImage.rectTransform.sizeDelta = new Vector2(483, 554);
        // The extra one is the serve's return. BallTrailAnim drops the text to RemainGoal as soon
        // as the rally starts.
        NumOfRemainBallText.text = "x " + (RemainGoal + 1);

        NumOfRemainBallText.color = OGGameUtil.HexToColor("161616FF");
        NumOfRemainBallText.enabled = true;
        RemainBallImage.color = OGGameUtil.HexToColor("161616FF");
        RemainBallImage.enabled = true;

        LevelText.color = OGGameUtil.HexToColor("161616FF");
        StageOrderText.enabled = true;
        StageOrderText.color = OGGameUtil.HexToColor("161616FF");
        ChangeTailImageColor(OGGameUtil.HexToColor("161616FF"));
        MissNotificationText.text = string.Empty;
        // The same stage colour also tints the opponent's two ground-touch masks, so they blend
        // with the background.
        BgImage.color = OGGameUtil.HexToColor(colorList[(CurStageOrder / 5) % colorList.Length]);
        ManBLeftTouchGroundNotification.SetMaskColor(OGGameUtil.HexToColor(colorList[(CurStageOrder / 5) % colorList.Length]));
        ManBRightTouchGroundNotification.SetMaskColor(OGGameUtil.HexToColor(colorList[(CurStageOrder / 5) % colorList.Length]));

        GameSceneUI.HideFingerTouch();
    }

    /// <summary>
    /// Switches between MainImage1 and MainImage2, choosing the panel that is not current. The
    /// first call picks MainImage1. It then rebinds every field that points into a panel to the new
    /// panel's children, so later code drives the new panel while the old one slides away.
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

        // The child objects must exist under these exact names. Transform.Find returns null for a
        // missing child, and GetComponent then fails on null.
        ManBImage = MainImageTmp.transform.Find("ManB Image").GetComponent<Image>();
        LeftNotification = MainImageTmp.transform.Find("LeftTouch Mask").GetComponent<TouchTableNotification>();
        RightNotification = MainImageTmp.transform.Find("RightTouch Mask").GetComponent<TouchTableNotification>();
        LeftTouchGroundNotification = MainImageTmp.transform.Find("LeftTouchGround Mask").GetComponent<TouchTableNotification>();
        RightTouchGroundNotification = MainImageTmp.transform.Find("RightTouchGround Mask").GetComponent<TouchTableNotification>();
        StageOrderText = MainImageTmp.transform.Find("StageOrder Text").GetComponent<Text>();
        ManBWinLoseImage = MainImageTmp.transform.Find("ManBWinLose Image").GetComponent<Image>();
        LevelText = MainImageTmp.transform.Find("Level Text").GetComponent<Text>();

        // The remaining-ball counter and the name text are children of the opponent image, not of
        // the panel itself.
        RemainBallImage = ManBImage.transform.Find("RemainBall Image").GetComponent<Image>();
        NumOfRemainBallText = ManBImage.transform.Find("RemainBall Image").Find("NumOfRemainBall Text").GetComponent<Text>();
        ManBNameText = ManBImage.transform.Find("ManBName Text").GetComponent<Text>();

        DirectionReminderDialogImage = MainImageTmp.transform.Find("DirectionReminderDialog Image").GetComponent<Image>();
        DirectionReminderText = DirectionReminderDialogImage.gameObject.transform.Find("DirectionReminder Text").GetComponent<Text>();
        ManBSurpriseImage = ManBImage.gameObject.transform.Find("ManBSurprise Image").GetComponent<Image>();
    }

    /// <summary>
    /// Moves to the round numbered CurRound. The round being replaced is logged as the previous
    /// ball type before CurRoundData is overwritten, and the new round's type becomes the current
    /// ball type.
    /// </summary>
    public void SetCurRoundMovement()
    {
        if (CurRoundData.IsFromLeft)
        {
            analyticsData.PrevBallType = "Left " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }
        else
        {
            analyticsData.PrevBallType = "Right " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }

        // Both types go back to Normal first, so if the tuner has no next round, NextMovementType
        // stays Normal.
        CurMovementType = MovementType.Normal;
        NextMovementType = MovementType.Normal;

        CurRoundData = GameMgr.Instance.Tuner.Level_GetRoundDataAndDelete(CurRound);
        NextRoundData = GameMgr.Instance.Tuner.Level_GetNextRoundData();

        CurMovementType = CurRoundData.MovementType;
        if (CurRoundData.IsFromLeft)
        {
            analyticsData.CurBallType = "Left " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }
        else
        {
            analyticsData.CurBallType = "Right " + CurRoundData.MovementType.ToString() + " " + CurRoundData.SpeedType.ToString();
        }

        // The next round is needed only to time the opponent's swing in BallTrailAnim.
        if (NextRoundData != null)
        {
            NextMovementType = NextRoundData.MovementType;
        }
    }

    /// <summary>
    /// Uses the current round's direction and movement to choose the ball and lose sprite
    /// sequences, the hit-window and table-touch frames, the trail image and FrameInterval. It then
    /// applies the speed type and rebuilds BallTrailAnimDelay.
    /// </summary>
    public void SetCurRoundDirection()
    {
        IsBallFromLeft = CurRoundData.IsFromLeft;
        if (IsBallFromLeft)
        {
            // M Image = Left;
            PlayerLoseBallSequence = Stage_ManALoseL;
            EnemyLoseBallSequence = Stage_ManBLoseL;

            if (CurMovementType == MovementType.Slow) // Slow = It bounces many times before reach the end.
            {
                BallTrailSequenceTmp = Stage_SlowBallL;
                PlayerHitBackStartFrame = LeftSlowPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = LeftSlowPlayerHitBackEndFrame;
                TouchTableFrame = LeftSlowTouchTableFrame;

                // Interval moves from the start value to the end value as rounds go by, and slow
                // balls are 10% slower. Example: start 0.05, end 0.03, round 5 of goal 10 gives t
                // = 0.5, so 0.04, and 0.044 for a slow ball. Mathf.Lerp clamps t to the 0 to 1
                // range.
                FrameInterval = Mathf.Lerp(GameMgr.Instance.Tuner.Level_StartFrameInterval(), GameMgr.Instance.Tuner.Level_EndFrameInterval(), (float)CurRound / GameMgr.Instance.Tuner.Level_Goal()) * 1.1f;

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
                FrameInterval = Mathf.Lerp(GameMgr.Instance.Tuner.Level_StartFrameInterval(), GameMgr.Instance.Tuner.Level_EndFrameInterval(), (float)CurRound / GameMgr.Instance.Tuner.Level_Goal());

                LeftFastBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = LeftFastBallTrailImage;
                BallTrailImage.enabled = true;

                curRoundTrailImage = LeftFastBallTrailImage;
            }
        }
        else
        {
            // M Image = Right;
            PlayerLoseBallSequence = Stage_ManALoseR;
            EnemyLoseBallSequence = Stage_ManBLoseR;
            if (CurMovementType == MovementType.Slow) // Slow = Bounces many times before reach the end.
            {
                BallTrailSequenceTmp = Stage_SlowBallR;
                PlayerHitBackStartFrame = RightSlowPlayerHitBackStartFrame;
                PLayerHitBackEndFrame = RightSlowPlayerHitBackEndFrame;
                TouchTableFrame = RightSlowTouchTableFrame;

                FrameInterval = Mathf.Lerp(GameMgr.Instance.Tuner.Level_StartFrameInterval(), GameMgr.Instance.Tuner.Level_EndFrameInterval(), (float)CurRound / GameMgr.Instance.Tuner.Level_Goal()) * 1.1f;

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

                FrameInterval = Mathf.Lerp(GameMgr.Instance.Tuner.Level_StartFrameInterval(), GameMgr.Instance.Tuner.Level_EndFrameInterval(), (float)CurRound / GameMgr.Instance.Tuner.Level_Goal());

                RightFastBallTrailImage.gameObject.SetActive(true);
                BallTrailImage = RightFastBallTrailImage;
                curRoundTrailImage = RightFastBallTrailImage;
            }

            // Only balls from the right show the direction reminder, for 0.4 seconds.
            DirectionReminderDialogImage.gameObject.SetActive(true);
            LeanTween.delayedCall(0.4f, () => { DirectionReminderDialogImage.gameObject.SetActive(false); });
        }

        // Impulse balls shorten the interval by a factor that depends on the stage bracket.
        // Example: stage 12 turns 0.04 into 0.022. Stages above 50 keep the interval unchanged.
        if (CurRoundData.SpeedType == SpeedType.Impulse)
        {
            if (CurStageOrder < 3)
            {
                FrameInterval = FrameInterval * 0.65f;
            }
            else if (3 <= CurStageOrder && CurStageOrder < 30)
            {
                FrameInterval = FrameInterval * 0.55f;
            }
            else if (30 <= CurStageOrder && CurStageOrder < 40)
            {
                FrameInterval = FrameInterval * 0.66f;
            }
            else if (40 <= CurStageOrder && CurStageOrder <= 50)
            {
                FrameInterval = FrameInterval * 0.68f;
            }
        }
        else if (CurRoundData.SpeedType == SpeedType.ImpulseEaseIn)
        {
            FrameInterval = 0.06f;
            LeanTween.delayedCall(FrameInterval * (PlayerHitBackStartFrame - 2), () =>
            {
                FrameInterval = 0.03f;
                BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
            });
        }
        else if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
        {
            FrameInterval = 0.004f;
            LeanTween.delayedCall(0.007f * PlayerHitBackStartFrame, () =>
            {
                FrameInterval = 0.04f;
                BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
            });
        }
        // Rebuilt here so the interval chosen above applies from the next frame on.
        BallTrailAnimDelay = new WaitForSeconds(FrameInterval);

        analyticsData.FrameInterval = FrameInterval;
        analyticsData.HitFrame = 0;
        analyticsData.HitStartFrame = PlayerHitBackStartFrame;
        analyticsData.HitEndFrame = PLayerHitBackEndFrame;
    }

    /// <summary>
    /// The stage order is read back after unlocking, so every stage-dependent branch after this
    /// uses the new stage.
    /// </summary>
    public void StagePass()
    {
        GameMgr.Instance.UnLockNextStage();

        CurStageOrder = GameMgr.Instance.CurStageOrder;
    }

    /// <summary>
    /// Main rally loop. Each pass shows frame CurSpriteIndex of the current ball, handles whatever
    /// happens on that frame, advances the frame and waits one BallTrailAnimDelay. After the last
    /// frame it loads the next round. The loop ends by breaking, on a missed window or on the win.
    /// </summary>
    IEnumerator BallTrailAnim()
    {
        SetCurRoundDirection();
        NumOfRemainBallText.text = "x " + RemainGoal;
        // Pop animation on the counter as the rally begins.
        LeanTween.moveLocalY(RemainBallImage.gameObject, RemainBallImage.rectTransform.localPosition.y + 50, 0.05f).setLoopPingPong(1);
        while (true)
        {
            ChangeTrialImage();
            BallTrailImage.enabled = true;
            BallTrailImage.sprite = BallTrailSequenceTmp[CurSpriteIndex];

            // For a slow next ball the opponent starts swinging two frames after the window
            // closes. ManBSwingSlowAnim waits four frame intervals before its swing frames, so
            // this earlier start lines it up.
            if (CurSpriteIndex == PLayerHitBackEndFrame + 2 && NextMovementType == MovementType.Slow)
            {
                StartCoroutine("ManBSwingSlowAnim"); // Bounce -> Faster.
            }

            // Otherwise the opponent swings on the last frame. There is no swing after the winning
            // return, when RemainGoal is 0.
            if (CurSpriteIndex == BallTrailSequenceTmp.Length - 1 && RemainGoal > 0 && NextMovementType != MovementType.Slow)
            {
                StartCoroutine("ManBSwingAnim");
            }

            // Table-touch flash on the ball's side. Only slow balls also play the bounce sound
            // here.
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
                // Bounce.
                if (CurMovementType == MovementType.Slow)
                {
                    GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongEnemy);
                }
            }

            // Opens the hit window. Stages 2 and below also show the hit prompt.
            if (CurSpriteIndex == PlayerHitBackStartFrame)
            {
                IsAbleToHitBack = true;
                if (CurStageOrder <= 2)
                {
                    HitNowText.gameObject.SetActive(true);
                }
            }
            else if (CurSpriteIndex == PLayerHitBackEndFrame)
            {
                IsAbleToHitBack = false;
                if (GameMgr.Instance.CurStageOrder <= 2)
                {
                    HitNowText.gameObject.SetActive(false);
                }
                // RemainGoal is checked before the decrement below, so this runs at the window end
                // of the final ball. For about three frames the interval is halved, then restored.
                // Example: start 0.04 runs at 0.02 for 0.06 s.
                if (RemainGoal == 1)
                {
                    FrameInterval = GameMgr.Instance.Tuner.Level_StartFrameInterval() * 0.5f;

                    BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
                    LeanTween.delayedCall(FrameInterval * 3, () =>
                    {
                        FrameInterval = GameMgr.Instance.Tuner.Level_StartFrameInterval();
                        BallTrailAnimDelay = new WaitForSeconds(FrameInterval);
                    });
                }

                // The window has closed with no hit: darken the background, log the round and hand
                // over to PlayerLoseAnim. The loop stops here, so the ball freezes at this frame.
                if (!IsHitBack)
                {
                    // Catch -> Lose
                    BgImage.color = OGGameUtil.HexToColor("161616FF");

                    analyticsData.DeadAt = CurRound.ToString();
                    StartCoroutine("PlayerLoseAnim");
                    break;
                }

                // The serve's return, in round 0, does not count toward the goal.
                if (CurRound != 0)
                {
                    RemainGoal--;
                    NumOfRemainBallText.text = "x " + RemainGoal;
                    LeanTween.moveLocalY(RemainBallImage.gameObject, RemainBallImage.rectTransform.localPosition.y + 20, 0.05f).setLoopPingPong(1);
                }

                // The goal is reached. The win sounds are scheduled here, and the win animation
                // starts when this ball's sequence ends.
                if (RemainGoal == 0)
                {
                    // Win
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongEnemy);
                    });
                    LeanTween.delayedCall(0.4f, () =>
                    {
                        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.Lose);
                    });
                }

                IsHitBack = false;
            }

            // End of the sequence: wrap to frame 0 and count the round.
            if (CurSpriteIndex == BallTrailSequenceTmp.Length - 1)
            {
                CurSpriteIndex = 0;
                CurRound++;

                // This wait plus the one at the bottom of the loop means two frame delays pass
                // between one ball and the next.
                yield return BallTrailAnimDelay;
                TurnOnTrailImage();
                // After the goal is reached the round data is not advanced, so IsBallFromLeft and
                // EnemyLoseBallSequence still describe the last ball for EnemyLoseAnim.
                if (RemainGoal != 0)
                {
                    SetCurRoundMovement();
                    SetCurRoundDirection();
                }

                IsDidntSwing = true;
                BallTrailImage.enabled = true;
                MissNotificationText.text = string.Empty;

                // EnemyLoseAnim runs alongside a final six-frame opponent swing, so
                // Stage_ManBSwing needs at least six sprites. Then the rally loop ends.
                if (RemainGoal == 0)
                {
                    StartCoroutine("EnemyLoseAnim");
                    for (int i = 0; i < 6; i++)
                    {
                        ManBImage.sprite = Stage_ManBSwing[i];
                        yield return ManBSwingAnimDelay;
                    }
                    break;
                }
            }
            else
            {
                CurSpriteIndex++;
            }
            yield return BallTrailAnimDelay;
        }
    }

    /// <summary>
    /// Opponent swing: sound, unless the goal is reached, then every swing frame, then back to
    /// frame 0. After a loss it uses the black sprite set, which must be at least as long as
    /// Stage_ManBSwing.
    /// </summary>
    IEnumerator ManBSwingAnim()
    {
        if (RemainGoal != 0)
        {
            GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongEnemy);
        }
        for (int i = 0; i < Stage_ManBSwing.Length; i++)
        {
            if (!IsBlackBackGround)
            {
                ManBImage.sprite = Stage_ManBSwing[i];
            }
            else
            {
                ManBImage.sprite = ManSwingBlackSequence[i];
            }
            yield return ManBSwingAnimDelay;
        }
        if (!IsBlackBackGround)
        {
            ManBImage.sprite = Stage_ManBSwing[0];
        }
        else
        {
            ManBImage.sprite = ManSwingBlackSequence[0];
        }
    }

    /// <summary>
    /// Slow-ball opponent swing. The opponent dips aside, waits four frame intervals, then returns
    /// and swings. Example: a 0.044 interval gives a 0.176 s pause.
    /// </summary>
    IEnumerator ManBSwingSlowAnim()
    {
        if (RemainGoal != 0)
        {
            GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongEnemy);
        }
        // The starting position is captured first so the return tween goes back to it and not to
        // the offset position.
        Vector3 manBPosTmp = ManBImage.gameObject.transform.localPosition;
        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp + new Vector3(200f, -70, 0), 0.1f).setEase(LeanTweenType.easeOutBack);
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
    /// Player swing, started by GoLeft or GoRight. A swing counts as a hit only while the window is
    /// open and the player is on the ball's side. A hit jumps the rally to the window's end frame,
    /// so BallTrailAnim sees IsHitBack there.
    /// </summary>
    IEnumerator ManASwingAnim()
    {
        // Absolute frame of this swing. Only one of the three counters is usually non-zero at a
        // time.
        analyticsData.HitFrame = FirstBallFrameIndex + CurSpriteIndex + LoseFrameIndex;
        if (CurRound == 0)
        {
            // During the serve a hit ends StartBallAnim and starts the rally. StartCoroutine runs
            // BallTrailAnim up to its first yield at once, and IsHitBack and CurSpriteIndex set
            // below are in place when it resumes.
            if (IsAbleToHitBack && (IsBallFromLeft == IsPlayerAtLeft)) // HIT
            {
                // Start Ball
                FirstBallFrameIndex = 0;
                StopCoroutine("StartBallAnim");
                StartCoroutine("BallTrailAnim");
            }
            // During the serve the logged window is the serve's frames, overriding the round's
            // values.
            analyticsData.HitStartFrame = 6;
            analyticsData.HitEndFrame = 11;
        }
        if (IsAbleToHitBack && (IsBallFromLeft == IsPlayerAtLeft)) // HIT
        {
            IsHitBack = true;
            // Skips the ball's remaining incoming frames.
            CurSpriteIndex = PLayerHitBackEndFrame;

            // Replaces the lose-side trail that ChangeTrialImage may already have shown.
            TurnOnTrailImage(curRoundTrailImage);
            GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongPlayer);
        }
        // A swing on the correct side before the window opens is recorded as early. PlayerLoseAnim
        // shows this text only if it is still set at that point. CurSpriteIndex stays 0 during the
        // serve, whose window opens once FirstBallFrameIndex passes 6 (i == 6 in StartBallAnim).
        if (!isLose && CurSpriteIndex >= 0 && IsPlayerAtLeft == IsBallFromLeft && !IsAbleToHitBack && CurSpriteIndex <= PlayerHitBackStartFrame && FirstBallFrameIndex <= 6)
        {
            MissNotificationText.text = "too early!";
        }

        // The swing animation plays on every accepted input, hit or not.
        for (int i = 0; i < Stage_ManASwing.Length; i++)
        {
            if (!IsBlackBackGround)
            {
                ManAImage.sprite = Stage_ManASwing[i];
            }
            else
            {
                ManAImage.sprite = ManSwingBlackSequence[i];
            }
            yield return ManASwingAnimDelay;
        }
        if (!IsBlackBackGround)
        {
            ManAImage.sprite = Stage_ManASwing[0];
        }
        else
        {
            ManAImage.sprite = ManSwingBlackSequence[0];
        }
        // Frees GoLeft and GoRight for the next swing only once the animation is done.
        IsSwing = false;

        ManASwingAnimDelay = new WaitForSeconds(0.034f); // recover timing
    }

    /// <summary>
    /// Loss sequence. It blacks out the scene, plays the ball falling past the player, shows the
    /// result layout, then enables touch for retry, shows the miss reason and records the attempt.
    /// The result layout is small for stages above 10 and a zoomed layout for stages 10 and below.
    /// </summary>
    IEnumerator PlayerLoseAnim()
    {
        IsBlackBackGround = true;
        LeftNotification.Reset();
        RightNotification.Reset();

        ManAImage.sprite = ManBlack;
        ManBImage.sprite = ManBlack;

        TableImage.sprite = TableBlack;
        LevelText.color = Color.white;
        StageOrderText.color = Color.white;
        NumOfRemainBallText.color = Color.white;
        RemainBallImage.color = Color.white;

        LevelText.enabled = true;
        StageOrderText.enabled = true;

        GameSceneUI.GameScene_HideRightLeftBtnImmidiatly();

        ChangeTailImageColor(Color.white);

        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.Lose);
        ManASurpriseImage.enabled = true;

        // Stages above 10 also shake the stage number and play a faster surprise pop.
        if (CurStageOrder > 10)
        {
            OGAnimation.Instance.Shake(StageOrderText.gameObject, 0.2f, 0.4f, false);
            LeanTween.scale(ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.2f).setEase(LeanTweenType.easeOutBounce);
        }
        else
        {
            LeanTween.scale(ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);
        }

        LoseFrameIndex = 0;
        // Left balls flash the ground on the first lose frame, right balls on the second.
        for (int i = 0; i < PlayerLoseBallSequence.Length; i++)
        {
            LoseFrameIndex++;
            BallTrailImage.sprite = PlayerLoseBallSequence[i];
            if (IsBallFromLeft && i == 0)
            {
                LeftTouchGroundNotification.PlayAnim();
            }
            else if (!IsBallFromLeft && i == 1)
            {
                RightTouchGroundNotification.PlayAnim();
            }
            yield return PlayerLoseAnimDelay;
        }
        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.AfterLose);

        GameSceneUI.BlockTouch();

        // Stages above 10: swap the player and opponent for the lose and win images in place, and
        // set the miss reason.
        if (CurStageOrder > 10)
        {
            if (IsPlayerAtLeft)
            {
                ManAWinLoseImage.transform.localPosition = new Vector3(-331f, -424.5f, 0f);
            }
            else
            {
                ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f, 0f);
            }

            LeanTween.textAlpha(LevelText.rectTransform, 1f, 0.2f);
            ManASurpriseImage.enabled = false;
            ManASurpriseImage.rectTransform.localScale = Vector3.one;
            RemainBallImage.gameObject.SetActive(false);

            ManAImage.enabled = false;
            ManBImage.enabled = false;

            ManAWinLoseImage.sprite = ManLoseBlackImage;
            ManBWinLoseImage.sprite = ManWinBlackImage;

            ManBWinLoseImage.SetNativeSize();
            ManAWinLoseImage.SetNativeSize();

            ManAWinLoseImage.enabled = true;
            ManBWinLoseImage.enabled = true;
            LeanTween.moveLocalY(ManBWinLoseImage.gameObject, ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);

            yield return new WaitForSeconds(0.2f);

            MissNotificationText.rectTransform.localPosition = new Vector3(-313f, -36f, 0f);
            // "too late!" is the default reason when no early swing was logged. Being on the other
            // side overrides both and is logged.
            if (MissNotificationText.text == string.Empty)
            {
                MissNotificationText.text = "too late!";
            }
            if (IsPlayerAtLeft != IsBallFromLeft)
            {
                MissNotificationText.text = "wrong side!";
                analyticsData.IsWrongSide = true;
            }
        }
        else
        {

            // Stages 10 and below: enlarge the table and move the player image and the lose image
            // to zoom in on the player's side. Which last-ball image is shown depends on the
            // player's side and the ball's side, giving four cases.
            if (IsPlayerAtLeft)
            {
                ManAWinLoseImage.transform.localPosition = new Vector3(-290, -604f, 0f);
            }
            else
            {
                ManAWinLoseImage.transform.localPosition = new Vector3(0f, -604f, 0f);
            }

            yield return new WaitForSeconds(.15f);
            LeanTween.textAlpha(LevelText.rectTransform, 1f, 0.2f);
            ManASurpriseImage.enabled = false;
            ManASurpriseImage.rectTransform.localScale = Vector3.one;
            RemainBallImage.gameObject.SetActive(false);

            // Camer Tween.
            yield return new WaitForSeconds(.1f);

            TableImage.rectTransform.sizeDelta = new Vector2(996, 1109); // Original W 483x H 554

            BallTrailImage.enabled = false;
            ManBImage.rectTransform.localPosition = new Vector3(1031f, 1148f, 0f);

            if (IsPlayerAtLeft)
            {
                TableImage.rectTransform.localPosition = new Vector3(726f, 838f, 0f);
                LeanTween.moveLocal(TableImage.gameObject, new Vector3(726f, 838f, 0f), 0.2f);
                LeanTween.moveLocal(ManAWinLoseImage.gameObject, new Vector3(-31f, -224f, 0f), 0.08f);
                LeanTween.moveLocal(ManAImage.gameObject, new Vector3(-35f, 48f, 0f), 0.08f);
                if (IsBallFromLeft)
                {
                    LeftLastBallManLeftImage.gameObject.SetActive(true);
                }
                else
                {
                    RightLastBallManLeftImage.gameObject.SetActive(true);
                }
            }
            else
            {
                TableImage.rectTransform.localPosition = new Vector3(-61f, 838f, 0f);
                LeanTween.moveLocal(ManAWinLoseImage.gameObject, new Vector3(-31f, -224f, 0f), 0.097f);
                LeanTween.moveLocal(ManAImage.gameObject, new Vector3(-35f, 48f, 0f), 0.08f);
                if (IsBallFromLeft)
                {
                    LeftLastBallManRightImage.gameObject.SetActive(true);
                }
                else
                {
                    RightLastBallManRightImage.gameObject.SetActive(true);
                }
            }

            // Tweens the table size to the value just set directly above, so only the two
            // character tweens visibly animate.
            LeanTween.value(TableImage.gameObject, obj => { TableImage.rectTransform.sizeDelta = obj; }, TableImage.rectTransform.sizeDelta, new Vector2(996, 1109), 0.2f);
            LeanTween.value(ManAWinLoseImage.gameObject, obj => { ManAWinLoseImage.rectTransform.sizeDelta = obj; }, ManAWinLoseImage.rectTransform.sizeDelta, new Vector2(404f, 318f), 0.08f);
            LeanTween.value(ManAImage.gameObject, obj => { ManAImage.rectTransform.sizeDelta = obj; }, ManAImage.rectTransform.sizeDelta, new Vector2(602.15f, 602.15f), 0.08f);
            LeanTween.delayedCall(0.6f, () => { OGAnimation.Instance.Shake(StageOrderText.gameObject, 0.2f, 0.4f, false); });

            ManAImage.enabled = false;
            ManAWinLoseImage.sprite = ManLoseBlackImage;
            ManAWinLoseImage.enabled = true;

            yield return new WaitForSeconds(0.5f);

            // Miss
            ManBImage.enabled = false;
            ManBImage.rectTransform.localPosition = new Vector3(543.93f, 489.1f, 0f);

            if (MissNotificationText.text == string.Empty)
            {
                MissNotificationText.text = "too late!";
            }
            if (IsPlayerAtLeft != IsBallFromLeft)
            {
                MissNotificationText.text = "wrong side!";
                analyticsData.IsWrongSide = true;
            }
        }

        // From here a tap on the control panel reaches OnClick, which retries because isLose is
        // set.
        isLose = true;
        ControlPanelImage.raycastTarget = true;
        GameSceneUI.EnableTouch();
        GameSceneUI.ShowFingerTouch();

        yield return new WaitForSeconds(0.6f);
        // If a retry happened during the wait, Reset has cleared isLose and the message stays
        // hidden.
        if (isLose)
        {
            MissNotificationText.enabled = true;
        }
        // Shows "missed!" first, fades it out, then fades in the saved reason. The chain is
        // attached to the message text's object so OnClick can cancel it with LeanTween.cancel.
        string missReasonText = MissNotificationText.text;
        MissNotificationText.text = "missed!";
        LeanTween.textAlpha(MissNotificationText.rectTransform, 1f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.delayedCall(MissNotificationText.gameObject, 0.5f, () =>
            {
                LeanTween.textAlpha(MissNotificationText.rectTransform, 0f, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    MissNotificationText.text = missReasonText;
                    LeanTween.textAlpha(MissNotificationText.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                });
            });
        });

        // startTime is set when the serve begins, so this is the time from serve to loss.
        endTime = OGStats.AppTimeInSeconds;

        analyticsData.Level = GameMgr.Instance.CurStageOrder;
        analyticsData.DeadAt = CurRound.ToString();
        analyticsData.Time = endTime - startTime;
        analyticsData.IsDidntSwing = IsDidntSwing;

        GameDb.StageModeAnalyticsDataList.Add(analyticsData);

        // The attempt is added to GameDb first either way, then alternately saved to disk or
        // posted, depending on the flag.
        if (!PostToAnalyticOrSaveGameDb)
        {
            TechMgr.Datastore.SaveGameDbToDisk();
        }
        else
        {
            TechMgr.AnalyticsServer.PostDataToServer();
        }

        yield return new WaitForEndOfFrame();
        System.GC.Collect();
        // Flipped after the choice, so the next loss takes the other path.
        PostToAnalyticOrSaveGameDb = !PostToAnalyticOrSaveGameDb;
    }

    /// <summary>
    /// Win sequence: the ball falls past the opponent, the win and lose images swap in, the attempt
    /// is logged as passed and posted, then the panel moves on to the next stage.
    /// </summary>
    IEnumerator EnemyLoseAnim()
    {
        endTime = OGStats.AppTimeInSeconds;

        ManBSurpriseImage.enabled = true;

        if (IsBallFromLeft)
        {
            TurnOnTrailImage(ManBLeftLoseImage);
        }
        else
        {
            TurnOnTrailImage(ManBRightLoseImage);
        }

        // Frames play at the rally's current BallTrailAnimDelay. The ground flash on the ball's
        // side comes on frame 5.
        for (int i = 0; i < EnemyLoseBallSequence.Length; i++)
        {
            BallTrailImage.sprite = EnemyLoseBallSequence[i];

            if (i == 5)
            {
                if (IsBallFromLeft)
                {
                    ManBLeftTouchGroundNotification.PlayAnim();
                }
                else
                {
                    ManBRightTouchGroundNotification.PlayAnim();
                }
            }

            yield return BallTrailAnimDelay;
        }

        if (IsPlayerAtLeft)
        {
            ManAWinLoseImage.transform.localPosition = new Vector3(-290, -424.7f, 0f);
        }
        else
        {
            ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.7f, 0f);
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

        yield return new WaitForSeconds(0.15f);
        analyticsData.Level = GameMgr.Instance.CurStageOrder;
        analyticsData.DeadAt = "Pass";
        analyticsData.Time = endTime - startTime;

        // Stage 50 marks every level complete before the record is posted.
        if (CurStageOrder == 50)
        {
            TechMgr.Datastore.GameDb.isAllLevelComplete = true;
        }


        // Unlike losses, every win posts to the server.
        GameDb.StageModeAnalyticsDataList.Add(analyticsData);
        TechMgr.AnalyticsServer.PostDataToServer();
        yield return new WaitForEndOfFrame();
        System.GC.Collect();

        yield return new WaitForSeconds(0.5f);

        ChangeEnemyAfterWin();

    }

    /// <summary>
    /// Starts the panel change to the next stage.
    /// </summary>
    public void ChangeEnemyAfterWin()
    {
        StartCoroutine("ChangeMainImageAnim");
    }

    /// <summary>
    /// Fades out the counter, slides the finished panel off to the left and binds the other panel.
    /// Then it either ends the game after stage 50 or resets the new panel for the next stage and
    /// starts it.
    /// </summary>
    IEnumerator ChangeMainImageAnim()
    {

        LeanTween.textAlpha(NumOfRemainBallText.rectTransform, 0f, 0.2f);
        LeanTween.alpha(RemainBallImage.rectTransform, 0f, 0.2f);
        yield return new WaitForSeconds(0.5f);
        BallTrailImage.sprite = NothingSprite;
        // A local copy is kept because ChangeMainImage below reassigns MainImageTmp before the
        // slide completes. On completion the old panel is parked at x = 2000, ready to slide in
        // from the right next time.
        GameObject oldMainImage = MainImageTmp.gameObject;
        LeanTween.moveLocalX(oldMainImage, -2000, 0.7f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            RemainBallImage.gameObject.SetActive(true);
            oldMainImage.transform.localPosition = new Vector3(2000f, 161f, 0f);
        });

        // Every panel reference now points to the other panel. Index 0 makes it the first child,
        // so it is drawn beneath the panel sliding out.
        ChangeMainImage();
        MainImageTmp.transform.SetSiblingIndex(0);

        GameSceneUI.GameScene_HideRightLeftBtnManually();

        yield return new WaitForSeconds(0.5f);
        ManAImage.enabled = true;
        ManBImage.enabled = true;
        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;
        ManAImage.sprite = Stage_ManASwing[0];
        ManBImage.sprite = Stage_ManBSwing[0];

        LevelText.enabled = true;

        // After stage 50 progress goes back to stage 1, the end screen is shown and the save is
        // written. No new stage is started.
        if (CurStageOrder == 50)
        {
            TechMgr.Datastore.GameDb.HighestStageReached = 1;
            GameSceneUI.ShowEndGroup();
            GameMgr.Instance.CurStageOrder = 1;
            TechMgr.Datastore.SaveGameDbToDisk();
        }
        else
        {
            // StagePass must come before Reset so that Reset reads the goal, colours and rounds
            // for the new stage.
            StagePass();
            Reset();
            LeanTween.moveLocalX(MainImageTmp.gameObject, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack);
            // Shows the opponent's name for 2 seconds when the tuner has one. Otherwise the name
            // is hidden.
            if (GameMgr.Instance.Tuner.EnemyName != string.Empty)
            {
                ManBNameText.text = GameMgr.Instance.Tuner.EnemyName;
                ManBNameText.color = OGGameUtil.HexToColor("161616FF");
                LeanTween.delayedCall(2f, () =>
                {
                    LeanTween.textAlpha(ManBNameText.rectTransform, 0f, 0.3f);
                });
            }
            else
            {
                ManBNameText.color = OGGameUtil.HexToColor("16161600");
            }

            // The counter stays transparent until StartBallAnim fades it back to full alpha when
            // the serve starts.
            NumOfRemainBallText.color = OGGameUtil.HexToColor("16161600");
            RemainBallImage.color = OGGameUtil.HexToColor("16161600");
            StageOrderText.text = GameMgr.Instance.CurStageOrder + "";
            BgImage.color = OGGameUtil.HexToColor(colorList[(CurStageOrder / 5) % colorList.Length]);

            yield return new WaitForSeconds(1f);
            // Reset cleared isGameStart, so OnClick takes its first branch and calls Retry.
            OnClick();
        }
    }

    /// <summary>
    /// Serve: the opponent tosses the ball (0.04 s per frame), swings, then the ball flies toward
    /// the player's left at FrameInterval per frame. A hit inside the window hands control to
    /// BallTrailAnim, and reaching the last frame with no hit leads to PlayerLoseAnim.
    /// </summary>
    IEnumerator StartBallAnim()
    {
        analyticsData.FrameInterval = FrameInterval;
        startTime = OGStats.AppTimeInSeconds;
        TurnOnTrailImage(TossBallTrailImage);

        LeanTween.alpha(RemainBallImage.rectTransform, 1f, 0.5f);
        LeanTween.textAlpha(NumOfRemainBallText.rectTransform, 1f, 0.5f);
        for (int i = 0; i < Stage_StartBall.Length; i++)
        {
            BallTrailImage.sprite = Stage_StartBall[i];
            yield return new WaitForSeconds(0.04f);
        }

        StartCoroutine("ManBSwingAnim");

        TurnOnTrailImage(FirstBallTrailImage);
        FirstBallFrameIndex = 0;
        // Serve sequence: the hit window covers frames 6 to 10. A hit hands control to
        // BallTrailAnim at the window's end frame.
        for (int i = 0; i < ManBFastStartBall.Length; i++)
        {
            FirstBallFrameIndex++;
            // From frame 10 the ball uses the lose-side trail. A hit switches back to the round's
            // trail.
            if (i == 10)
            {
                TurnOnTrailImage(LeftManALoseImage);
            }
            BallTrailImage.sprite = ManBFastStartBall[i];

            if (i == 6)
            {
                IsAbleToHitBack = true;
                if (GameMgr.Instance.CurStageOrder <= 2)
                {
                    HitNowText.gameObject.SetActive(true);
                }
                LeftNotification.PlayAnim();
            }

            if (i == 11)
            {
                IsAbleToHitBack = false;
                if (GameMgr.Instance.CurStageOrder <= 2)
                {
                    HitNowText.gameObject.SetActive(false);
                }
            }

            // If IsHitBack is already set, the rally takes over at the window's end frame and this
            // coroutine is stopped.
            if (IsHitBack)
            {
                CurSpriteIndex = PLayerHitBackEndFrame;
                StartCoroutine("BallTrailAnim");
                StopCoroutine("StartBallAnim");
            }

            yield return new WaitForSeconds(FrameInterval);
        }

        // Player Lose.
        if (!IsHitBack)
        {
            // A missed serve always uses the left lose frames and a fixed ball-type label, and
            // logs no previous type.
            analyticsData.PrevBallType = string.Empty;
            PlayerLoseBallSequence = Stage_ManALoseL;
            BgImage.color = OGGameUtil.HexToColor("161616FF");
            analyticsData.CurBallType = "Left Fast Nothing";
            StartCoroutine("PlayerLoseAnim");
        }
    }

    /// <summary>
    /// Opponent intro at 0.06 s per frame.
    /// </summary>
    IEnumerator BManStartAnim()
    {

        for (int i = 0; i < StageStartManB.Length; i++)
        {
            ManBImage.sprite = StageStartManB[i];
            yield return new WaitForSeconds(0.06f);
            // The serve starts three frames before the opponent's intro ends, so the two animations
            // overlap.
            if (i == StageStartManB.Length - 4)
            {
                // With fewer than four intro frames this index is never reached and the serve
                // never starts.
                StartCoroutine("StartBallAnim");
            }
        }

    }

    /// <summary>
    /// Tap handler that begins an attempt. Repeated calls do nothing until Reset clears
    /// isGameStart.
    /// </summary>
    public void StartGame()
    {
        if (!isGameStart)
        {
            // Puts the current panel at sibling index 3 while playing. ChangeMainImageAnim later
            // moves the next panel to index 0.
            MainImageTmp.transform.SetSiblingIndex(3);
            isGameStart = true;
            ManAImage.enabled = true;
            StartCoroutine("BManStartAnim");

            // Taps stop reaching the control panel until PlayerLoseAnim turns this back on.
            ControlPanelImage.raycastTarget = false;

            // Stages 10 and below fade out both the level and stage texts, then re-enable full
            // alpha on the hidden texts for later reuse. Stages above 10 fade only the level text,
            // more slowly.
            if (CurStageOrder <= 10)
            {
                LeanTween.textAlpha(LevelText.rectTransform, 0f, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    LevelText.enabled = false;
                    LeanTween.textAlpha(LevelText.rectTransform, 1f, 0f);
                });
                LeanTween.textAlpha(StageOrderText.rectTransform, 0f, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    StageOrderText.enabled = false;
                    LeanTween.textAlpha(StageOrderText.rectTransform, 1f, 0f);
                });

                // The value passed to the side buttons drops by 0.1 per stage, from 1 at stage 1
                // to 0.1 at stage 10. Later stages do not call it.
                if (CurStageOrder == 1)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(1f);
                }
                else if (CurStageOrder == 2)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.9f);
                }
                else if (CurStageOrder == 3)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.8f);
                }
                else if (CurStageOrder == 4)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.7f);
                }
                else if (CurStageOrder == 5)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.6f);
                }
                else if (CurStageOrder == 6)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.5f);
                }
                else if (CurStageOrder == 7)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.4f);
                }
                else if (CurStageOrder == 8)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.3f);
                }
                else if (CurStageOrder == 9)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.2f);
                }
                else if (CurStageOrder == 10)
                {
                    GameSceneUI.GameScene_ShowRightLeftBtn(0.1f);
                }
            }
            else
            {
                LeanTween.textAlpha(LevelText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    LevelText.enabled = false;
                    LeanTween.textAlpha(LevelText.rectTransform, 1f, 0f);
                });
            }
        }
    }


    /// <summary>
    /// Called every rally frame. At one frame inside each window it switches to the trail of the
    /// ball getting past the player: left slow 13, left fast 9, right slow 17, right fast 10. If
    /// the player then hits, ManASwingAnim restores the round's trail.
    /// </summary>
    public void ChangeTrialImage()
    {
        if (IsBallFromLeft && CurMovementType == MovementType.Slow && CurSpriteIndex == 13)
        {
            TurnOnTrailImage(LeftManALoseImage);
        }
        else if (IsBallFromLeft && (CurMovementType != MovementType.Slow) && CurSpriteIndex == 9)
        {
            TurnOnTrailImage(LeftManALoseImage);
        }
        else if (!IsBallFromLeft && CurMovementType == MovementType.Slow && CurSpriteIndex == 17)
        {
            TurnOnTrailImage(RightManALoseImage);
        }
        else if (!IsBallFromLeft && (CurMovementType != MovementType.Slow) && CurSpriteIndex == 10)
        {
            TurnOnTrailImage(RightManALoseImage);
        }
    }

    /// <summary>
    /// Blanks the current trail sprite, disables and deactivates all ten trail images, then makes
    /// the given one active and current. With null nothing is shown, and BallTrailImage still
    /// points to the now inactive image.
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
    /// Tints all ten trail images. Reset sets the dark colour and PlayerLoseAnim sets white for the
    /// blacked-out scene.
    /// </summary>
    public void ChangeTailImageColor(Color color)
    {
        LeftFastBallTrailImage.color = color;
        LeftSlowBallTrailImage.color = color;
        LeftManALoseImage.color = color;
        RightFastBallTrailImage.color = color;
        RightSlowBallTrailImage.color = color;
        RightManALoseImage.color = color;
        TossBallTrailImage.color = color;
        FirstBallTrailImage.color = color;
        ManBLeftLoseImage.color = color;
        ManBRightLoseImage.color = color;
    }

    /// <summary>
    /// Control-panel tap. Before a start it calls Retry. After a loss it cancels the miss message
    /// chain, moves the player back to the left, clears the trail, resets the panel and calls
    /// Retry. During play neither branch runs.
    /// </summary>
    public void OnClick()
    {
        if (!isGameStart)
        {
            GameSceneUI.Retry();
        }
        if (isLose)
        {

            LeanTween.cancel(MissNotificationText.gameObject);
            LeanTween.moveLocalX(ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack);
            LeanTween.textAlpha(MissNotificationText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
            IsPlayerAtLeft = true;
            ControlPanelImage.raycastTarget = false;
            TurnOnTrailImage();
            Reset();
            GameSceneUI.Retry();
        }
    }

    /// <summary>
    /// Left swing input. When the player is on the right, the player first moves left in 0.05 s and
    /// the swing starts when the move completes. The side flag changes at once, so the swing's side
    /// check uses the new side.
    /// </summary>
    public void GoLeft()
    {
        if (!IsSwing)
        {
            IsSwing = true;
            IsDidntSwing = false;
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
        // Stages below 5 push the button down 30 units. Any previous press tween is cancelled
        // first, so rapid taps restart it.
        if (CurStageOrder < 5)
        {
            LeanTween.cancel(GameSceneUI.leantweenLeftBtnClickID);
            GameSceneUI.leantweenLeftBtnClickID = LeanTween.moveLocalY(GameSceneUI.HitLeftBtnImage.gameObject, GameSceneUI.HitLeftBtnImage.rectTransform.localPosition.y - 30f, 0.05f).id;
        }
        GameSceneUI.GameScene_OnHitLeftBtnClick();
    }

    /// <summary>
    /// Right swing input, the mirror of GoLeft. Moving right takes two frame intervals, so at 0.03
    /// the swing starts 0.06 s after the tap.
    /// </summary>
    public void GoRight()
    {
        if (!IsSwing)
        {
            IsSwing = true;
            IsDidntSwing = false;

            if (IsPlayerAtLeft)
            {
                LeanTween.moveLocalX(ManAImage.gameObject, 0f, FrameInterval * 2).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
        if (CurStageOrder < 5)
        {
            LeanTween.cancel(GameSceneUI.leantweenRightBtnClickID);
            GameSceneUI.leantweenRightBtnClickID = LeanTween.moveLocalY(GameSceneUI.HitRightBtnImage.gameObject, GameSceneUI.HitRightBtnImage.rectTransform.localPosition.y - 30f, 0.05f).id;
        }
        GameSceneUI.GameScene_OnHitRightBtnClick();
    }

    /// <summary>
    /// Release cancels the press tween started in GoLeft.
    /// </summary>
    public void OnLeftBtnClickUp() {
        LeanTween.cancel(GameSceneUI.leantweenLeftBtnClickID);
        GameSceneUI.GameScene_OnHitLeftBtnUp();
    }

    public void OnRightBtnClickUp() { 
        LeanTween.cancel(GameSceneUI.leantweenRightBtnClickID);
         GameSceneUI.GameScene_OnHitRightBtnUp();
    }

    /// <summary>
    /// Reloads the current stage's state without starting it.
    /// </summary>
    public void GoToSpecificStage()
    {
        Reset();
    }

    /// <summary>
    /// Moves the tuning set 1 → 2 → … → 5 → 1, reloads the tuner and the current stage's level
    /// data, then shows the set and a speed of frames per second.
    /// </summary>
    public void TestFunction_ChangeSet()
    {
        if (TechMgr.Datastore.GameDb.TuningSetNumber == 5)
        {
            TechMgr.Datastore.GameDb.TuningSetNumber = 1;
        }
        else
        {
            TechMgr.Datastore.GameDb.TuningSetNumber++;
        }
        GameMgr.Instance.Tuner.SetWhichOneToUse(TechMgr.Datastore.GameDb.TuningSetNumber);
        GameMgr.Instance.Tuner.Init();
        GameMgr.Instance.Tuner.LoadLevelProb(GameMgr.Instance.CurStageOrder);

        // Speed is the inverse of the start interval. Example: 0.04 s per frame shows 25.
        CurSetText.text = "Set : " + TechMgr.Datastore.GameDb.TuningSetNumber + " Speed: " + (1.0f / GameMgr.Instance.Tuner.Level_StartFrameInterval());
        LeanTween.cancel(CurSetText.gameObject);
        LeanTween.textAlpha(CurSetText.rectTransform, 1f, 1.5f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
        {
            LeanTween.textAlpha(CurSetText.rectTransform, 0f, 1.5f).setEase(LeanTweenType.easeOutQuint);
        });
    }

    /// <summary>
    /// Shows the native alert and only logs the index that comes back.
    /// </summary>
    public void TestFunction_ChangeToEndlessMode()
    {
        Debug.Log("Show Alert");
        TechMgr.NativeHelper.ShowViralAlert((int index) =>
        {
            Debug.Log(index);
        });
    }

    /// <summary>
    /// Shows or hides the on-screen tuner.
    /// </summary>
    public void TunerSwitch()
    {
        OnScreenTuner.gameObject.SetActive(!OnScreenTuner.gameObject.activeSelf);
    }
}
