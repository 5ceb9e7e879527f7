/*
 * Runs the UI side of a table-tennis scene: the home screen with its title and bouncing ball, a
 * scripted first-run tutorial, the Ready/Fight intro, the press feedback on the hit buttons and
 * the end screen. A start tap goes through OnLetsFightBtnClick_CheckSurvey, which may show survey
 * alerts first, then OnLetsFightBtnClick, and about 1.8 s later GameStart. GameStart either starts
 * the Tutorial_StartBall chain or plays ReadyFightAnim, which ends in m_GameScene.StartGame.
 * Tutorial coroutines open and close hit windows through the shared Tutorial_* fields, and the
 * button handlers read those fields and stop or start coroutines by name. The TouchBlock overlay
 * blocks input between BlockTouch and EnableTouch, and progress and counters are kept in
 * TechMgr.Datastore.GameDb.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines are started and stopped by their method-name strings throughout, so renaming any
/// IEnumerator method here also means changing every StartCoroutine and StopCoroutine string that
/// refers to it.
/// </summary>
public class GameSceneUI : MonoBehaviour
{
    /// <summary>
    /// Scene controller whose images, sprite frame arrays and methods the tutorial drives directly;
    /// almost every method below dereferences it, so it must be assigned in the inspector.
    /// </summary>
    public GameScene m_GameScene;//마스터 코드

    /// <summary>
    /// Full-screen blocker: while its GameObject is active, touches are blocked; BlockTouch and
    /// EnableTouch only toggle that active state.
    /// </summary>
    public Image TouchBlock;
    /// <summary>
    /// Tap areas for each half of the screen; their widths are set from the UI scale factor in
    /// OnLetsFightBtnClick_CheckSurvey.
    /// </summary>
    public Image GoLeftPanel;
    public Image GoRightPanel;
    public Image Tutorial_GoLeftPanel;
    public Image Tutorial_GoRightPanel;


    #region HomeGroup
    [Header("HomeGroup")]
    public GameObject HomeGroup;

    public Image Home_TitleImage;
    public Image Home_PlayBtnImage;
    public Image Home_PlayBtnShadowImage;
    public Image TableImage;
    public Image Home_BgImage;
    public Image Home_BallImage;
    public Image Home_BallShadowImage;
    public Image Title1Image;
    public Image Title2Image;
    public Image Title3Image;

    public Rigidbody2D Home_BallRig2d;
    /// <summary>
    /// Keeps the home-ball bounce sound to at most one play per 0.3 s, because the ball can stay
    /// below the bounce line for several frames in a row.
    /// </summary>
    private bool isHomeBallBounceSfxPlayed;
    #endregion

    #region TutorialGroup
    [Header("TutorialGroup")]
    public GameObject TutorialGroup;

    public GameObject TutorialPhoneGroup;
    public GameObject Tutorial_BottomBarGroup;
    public GameObject Tutorial_TopBarGroup;

    public Image Tutorial_LeftFingerImage;
    public Image Tutorial_RightFingerImage;
    public Image Tutorial_FingerImageTmp;
    public Image Tutorial_BgImage;
    public Image Tutorial_Dialog;
    public Text Tutorial_TapDirectionText;
    public Text Tutorial_GreatText;
    public Text Tutorial_LittleMissionText;
    public Text Tutorial_TryAgainText;

    public Sprite FingerUpSprite;
    public Sprite FingerDownSprite;
    public Sprite Tutorial_HitRightInstructionSprite;

    public Image Tutorial_TouchNothingImage;
    public Image Tutorial_TouchLeftImage;
    public Image Tutorial_TouchRightImage;
    public Image Tutorial_InstructionImage;
    public Image Tutorial_RightBtnImage;
    public Image Tutorial_LeftBtnImage;
    public Image Tutorial_HitOnTableRedNotificationImage;
    public Image Tutorial_ManBSurpriseImage;
    public Shadow Tutorial_LeftBtnShadow;
    public Shadow Tutorial_RightBtnShadow;

    #region Local_Var

    #region Bool
    /// <summary>
    /// True while the ManA swing animation runs; while it is set, the tutorial button handlers skip
    /// all hit logic and only play the press animation. It is cleared only at the end of
    /// Tutorial_ManASwingAnim.
    /// </summary>
    public bool Tutorial_IsManASwing;
    /// <summary>
    /// Side ManA stands on: left means local x -387.6, right means x 0. The button handlers move
    /// ManA before swinging when the tapped side differs.
    /// </summary>
    public bool Tutorial_IsPlayerAtLeft = true;

    /// <summary>
    /// Each Start flag is set by a delayed call once its instruction is shown and cleared by the
    /// matching button handler, which also sets the Pass flag that Tutorial_StartBall polls every
    /// frame.
    /// </summary>
    public bool Tutorial_FirstTutorialStart;
    public bool Tutorial_FirstTutorialPass;
    public bool Tutorial_SecondTutorialStart;
    public bool Tutorial_SecondTutorialPass;
    public bool Tutorial_LittleMissionStart;
    public bool Tutorial_LittleMissionPass;
    public bool Tutorial_LittleMission1Pass;
    public bool Tutorial_LittleMission2Pass;
    public bool Tutorial_LittleMission3Pass;
    public bool Tutorial_LittleMission4Pass;
    public bool Tutorial_LittleMission5Pass;

    /// <summary>
    /// Side the current ball comes from; it decides which button counts as a return and which tap
    /// is marked as wrong side.
    /// </summary>
    public bool Tutorial_IsBallFromLeft = true;
    /// <summary>
    /// IsEnableHit is true only during the frames of the current ball's hit window; IsHitBack
    /// records that this ball was returned.
    /// </summary>
    public bool Tutorial_IsHitBack;
    public bool Tutorial_IsEnableHit;

    /// <summary>
    /// The Range flags describe the ball's current phase and are set frame by frame by
    /// Tutorial_LittleMissionFromBall; TooEarlyToHit and TooLateToHit are copies taken at the
    /// moment of a tap and are what a miss is recorded as.
    /// </summary>
    public bool Tutorial_IsTooLateToHitRange;
    public bool Tutorial_IsTooEarlyToHitRange;
    public bool Tutorial_IsTooEarlyToHit;
    public bool Tutorial_IsTooLateToHit;

    public bool Tutorial_IsHitWrongSide;
    /// <summary>
    /// Stays true until an accepted tap, and is set back to true at the start of each
    /// little-mission ball.
    /// </summary>
    public bool Tutorial_IsDidntSwing = true;
    #endregion

    #region Integer
    /// <summary>
    /// Returns still needed in the little mission, counting down from 5; 5 minus this value is the
    /// number of returns made so far, and any miss sets it back to 5.
    /// </summary>
    public int Tutorial_RemainGoal = 5;
    #endregion
    #endregion
    #region Data Analysis

    /// <summary>
    /// Both arrays are indexed 0 to 4 directly, so each needs at least five elements.
    /// </summary>
    public Image[] Tutorial_RemainBallImage;
    public Image[] Tutorial_RemainBallCoverImage;


    #endregion
    #region Waitfor

    /// <summary>
    /// Yield instructions are cached once and reused by every loop below instead of allocating a
    /// new one per frame.
    /// </summary>
    private WaitForSeconds TutorialAnimFrameInterval = new WaitForSeconds(0.4f);
    private WaitForSeconds FingerTouchAnimFrameInterval = new WaitForSeconds(0.4f);

    /// <summary>
    /// The slower 0.072 s interval is used only for the lose animations; normal ball flight uses
    /// 0.06 s per frame.
    /// </summary>
    private WaitForSeconds TutorialBallTrailFrameInterval = new WaitForSeconds(0.06f);
    private WaitForSeconds TutorialBallTrailFrameIntervalSlow = new WaitForSeconds(0.072f);

    private WaitForEndOfFrame TutorialWaitEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.06f);
    #endregion

    #endregion





    [Header("StageUIGroup")]
    public Image ReadyImage;//Ready 이미지
    public Image FightImage;//Fight 이미지

    //Button Image
    public Image HitLeftBtnImage;//뒤집기 버튼 //Image
    public Image HitRightBtnImage;//뒤집기 버튼 //Image

    //Button Shadow Image
    public Image HitLeftBtnShadow;//뒤집기 버튼 의 그림자
    public Image HitRightBtnShadow;//뒤집기 버튼 의 그림자

    //Button Text
    public Text HitLeftBtnText; //Hit버튼 텍스트
    public Text HitRightBtnText;//Hit버튼 텍스트

    //Ready Fight Text
    public Text ReadyText;//Ready 텍스트
    public Text FightText;//Fight 텍스트

    //Ready Fight Pos
    public Vector3 ReadyFightStartPos; //레디 파이트의 초기 위치


    //튜토리얼 버튼
    public Sprite TutorialBtnSpriteBlue;
    public Sprite TutorialBtnSpriteRed;


	[Header("EndGroup")]
    public GameObject EndGroup;

    public Image End_ShareBtnImage;
    public Image End_HomeBtnImage;
    public Image End_BgImage;

    //Content
    public Text End_Content1Text;
    public Text End_Content2Text;
    public Text End_Content3Text;

    // Finger tap animation
    public Image FingerTouchImage;
    public Sprite FingerTouchDownSprite;
    public Sprite FingerTouchUpSprite;

    void Start()
    {
        // Must run before any tween moves ReadyImage, so the scene must place it at its off-screen
        // start position in the editor.
        ReadyFightStartPos = ReadyImage.transform.localPosition; //초기 레디 포지션 할당
    }


    #region OnClickBtn_Assets

    /// <summary>
    /// Tween ids of the current press animation; a press stores the id and the matching release
    /// cancels it. The tutorial buttons and the in-game hit buttons share these two fields.
    /// </summary>
    public int leantweenLeftBtnClickID; //왼쪽을 누른 LeanTween ID
    public int leantweenRightBtnClickID;//오른쪽을 누른 LeanTween ID


    /// <summary>
    /// Start-button entry point: sizes the tap panels and tutorial elements, blocks touch, and on
    /// the first run asks the rules survey before continuing to OnLetsFightBtnClick; later runs go
    /// straight on.
    /// </summary>
    public void OnLetsFightBtnClick_CheckSurvey()
    {
		// Elements are scaled down only when the factor is at most 1; with a larger factor they
		// keep their scene scale while the panels below still use it.
		if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
		{
            Tutorial_InstructionImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            Tutorial_LeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            Tutorial_RightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            Tutorial_LittleMissionText.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            GoLeftPanel.rectTransform.sizeDelta = new Vector2(Singleton<GameMgr>.Instance.UIScaleFactor, 2272);
		}



        // Each panel covers half of a 1280-wide reference canvas scaled by the factor, at a fixed
        // height of 2272; with a factor of 0.8 each panel is 1280 × 0.8 / 2 = 512 wide.
        GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * Singleton<GameMgr>.Instance.UIScaleFactor / 2, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * Singleton<GameMgr>.Instance.UIScaleFactor / 2, 2272);
        Tutorial_GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * Singleton<GameMgr>.Instance.UIScaleFactor / 2, 2272);
        Tutorial_GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * Singleton<GameMgr>.Instance.UIScaleFactor / 2, 2272);
        // Touch stays blocked until the tutorial's top-bar tween or the end of ReadyFightAnim
        // calls EnableTouch.
        BlockTouch();
        // The survey appears until a follow-up alert is confirmed, since
        // isPlayTableTennisSurveyShow is only set inside those callbacks.
        if (TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow == false)
        {
            TechMgr.NativeHelper.ShowAlert(string.Empty, "Do you know the rules of table tennis?", "No", "Yes", (buttonIndex_Q1) =>
             {
                 // Index 0 is the first button label, "No". Both answers store
                 // isPlayerKnowTheRule, mark the survey as shown, save and continue to
                 // OnLetsFightBtnClick.
                 if (buttonIndex_Q1 == 0) //no
                 {

                     TechMgr.NativeHelper.ShowAlert(string.Empty, "Don't worry! \nThis is a minimalist table tennis game. Just tap left or right of screen to play.", "OK", (buttonIndex_Q2) =>
                     {
                         TechMgr.Datastore.GameDb.isPlayerKnowTheRule = false;
                         TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow = true;
                         TechMgr.Datastore.SaveGameDbToDisk();
                         OnLetsFightBtnClick();
                     });
                 }
                 else
                 {
                     TechMgr.NativeHelper.ShowAlert(string.Empty, "Great for you! \nThis is a minimalist table tennis game. Just tap left or right of screen to play.", "OK", (buttonIndex_Q2) =>
                     {
                         TechMgr.Datastore.GameDb.isPlayerKnowTheRule = true;
                         TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow = true;
                         TechMgr.Datastore.SaveGameDbToDisk();
                         OnLetsFightBtnClick();
                     });
                 }
                 // This save runs as soon as the first answer is given, before the follow-up alert
                 // sets its flags; that alert's callback saves them again.
                 TechMgr.Datastore.SaveGameDbToDisk();
             });
        }
        else
        {
            OnLetsFightBtnClick();
        }
    }

    /// <summary>
    /// Leaves the home screen: stops the home coroutines, launches the ball off screen and hides
    /// the title. After 1 s it fades the play button and shrinks the table, and 0.8 s after that it
    /// calls GameStart, so gameplay begins about 1.8 s after the tap.
    /// </summary>
    public void OnLetsFightBtnClick()//홈 화면에서 시작을 눌렀을때
    {
        // Stopping by name works only because Home_TitleAnimation started these coroutines by
        // name; tweens they already scheduled keep running.
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        // If the tap comes before HomeBallAnimation has turned physics on, about 1.3 s after it
        // starts, physics is enabled here so the force below has an effect.
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }

        // Velocity is zeroed so the launch is the same whichever point of its bounce the ball was
        // at.
        Home_BallRig2d.velocity = new Vector2(0, 0);
        // Reparenting to HomeGroup means the ball is deactivated together with it when HomeGroup
        // is switched off at the end of the table fade.
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(5000, 5000));
        StartCoroutine("HomeTitleHideAnim");
        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

// On a first run that still needs the tutorial, the level and stage texts are hidden here so they
// stay hidden through the intro.
if(!TechMgr.Datastore.GameDb.isTutorialPass && TechMgr.Datastore.GameDb.HighestStageReached == 1)
{
    m_GameScene.LevelText.enabled = false;
    m_GameScene.StageOrderText.enabled = false;
}

        // The 1 s delay lets the title hide animation finish; its last title starts at 0.3 s and
        // takes 0.2 + 0.5 s.
        LeanTween.delayedCall(1f, () =>
        {

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0, 0.3f);
            Home_PlayBtnImage.raycastTarget = false;
            // Chain: the table shrinks over 0.7 s, then the home background fades over 0.5 s, and
            // only then is the gameplay table shown and HomeGroup deactivated, 1.2 s after this
            // callback.
            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;

            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {

                LeanTween.alpha(Home_BgImage.rectTransform, 0, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    m_GameScene.TableImage.enabled = true;
                    HomeGroup.SetActive(false);
                });
            });

            // The tutorial group is deactivated for stage 3 and later; GameStart activates it
            // again whenever it takes the tutorial branch.
            if (Singleton<GameMgr>.Instance.CurStageOrder >= 3) //If Tutorial already pass
            {
                TutorialGroup.SetActive(false);
            }

            // Adding string.Empty turns the stage number into text before it fades in over 1 s.
            m_GameScene.StageOrderText.text = Singleton<GameMgr>.Instance.CurStageOrder + string.Empty;
            LeanTween.textAlpha(m_GameScene.StageOrderText.rectTransform, 1, 1f);

            // GameStart runs 1.8 s after the tap, while the background fade is still running; it
            // finishes at 2.2 s.
            LeanTween.delayedCall(0.8f, () =>
            {
                GameStart();
            });
        });
    }

    /// <summary>
    /// Chooses the first-run tutorial only when the tutorial is not passed, the highest stage
    /// reached is 1 and not every level is complete; otherwise it plays the Ready/Fight intro.
    /// </summary>
    public void GameStart()
    {
        if (!TechMgr.Datastore.GameDb.isTutorialPass && TechMgr.Datastore.GameDb.HighestStageReached == 1 && !TechMgr.Datastore.GameDb.isAllLevelComplete) // first tutorial
        {
            m_GameScene.NumOfRemainBallText.enabled = false;
            m_GameScene.RemainBallImage.enabled = false;
            m_GameScene.LevelText.enabled = false;
            m_GameScene.StageOrderText.enabled = false;

            TutorialGroup.SetActive(true);

            // Both bars slide in over 0.8 s; touch is enabled when the top bar lands, and the
            // first tutorial ball starts 0.8 s later, so 1.6 s after GameStart.
            LeanTween.moveLocalY(Tutorial_BottomBarGroup, -1155, 0.8f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
            });
            LeanTween.moveLocalY(Tutorial_TopBarGroup, 1155, 0.8f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                EnableTouch();
                LeanTween.delayedCall(0.8f, () =>
                {
                    StartCoroutine("Tutorial_StartBall");
                });
            });
            // The tutorial buttons slide up to y -732, the same y that OnLeftBtnClickUp and
            // OnRightBtnClickUp restore after a press.
            LeanTween.delayedCall(0.1f, () =>
            {
                LeanTween.moveLocalY(Tutorial_RightBtnImage.gameObject, -732, 0.8f).setEase(LeanTweenType.easeOutBack);
                LeanTween.moveLocalY(Tutorial_LeftBtnImage.gameObject, -732, 0.8f).setEase(LeanTweenType.easeOutBack);
            });
        }
        else //not first tutorial
        {
            StopCoroutine("TutorialAnim");
            ReadyFightAnim();

        }

    }

    /// <summary>
    /// Replays only the intro, without the home screen transition.
    /// </summary>
    public void Retry()
    {
        ReadyFightAnim();
    }

    /// <summary>
    /// Ready slides in, overshoots to -100 and leaves to the left. Fight arrives 0.4 s after Ready
    /// lands. The match starts 0.3 s after Fight settles, when Fight is hidden and reset to
    /// ReadyFightStartPos; Ready is reset when it has left.
    /// </summary>
    public void ReadyFightAnim()
    {
        // Fight is enabled here because the final callback disables it; it stays invisible until
        // its alpha tween starts.
        FightImage.enabled = true;
        FightText.enabled = true;

        LeanTween.delayedCall(0.1f, () =>
        {
            LeanTween.alpha(ReadyImage.rectTransform, 1, 0.6f).setEase(LeanTweenType.easeOutSine);
            LeanTween.textAlpha(ReadyText.rectTransform, 1, 0.6f).setEase(LeanTweenType.easeOutSine);

        });
        // Ready reaches x 0 in 0.4 s, moves to -100 in another 0.4 s, then fades out in 0.1 s
        // while it slides to -2000 over 0.8 s.
        LeanTween.moveLocalX(ReadyImage.gameObject, 0, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.moveLocalX(ReadyImage.gameObject, -100, 0.4f).setOnComplete(() =>
                {
                    LeanTween.moveLocalX(ReadyImage.gameObject, -2000, 0.8f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                    {
                        ReadyImage.transform.localPosition = ReadyFightStartPos;
                    });
                    LeanTween.alpha(ReadyImage.rectTransform, 0, 0.1f);
                    LeanTween.textAlpha(ReadyText.rectTransform, 0, 0.1f);
                });
            LeanTween.delayedCall(0.4f, () =>
            {
                LeanTween.alpha(FightImage.rectTransform, 1, 0.3f).setEase(LeanTweenType.easeOutSine);
                LeanTween.textAlpha(FightText.rectTransform, 1, 0.3f).setEase(LeanTweenType.easeOutSine);
                LeanTween.moveLocalX(FightImage.gameObject, 0, 0.3f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
                {
                    LeanTween.delayedCall(0.3f, () =>
                    {
                        FightImage.enabled = false;
                        FightText.enabled = false;
                        LeanTween.alpha(FightImage.rectTransform, 0, 0);
                        LeanTween.textAlpha(FightText.rectTransform, 0, 0);
                        FightImage.transform.localPosition = ReadyFightStartPos;
                        // Fight is reset before the match starts; HideFingerTouch then stops any
                        // finger hint still running and touch is enabled last.
                        m_GameScene.StartGame();
                        HideFingerTouch();
                        EnableTouch();
                    });
                });
            });
            // The faded home background no longer takes raycasts, so it cannot catch taps meant
            // for gameplay.
            Home_BgImage.raycastTarget = false;
        });
    }

    /// <summary>
    /// Started by name so OnLetsFightBtnClick can stop both by name.
    /// </summary>
    public void Home_TitleAnimation()
    {
        StartCoroutine("HomeTitleShowAnim");
        StartCoroutine("HomeBallAnimation");
    }

    /// <summary>
    /// Touch stays blocked for the whole end sequence; EndAnimation enables it only after 3 + 2 + 3
    /// + 2 = 10 s, when the buttons appear.
    /// </summary>
    public void ShowEndGroup()
    {
        BlockTouch();
        EndGroup.SetActive(true);
        StartCoroutine("EndAnimation");
    }

    /// <summary>
    /// Reloading the scene rebuilds this component, so every tutorial flag and counter field here
    /// starts fresh.
    /// </summary>
    public void OnEndGroupHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Scenes.ReloadScene<GameScene>();
    }
    // 스크린샷 + GooglePlayStoreLink
    public void OnEndGroupShareBtnClick()
    {
        // The sharing flag is saved before the native share call.
        TechMgr.Datastore.GameDb.isWillingToShare = true;
        TechMgr.Datastore.SaveGameDbToDisk();
        TechMgr.NativeHelper.TakeScreenshotAndShare("Beat my high score!", OGKey.GooglePlayLinkForAndroidDevice);
    }

    /// <summary>
    /// Records one reason for a missed little-mission ball, in priority order: no swing, then wrong
    /// side, then too early, then too late, so only the first true flag is counted. It is called
    /// after Tutorial_RetryCount has been raised. A count of 1, 7 or 13 posts to the server, 4 or
    /// 10 saves to disk, and other counts do neither.
    /// </summary>
    public void Tutorial_SaveOrUploadData()
    {
        if (Tutorial_IsDidntSwing)
        {
            TechMgr.Datastore.GameDb.Tutorial_DidntSwingCount++;
        }
        else if (Tutorial_IsHitWrongSide)
        {
            TechMgr.Datastore.GameDb.Tutorial_WrongSideCount++;
        }
        else if (Tutorial_IsTooEarlyToHit)
        {
            TechMgr.Datastore.GameDb.Tutorial_TooFastCount++;
        }
        else if (Tutorial_IsTooLateToHit)
        {
            TechMgr.Datastore.GameDb.Tutorial_TooLateCount++;
        }

        if (TechMgr.Datastore.GameDb.Tutorial_RetryCount % 6 == 1)
        {
            TechMgr.AnalyticsServer.PostDataToServer();
        }
        else if (TechMgr.Datastore.GameDb.Tutorial_RetryCount % 6 == 4)
        {
            TechMgr.Datastore.SaveGameDbToDisk();
        }
    }
    #endregion
    #region Coroutine
    /// <summary>
    /// Eight frames of 0.4 s form a 3.2 s loop that shows the nothing and left-touch images twice,
    /// then nothing and right-touch twice, until stopped by name.
    /// </summary>
    public IEnumerator TutorialAnim() //첫 튜토리얼 화면
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            Tutorial_TouchNothingImage.enabled = true;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = false;
            Tutorial_TouchLeftImage.enabled = true;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = true;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = false;
            Tutorial_TouchLeftImage.enabled = true;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = true;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = false;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = true;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = true;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = false;
            yield return TutorialAnimFrameInterval;

            Tutorial_TouchNothingImage.enabled = false;
            Tutorial_TouchLeftImage.enabled = false;
            Tutorial_TouchRightImage.enabled = true;
            yield return TutorialAnimFrameInterval;
        }
    }

    /// <summary>
    /// Waits 15 × 0.4 = 6 s, then shows the finger and swaps between up and down sprites every 0.4
    /// s until HideFingerTouch stops it by name.
    /// </summary>
    public IEnumerator FingerTouchAnim()
    {
        
        //경기 로딩시간만큼 멈추기 
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;
        yield return FingerTouchAnimFrameInterval;

        FingerTouchImage.gameObject.SetActive(true);
        FingerTouchImage.sprite = FingerTouchUpSprite;
        while (true)
        {
            FingerTouchImage.sprite = FingerTouchUpSprite;
            yield return FingerTouchAnimFrameInterval;

            FingerTouchImage.sprite = FingerTouchDownSprite;
            yield return FingerTouchAnimFrameInterval;
        }
    }

    /// <summary>
    /// After 1.3 s it turns physics on and loops every frame until stopped by name. Below y -745
    /// the ball gets an upward velocity of 12 and gravity 2.2, so it rises slowly; once falling,
    /// gravity goes back to 3.3.
    /// </summary>
    public IEnumerator HomeBallAnimation() //홈 화면에서 공이 움직이는 장면
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1.3f);
        Home_BallRig2d.simulated = true;
        Home_BallRig2d.gravityScale = 3.3f;
        LeanTween.delayedCall(0.3f, () =>
        {
            Home_BallShadowImage.enabled = true;
        });
        while (true)
        {
            // The ball can stay below the line for several frames, so the velocity is set again
            // each of those frames while the sound guard keeps it to one play.
            if (Home_BallImage.transform.localPosition.y < -745)
            {

                Home_BallRig2d.velocity = new Vector2(0, 12);
                Home_BallRig2d.gravityScale = 2.2f;
                if (!isHomeBallBounceSfxPlayed)
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                    isHomeBallBounceSfxPlayed = true;
                    LeanTween.delayedCall(0.3f, () =>
                    {
                        isHomeBallBounceSfxPlayed = false;
                    });
                }

            }
            if (Home_BallRig2d.velocity.y < 0)
            {
                Home_BallRig2d.gravityScale = 3.3f;
            }

            // Shadow width follows vertical speed: t = |vy| / 18, clamped to 0–1 by Lerp. At apex
            // (vy 0) width is 19.52; just after a bounce (vy 12) t is 0.667, giving 19.52 + 0.667
            // × 30.88 ≈ 40.1; 18 or faster gives 50.4.
            Home_BallShadowImage.rectTransform.sizeDelta = Vector2.Lerp(new Vector2(19.52f, 16), new Vector2(50.4f, 16), Mathf.Abs(Home_BallImage.GetComponent<Rigidbody2D>().velocity.y) / 18);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each title grows to 1.3 over 0.5 s and settles back to 1 over 0.2 s, starting at 0, 0.2 and
    /// 0.4 s. The coroutine ends at once; the scheduled tweens keep running even if it is stopped.
    /// </summary>
    public IEnumerator HomeTitleShowAnim()
    {
        yield return new WaitForEndOfFrame();
        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one, 0.2f);
        });

        // Only activates the ball here; physics starts later in HomeBallAnimation.
        Home_BallImage.gameObject.SetActive(true);

        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector3.one, 0.2f);
            });
        });
        LeanTween.delayedCall(0.4f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector3.one, 0.2f);
            });
        });
        yield return null;
    }

    /// <summary>
    /// Each title pops to 1.45 over 0.2 s and then shrinks to zero over 0.5 s, starting at 0, 0.15
    /// and 0.3 s, so the last one is gone at 1.0 s.
    /// </summary>
    public IEnumerator HomeTitleHideAnim()
    {
        LeanTween.scale(Title1Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector2.zero, 0.5f);
        });
        LeanTween.delayedCall(0.15f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector2.zero, 0.5f);
            });
        });
        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector2.zero, 0.5f);
            });
        });
        yield return null;
    }
    /// <summary>
    /// Background fades in over 1 s; the three texts spring in at 3, 5 and 8 s; at 10 s the buttons
    /// fade in and touch is enabled.
    /// </summary>
    public IEnumerator EndAnimation()
    {
        LeanTween.alpha(End_BgImage.rectTransform, 1, 1);
        yield return new WaitForSeconds(3f);
        LeanTween.scale(End_Content1Text.gameObject, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(2f);
        LeanTween.scale(End_Content2Text.gameObject, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(3f);
        LeanTween.scale(End_Content3Text.gameObject, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(2f);
        LeanTween.alpha(End_HomeBtnImage.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(End_ShareBtnImage.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        EnableTouch();
    }

    /// <summary>
    /// Runs the whole first-run tutorial. ManB serves and the ball waits near ManA until a left
    /// tap, then comes to the right and waits for a right tap. ManB then misses and leaves, and the
    /// five-ball mission runs. After the mission passes, the tutorial is saved as passed, the scene
    /// is restored for normal play and m_GameScene.OnClick is called.
    /// </summary>
    public IEnumerator Tutorial_StartBall()//첫 튜토리얼 1, 만난 첫 1공
    {
        TechMgr.Datastore.GameDb.isTutorialStart = true;

        for (int cnt = 0; cnt < m_GameScene.StageStartManB.Length; cnt++)
        {
            m_GameScene.ManBImage.sprite = m_GameScene.StageStartManB[cnt];
            yield return new WaitForSeconds(0.06f);
        }
        m_GameScene.TurnOnTrailImage(m_GameScene.TossBallTrailImage);
        for (int cnt = 0;cnt < m_GameScene.Stage_StartBall.Length;cnt++)
        {
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_StartBall[cnt];
            yield return new WaitForSeconds(0.04f);
        }

        StartCoroutine("Tutorial_ManBSwingAnim");
        m_GameScene.TurnOnTrailImage(m_GameScene.FirstBallTrailImage);

        m_GameScene.FirstBallFrameIndex = 0;
        // Stops four frames before the end of ManBFastStartBall so the ball holds near ManA while
        // the first tap is awaited. The red bounce marker shows at frame 6, the trail switches at
        // frame 10, and FirstBallFrameIndex advances in step with each frame shown.
        for (int cnt = 0;cnt < m_GameScene.ManBFastStartBall.Length-4;cnt++)
        {
            m_GameScene.FirstBallFrameIndex++;
            if (cnt == 10)
            {
                m_GameScene.TurnOnTrailImage(m_GameScene.LeftManALoseImage);
            }
            m_GameScene.BallTrailImage.sprite = m_GameScene.ManBFastStartBall[cnt];
            if(cnt == 6)
            {
                Tutorial_HitOnTableRedNotificationImage.transform.localPosition = new Vector3(-103.5f, 67.5f,0);
                Tutorial_HitOnTableRedNotificationImage.enabled = true;
            }
            yield return TutorialBallTrailFrameInterval;
        }

        LeanTween.alpha(Tutorial_InstructionImage.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, 129.9f, 0.5f).setEase(LeanTweenType.easeOutElastic);
        // The start flag is set 0.3 s later, so a tap during the first part of the instruction's
        // slide-in cannot pass the step.
        LeanTween.delayedCall(0.3f,()=>{
            Tutorial_FirstTutorialStart = true;
        });
        // The finger hint appears only if no left tap has come within 3 s; OnLeftBtnClick stops it
        // by name.
        StartCoroutine("Tutorial_ShowTutorialFinger");
        // Polls once per frame with no timeout; only OnLeftBtnClick sets the pass flag.
        while (!Tutorial_FirstTutorialPass)
        {
            yield return TutorialWaitEndOfFrameDelay;
        }

        m_GameScene.TurnOnTrailImage(m_GameScene.LeftFastBallTrailImage);
        // Continues from frame 11, where the serve left off, and ManB's swing starts three frames
        // before the sequence ends.
        for (int cnt = 11; cnt < m_GameScene.Stage_FastBallL.Length; cnt++)
        {
            if(cnt == m_GameScene.Stage_FastBallL.Length - 3)
            {
                StartCoroutine("Tutorial_ManBSwingAnim");
            }
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallL[cnt];
            yield return TutorialBallTrailFrameInterval;
        }

        m_GameScene.TurnOnTrailImage(m_GameScene.RightFastBallTrailImage);
        // Shows only the first 9 frames of the right-side flight, with the red marker at frame 5,
        // so the ball holds near ManA until the right tap.
        for (int cnt = 0;cnt < 9;cnt ++)
        {
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallR[cnt];
            if (cnt == 5)
            {
                Tutorial_HitOnTableRedNotificationImage.transform.localPosition = new Vector3(101.7f, 67.5f, 0);
                Tutorial_HitOnTableRedNotificationImage.enabled = true;
            }
            yield return TutorialBallTrailFrameInterval;
        }

        // The sprite changes to the right-hand instruction, and tweens still running on the image,
        // such as the slide-out started by OnLeftBtnClick, are cancelled before it slides back in.
        Tutorial_InstructionImage.sprite = Tutorial_HitRightInstructionSprite;
        LeanTween.cancel(Tutorial_InstructionImage.gameObject);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, 129.9f, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.delayedCall(0.3f,()=>{
            Tutorial_SecondTutorialStart = true;
        });
        StartCoroutine("Tutorial_ShowTutorialFinger");
        while (!Tutorial_SecondTutorialPass)
        {
            yield return TutorialWaitEndOfFrameDelay;
        }

        m_GameScene.TurnOnTrailImage(m_GameScene.RightFastBallTrailImage);
        // Frames from 13 on show the ball going back from the right, with ManB's sound at frame
        // 14.
        for (int cnt = 13; cnt < m_GameScene.Stage_FastBallR.Length; cnt++)//from 13
        {
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallR[cnt];
            if (cnt == 14)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);

            }
            yield return TutorialBallTrailFrameInterval;
        }

        m_GameScene.TurnOnTrailImage(m_GameScene.ManBRightLoseImage);
        for (int cnt = 0; cnt < m_GameScene.Stage_ManBLoseR.Length; cnt++)
        {
            if (cnt == 3)
            {

                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
            }
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_ManBLoseR[cnt];
            yield return TutorialBallTrailFrameIntervalSlow;
        }

        LeanTween.alpha(m_GameScene.ManBImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(m_GameScene.ManBImage.gameObject, 1800, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            m_GameScene.TurnOnTrailImage(null);
        });
        // The first part is marked passed and posted before the little mission begins.
        TechMgr.Datastore.GameDb.Tutorial_IsFirstPartPass = true;
        TechMgr.AnalyticsServer.PostDataToServer();
        yield return new WaitForSeconds(0.8f);
        LeanTween.moveLocalX(Tutorial_LittleMissionText.gameObject, 146, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.textAlpha(Tutorial_LittleMissionText.rectTransform, 1, 0.1f);
        // Relative to this point, ManB returns at 2.8 s and Tutorial_LittleMission starts at 3.5
        // s, while the loop below runs on in parallel.
        LeanTween.delayedCall(2.8f, () =>
        {
            LeanTween.moveLocalX(m_GameScene.ManBImage.gameObject, 543.93f, 0.5f).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(m_GameScene.ManBImage.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        });
        LeanTween.delayedCall(3.5f, () =>
        {
            LeanTween.textAlpha(Tutorial_LittleMissionText.rectTransform, 0, 0.5f);
            StartCoroutine("Tutorial_LittleMission");
        });
        
        // The icons appear 1 s in, 0.1 s apart, so with five icons Tutorial_LittleMissionStart is
        // set about 1.5 s in, before the first mission ball at 3.5 s.
        yield return new WaitForSeconds(1f);
        for (int cnt = 0; cnt < Tutorial_RemainBallImage.Length; cnt++)
        {
            Tutorial_RemainBallImage[cnt].enabled = true;
            LeanTween.scale(Tutorial_RemainBallImage[cnt].gameObject,Vector3.one*1.5f,0.25f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.1f);
        }
        Tutorial_LittleMissionStart = true;
        while (!Tutorial_LittleMissionPass)
        {
            yield return TutorialWaitEndOfFrameDelay;
        }
        // When the mission passes, Tutorial_RemainGoal is 0, so all five cover images pulse.
        for (int cnt = 0; cnt < 5-Tutorial_RemainGoal; cnt++)
        {
            LeanTween.scale(Tutorial_RemainBallCoverImage[cnt].gameObject,Vector3.one*2,0.2f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.05f);
        }
        // When the fade ends, ManB is hidden, placed back at its start position and given full
        // alpha again at once, ready for gameplay.
        LeanTween.alpha(m_GameScene.ManBImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => 
        {
            m_GameScene.ManBImage.enabled = false;
            m_GameScene.ManBImage.gameObject.transform.localPosition = new Vector3(543.93f, 489.1f, 0);
            LeanTween.alpha(m_GameScene.ManBImage.rectTransform, 1, 0);
        });
        LeanTween.moveLocalX(m_GameScene.ManBImage.gameObject, 1800, 0.5f).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(1f);
        // Moving both images to sibling index 0 draws them behind their siblings; GameObject.Find
        // needs active objects with exactly these names.
        GameObject.Find("Main1 Image").transform.SetSiblingIndex(0);
        GameObject.Find("Main2 Image").transform.SetSiblingIndex(0);
        LeanTween.moveLocalX(Tutorial_GreatText.gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.textAlpha(Tutorial_GreatText.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.5f);
        // Saved to disk here, so a restart after this point no longer meets the tutorial condition
        // in GameStart.
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        TechMgr.Datastore.SaveGameDbToDisk();
        yield return new WaitForSeconds(1.3f);
        TechMgr.AnalyticsServer.PostDataToServer();
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocalY(Tutorial_RightBtnImage.gameObject, -2000, 0.7f);
        LeanTween.moveLocalY(Tutorial_LeftBtnImage.gameObject, -2000, 0.7f);
        LeanTween.moveLocalY(Tutorial_TopBarGroup, 2000, 0.5f);
        LeanTween.moveLocalY(Tutorial_BottomBarGroup, -2000, 0.5f);
        LeanTween.textAlpha(Tutorial_GreatText.rectTransform,0,0.5f);
        m_GameScene.BallTrailImage.sprite = m_GameScene.NothingSprite;

        // The reference is taken before ChangeMainImage, so the completion callback acts on the
        // image that slid out even though MainImageTmp is read again afterwards.
        GameObject oldMainImage = m_GameScene.MainImageTmp.gameObject;

        LeanTween.moveLocalX(oldMainImage, -2000, 0.7f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            m_GameScene.RemainBallImage.gameObject.SetActive(true);
            // The old image is parked off screen at x 2000 with its stage text enabled.
            oldMainImage.transform.localPosition = new Vector3(2000, 161, 0);
            oldMainImage.transform.Find("StageOrder Text").GetComponent<Text>().enabled = true;

        });
        m_GameScene.ChangeMainImage();

        // Touch stays blocked for the 0.5 s and 1.5 s waits while the scene is restored.
        BlockTouch();
        yield return new WaitForSeconds(0.5f);
        m_GameScene.ManAImage.enabled = true;
        m_GameScene.ManBImage.enabled = true;
        m_GameScene.ManAWinLoseImage.enabled = false;
        m_GameScene.ManBWinLoseImage.enabled = false;
        m_GameScene.ManAImage.sprite = m_GameScene.Stage_ManASwing[0];
        m_GameScene.ManBImage.sprite = m_GameScene.Stage_ManBSwing[0];
        m_GameScene.LevelText.enabled = true;
        m_GameScene.Reset();
        LeanTween.moveLocalX(m_GameScene.MainImageTmp.gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalX(m_GameScene.ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack);
        m_GameScene.NumOfRemainBallText.color = OGGameUtil.HexToColor("16161600");
        m_GameScene.RemainBallImage.color = OGGameUtil.HexToColor("16161600");

        m_GameScene.StageOrderText.text = Singleton<GameMgr>.Instance.CurStageOrder + string.Empty;
        m_GameScene.StageOrderText.enabled = true;
        // Forces a garbage collection during the transition, before gameplay input is enabled.
        System.GC.Collect();
        yield return new WaitForSeconds(1.5f);

        TutorialGroup.SetActive(false);

        EnableTouch();
        // Touch is enabled before control passes to the game scene, and the tutorial group is
        // already inactive.
        m_GameScene.OnClick();
    }

    /// <summary>
    /// Serves one mission ball: ManB's start frames, the toss, then ManB's swing, and hands the
    /// incoming flight to Tutorial_LittleMissionFromBall with the ball coming from the left. Every
    /// restart after a miss goes through here.
    /// </summary>
    public IEnumerator Tutorial_LittleMission()
    {
        for (int cnt = 0; cnt < m_GameScene.StageStartManB.Length; cnt++)
        {
            m_GameScene.ManBImage.sprite = m_GameScene.StageStartManB[cnt];
            yield return new WaitForSeconds(0.06f);
        }
        m_GameScene.TurnOnTrailImage(m_GameScene.TossBallTrailImage);
        for (int cnt = 0; cnt < m_GameScene.Stage_StartBall.Length; cnt++)
        {
            m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_StartBall[cnt];
            yield return new WaitForSeconds(0.04f);
        }
        StartCoroutine("Tutorial_ManBSwingAnim");
        m_GameScene.TurnOnTrailImage(m_GameScene.FirstBallTrailImage);
        m_GameScene.FirstBallFrameIndex = 0;
        Tutorial_IsBallFromLeft = true;
        StartCoroutine("Tutorial_LittleMissionFromBall");
    }

    /// <summary>
    /// Runs after a return; the handler has already lowered Tutorial_RemainGoal. Icons for returns
    /// made are whitened and the newest one pulses; with RemainGoal 3, icons 0 and 1 turn white and
    /// icon 1 pulses. The ball then flies back, and the next ball is served, unless the goal
    /// reached 0.
    /// </summary>
    private IEnumerator Tutorial_LittleMissionBackBall()
    {
        for(int cnt = 0;cnt< 5-Tutorial_RemainGoal;cnt++)
        {
            Tutorial_RemainBallImage[cnt].color = OGGameUtil.HexToColor("FFFFFFFF");
        }
        LeanTween.scale(Tutorial_RemainBallImage[4-Tutorial_RemainGoal].gameObject, Vector3.one*2, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);

        switch (Tutorial_RemainGoal)
        {
            // Case 4 resumes the left flight from frame 11; the other cases resume from frame 12.
            case 4:
                m_GameScene.TurnOnTrailImage(m_GameScene.LeftFastBallTrailImage);
                for (int cnt = 11; cnt < m_GameScene.Stage_FastBallL.Length; cnt++)
                {
                    if (cnt == m_GameScene.Stage_FastBallL.Length - 3)
                    {
                        StartCoroutine("Tutorial_ManBSwingAnim");
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallL[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                StartCoroutine("Tutorial_LittleMissionFromBall");
                break;
            case 3:
                m_GameScene.TurnOnTrailImage(m_GameScene.RightFastBallTrailImage);
                for (int cnt = 12; cnt < m_GameScene.Stage_FastBallR.Length; cnt++)
                {
                    if (cnt == m_GameScene.Stage_FastBallL.Length - 3)
                    {
                        StartCoroutine("Tutorial_ManBSwingAnim");
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallR[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                StartCoroutine("Tutorial_LittleMissionFromBall");
                break;
            case 2:
                m_GameScene.TurnOnTrailImage(m_GameScene.LeftFastBallTrailImage);
                for (int cnt = 12; cnt < m_GameScene.Stage_FastBallL.Length; cnt++)
                {
                    if (cnt == m_GameScene.Stage_FastBallL.Length - 3)
                    {
                        StartCoroutine("Tutorial_ManBSwingAnim");
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallL[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                StartCoroutine("Tutorial_LittleMissionFromBall");
                break;
            case 1:
                m_GameScene.TurnOnTrailImage(m_GameScene.RightFastBallTrailImage);
                for (int cnt = 12; cnt < m_GameScene.Stage_FastBallR.Length; cnt++)
                {
                    if (cnt == m_GameScene.Stage_FastBallL.Length - 3)
                    {
                        StartCoroutine("Tutorial_ManBSwingAnim");
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallR[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                StartCoroutine("Tutorial_LittleMissionFromBall");
                break;
            // At 0 no new ball is served: ManB's lose animation plays and the pass flag releases
            // the wait in Tutorial_StartBall.
            case 0:
                m_GameScene.TurnOnTrailImage(m_GameScene.LeftFastBallTrailImage);
                for (int cnt = 12; cnt < m_GameScene.Stage_FastBallL.Length; cnt++)
                {
                    if (cnt == m_GameScene.Stage_FastBallL.Length - 3)
                    {
                        StartCoroutine("Tutorial_ManBSwingAnim");
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallL[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                m_GameScene.TurnOnTrailImage(m_GameScene.ManBLeftLoseImage);
                for (int cnt = 0;cnt < m_GameScene.Stage_ManBLoseL.Length;cnt++)
                {
                    if (cnt == 3)
                    {
                        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_ManBLoseL[cnt];
                    yield return TutorialBallTrailFrameIntervalSlow;
                }
                Tutorial_LittleMissionPass = true;
                break;
        }
    }

    /// <summary>
    /// Plays one incoming ball and opens its hit window. Per-ball flags start as no swing and too
    /// early. A successful tap stops this coroutine by name, so the code after the switch runs only
    /// on a miss: it shows Try Again, resets the icons and goal, and serves again from the start.
    /// </summary>
    private IEnumerator Tutorial_LittleMissionFromBall()
    {

        Tutorial_IsTooLateToHitRange = false;
        Tutorial_IsHitWrongSide = false;
        Tutorial_IsDidntSwing = true;
        Tutorial_IsTooEarlyToHitRange = true;
        Tutorial_IsTooEarlyToHit = false;
        Tutorial_IsTooLateToHit = false;

        switch (Tutorial_RemainGoal)
        {
            // First ball from the left: the window opens at frame 6 and closes at frame 10, which
            // is 4 frames of 0.06 s, about 0.24 s.
            case 5:
                Tutorial_IsHitBack = false;
                for (int cnt = 0; cnt < m_GameScene.ManBFastStartBall.Length; cnt++)
                {
                    if (cnt == 6)
                    {
                        Tutorial_IsTooEarlyToHitRange = false;
                        Tutorial_IsEnableHit = true;
                        Tutorial_HitOnTableRedNotificationImage.transform.localPosition = new Vector3(-103.5f, 67.5f, 0);
                        Tutorial_HitOnTableRedNotificationImage.enabled = true;

                    }

                    if (cnt == 10)
                    {
                        Tutorial_IsTooLateToHitRange = true;
                        Tutorial_IsEnableHit = false;
                        m_GameScene.TurnOnTrailImage(m_GameScene.LeftManALoseImage);
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.ManBFastStartBall[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                if (!Tutorial_IsHitBack)
                {
                    TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
                    m_GameScene.TurnOnTrailImage(m_GameScene.LeftManALoseImage);

                    for (int cnt = 0; cnt < m_GameScene.Stage_ManALoseL.Length; cnt++)
                    {
                        m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_ManALoseL[cnt];
                        yield return TutorialBallTrailFrameInterval;
                    }
                    Tutorial_SaveOrUploadData();
                    yield return new WaitForSeconds(0.5f);
                    
                }
                break;
            // With 4 or 2 returns left the ball comes from the right; the window spans frames 5 to
            // 11, 6 frames, about 0.36 s.
            case 4:
            case 2:
                Tutorial_IsBallFromLeft = false;
                Tutorial_IsHitBack = false;
                m_GameScene.TurnOnTrailImage(m_GameScene.RightFastBallTrailImage);
                for (int cnt = 0; cnt < 12; cnt++)
                {
                    if (cnt == 5)
                    {
                        Tutorial_IsTooEarlyToHitRange = false;
                        Tutorial_IsEnableHit = true;
                        Tutorial_HitOnTableRedNotificationImage.transform.localPosition = new Vector3(101.7f, 67.5f, 0);
                        Tutorial_HitOnTableRedNotificationImage.enabled = true;

                    }
                    if (cnt == 11)
                    {
                        Tutorial_IsTooLateToHitRange = true;
                        Tutorial_IsEnableHit = false;

                    }
                    if (cnt == 10)
                    {
                        m_GameScene.TurnOnTrailImage(m_GameScene.RightManALoseImage);
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallR[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                if (!Tutorial_IsHitBack)
                {
                    TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
                    m_GameScene.TurnOnTrailImage(m_GameScene.RightManALoseImage);
                    for (int cnt = 0; cnt < m_GameScene.Stage_ManALoseR.Length; cnt++)
                    {
                        m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_ManALoseR[cnt];
                        yield return TutorialBallTrailFrameInterval;
                    }
                    Tutorial_SaveOrUploadData();
                    yield return new WaitForSeconds(0.5f);
                    
                }
                break;
            // With 3 or 1 left the ball comes from the left; the window spans frames 5 to 10, 5
            // frames, about 0.30 s.
            case 3:
            case 1:
                Tutorial_IsBallFromLeft = true;
                Tutorial_IsHitBack = false;
                m_GameScene.TurnOnTrailImage(m_GameScene.LeftFastBallTrailImage);
                for (int cnt = 0; cnt < 11; cnt++)
                {
                    if (cnt == 5)
                    {
                        Tutorial_IsTooEarlyToHitRange = false;
                        Tutorial_IsEnableHit = true;
                        Tutorial_HitOnTableRedNotificationImage.transform.localPosition = new Vector3(-103.5f, 67.5f, 0);
                        Tutorial_HitOnTableRedNotificationImage.enabled = true;

                    }
                    if (cnt == 10)
                    {
                        Tutorial_IsEnableHit = false;
                        Tutorial_IsTooLateToHitRange = true;
                    }
                    if (cnt == 9)
                    {
                        m_GameScene.TurnOnTrailImage(m_GameScene.LeftManALoseImage);
                    }
                    m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_FastBallL[cnt];
                    yield return TutorialBallTrailFrameInterval;
                }
                if (!Tutorial_IsHitBack)
                {
                    TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
                    m_GameScene.TurnOnTrailImage(m_GameScene.LeftManALoseImage);
                    for (int cnt = 0; cnt < m_GameScene.Stage_ManALoseL.Length; cnt++)
                    {
                        m_GameScene.BallTrailImage.sprite = m_GameScene.Stage_ManALoseL[cnt];
                        yield return TutorialBallTrailFrameInterval;
                    }
                    Tutorial_SaveOrUploadData();
                    yield return new WaitForSeconds(0.5f);
                    
                }
                break;
        }

        LeanTween.moveLocalY(Tutorial_TryAgainText.gameObject, 647, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(Tutorial_TryAgainText.rectTransform, 1, 0.3f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.7f);
        // Icons go back from index 4 down to 0, each taking a new color and dipping 30 units and
        // back, 0.05 s apart.
        for (int cnt = 4; cnt >= 0; cnt--)
        {
            Tutorial_RemainBallImage[cnt].color = OGGameUtil.HexToColor("000000FF");
            LeanTween.moveLocalY(Tutorial_RemainBallImage[cnt].gameObject, Tutorial_RemainBallImage[cnt].rectTransform.localPosition.y - 30, 0.075f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(0.05f);
        }
        Tutorial_HitOnTableRedNotificationImage.enabled = false;
        // Try Again fades out, then is moved back up to y 808 with alpha 0 so it can slide in
        // again on the next miss.
        LeanTween.textAlpha(Tutorial_TryAgainText.rectTransform, 0, 0.5f).setOnComplete(() => 
        {
            Tutorial_TryAgainText.rectTransform.localPosition = new Vector3(0, 808, 0);
            LeanTween.textAlpha(Tutorial_TryAgainText.rectTransform, 0, 0);
        });

        // Any miss loses all progress: the goal returns to 5 and the mission restarts from the
        // serve.
        Tutorial_RemainGoal = 5;
        StartCoroutine("Tutorial_LittleMission");
    }

    /// <summary>
    /// Plays ManB's swing with its sound at 0.06 s per frame and leaves ManB on frame 0.
    /// </summary>
    private IEnumerator Tutorial_ManBSwingAnim()
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
        for (int cnt = 0; cnt < m_GameScene.Stage_ManBSwing.Length; cnt++)
        {
            m_GameScene.ManBImage.sprite = m_GameScene.Stage_ManBSwing[cnt];
            yield return ManBSwingAnimDelay;
        }
        m_GameScene.ManBImage.sprite = m_GameScene.Stage_ManBSwing[0];
    }

    /// <summary>
    /// Plays ManA's swing at 0.033 s per frame and then clears Tutorial_IsManASwing, which lets the
    /// next tap through the button handlers.
    /// </summary>
    private IEnumerator Tutorial_ManASwingAnim()
    {
        m_GameScene.ManAImage.sprite = m_GameScene.Stage_ManASwing[0];
        for (int cnt = 0; cnt < m_GameScene.Stage_ManASwing.Length; cnt++)
        {
            m_GameScene.ManAImage.sprite = m_GameScene.Stage_ManASwing[cnt];
            yield return new WaitForSeconds(0.033f);
        }
        m_GameScene.ManAImage.sprite = m_GameScene.Stage_ManASwing[0];
        Tutorial_IsManASwing = false;
    }

    /// <summary>
    /// After 3 s, shows the left finger looping for as long as the coroutine runs if the first step
    /// is still waiting; otherwise shows the right finger while the second step is waiting. The
    /// button handlers stop it by name.
    /// </summary>
    private IEnumerator Tutorial_ShowTutorialFinger()
    {
        yield return new WaitForSeconds(3f);
        if (Tutorial_FirstTutorialStart)
        {
            Tutorial_LeftFingerImage.enabled = true;
            while (true)
            {
                Tutorial_LeftFingerImage.sprite = FingerUpSprite;
                yield return FingerTouchAnimFrameInterval;

                Tutorial_LeftFingerImage.sprite = FingerDownSprite;
                yield return FingerTouchAnimFrameInterval;
            }
        }
        else
        {
            Tutorial_RightFingerImage.enabled = true;
            while (Tutorial_SecondTutorialStart)
            {
                Tutorial_RightFingerImage.sprite = FingerUpSprite;
                yield return FingerTouchAnimFrameInterval;

                Tutorial_RightFingerImage.sprite = FingerDownSprite;
                yield return FingerTouchAnimFrameInterval;

            }
        }
    }
    #endregion

    #region FingerTouch
    /// <summary>
    /// Show and Hide must stay paired by name: Hide stops the coroutine by the same string and
    /// deactivates the finger object.
    /// </summary>
    public void ShowFingerTouch()
    {
        StartCoroutine("FingerTouchAnim");
    }

    public void HideFingerTouch()
    {
        StopCoroutine("FingerTouchAnim");
        FingerTouchImage.gameObject.SetActive(false);
    }

    #endregion

    #region Touch_Block

    public void BlockTouch()
    {
        TouchBlock.gameObject.SetActive(true);
    }
    public void EnableTouch()
    {
        TouchBlock.gameObject.SetActive(false);
    }

    #endregion
    #region OnClickBtn
    /// <summary>
    /// Left tutorial tap. While ManA is mid-swing only the press animation runs. Otherwise ManA
    /// moves left if needed and swings; the tap passes the first step if that step is waiting, or
    /// returns a mission ball when the window is open and the ball is from the left. Any other tap
    /// only records wrong side, too early or too late for a later miss.
    /// </summary>
    public void OnLeftBtnClick()
    {
        if (Tutorial_IsManASwing == false)
        {
            Tutorial_IsDidntSwing = false;
            Tutorial_IsManASwing = true;
            if (Tutorial_IsPlayerAtLeft == false)
            {
                LeanTween.moveLocalX(m_GameScene.ManAImage.gameObject, -387.6f, 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => 
                {
                    StartCoroutine("Tutorial_ManASwingAnim");
                });

                Tutorial_IsPlayerAtLeft = true;
            }
            else
            {
                StartCoroutine("Tutorial_ManASwingAnim");
            }


            if (Tutorial_FirstTutorialStart)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                Tutorial_FirstTutorialPass = true;
                Tutorial_FirstTutorialStart = false;
                LeanTween.cancel(Tutorial_InstructionImage.gameObject);
                LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, -1122.1f, 0.5f).setEase(LeanTweenType.easeInBack);
                StopCoroutine("Tutorial_ShowTutorialFinger");
                Tutorial_LeftFingerImage.enabled = false;
                Tutorial_HitOnTableRedNotificationImage.enabled = false;
            }

            // A return needs the mission to be running, the window open and the ball coming from
            // this side; the handler then swaps the incoming-ball coroutine for the return flight.
            if (Tutorial_LittleMissionStart == true && Tutorial_IsEnableHit == true && Tutorial_IsBallFromLeft == true)
            {
                Tutorial_IsTooLateToHitRange = false;
                Tutorial_IsHitWrongSide = false;
                Tutorial_IsTooEarlyToHitRange = true;

                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                Tutorial_IsHitBack = true;
                Tutorial_IsEnableHit = false;
                Tutorial_RemainGoal -= 1;
                StopCoroutine("Tutorial_LittleMissionFromBall");
                StartCoroutine("Tutorial_LittleMissionBackBall");
                Tutorial_HitOnTableRedNotificationImage.enabled = false;
            }
            if (Tutorial_IsBallFromLeft == false)
            {
                Tutorial_IsHitWrongSide = true;
            }

            // The tap's timing is copied from the Range flags, so a later tap overwrites it and
            // the last accepted tap before a miss is the one recorded.
            if (Tutorial_IsTooEarlyToHitRange == true)
            {
                Tutorial_IsTooEarlyToHit = true;
            }
            else
            {
                Tutorial_IsTooEarlyToHit = false;
            }

            if (Tutorial_IsTooLateToHitRange == true)
            {
                Tutorial_IsTooLateToHit = true;
            }
            else
            {
                Tutorial_IsTooLateToHit = false;
            }
        }

        // Runs for every press, even one ignored during a swing: the button drops 30 units over
        // 0.05 s and the tween id is kept so the release can cancel it.
        leantweenLeftBtnClickID = LeanTween.moveLocalY(Tutorial_LeftBtnImage.gameObject, Tutorial_LeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
        Tutorial_LeftBtnShadow.enabled = false;
    }

    public void OnLeftBtnClickUp()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        Tutorial_LeftBtnShadow.enabled = true;
        // The release puts the button back at its slid-in position instead of reversing the tween.
        Tutorial_LeftBtnImage.rectTransform.localPosition = new Vector3(-78.2f, -732, 0);
    }

    /// <summary>
    /// Mirror of OnLeftBtnClick for the right side; ManA moves to x 0, and a return here does not
    /// reset the Range flags.
    /// </summary>
    public void OnRightBtnClick()
    {
        if (Tutorial_IsManASwing == false)
        {
            Tutorial_IsDidntSwing = false;
            Tutorial_IsManASwing = true;
            if (Tutorial_IsPlayerAtLeft == true)
            {
                LeanTween.moveLocalX(m_GameScene.ManAImage.gameObject, 0, 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => 
                {
                    StartCoroutine("Tutorial_ManASwingAnim");
                });

                Tutorial_IsPlayerAtLeft = false;
            }
            else
            {
                StartCoroutine("Tutorial_ManASwingAnim");
            }

            if (Tutorial_SecondTutorialStart)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                Tutorial_SecondTutorialStart = false;
                Tutorial_SecondTutorialPass = true;
                LeanTween.cancel(Tutorial_InstructionImage.gameObject);
                LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, -1122.1f, 0.5f).setEase(LeanTweenType.easeInBack);
                Tutorial_HitOnTableRedNotificationImage.enabled = false;
                StopCoroutine("Tutorial_ShowTutorialFinger");
                Tutorial_RightFingerImage.enabled = false;
                Tutorial_HitOnTableRedNotificationImage.enabled = false;
            }

            if (Tutorial_LittleMissionStart == true && Tutorial_IsEnableHit == true && Tutorial_IsBallFromLeft == false)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                Tutorial_IsHitBack = true;
                Tutorial_IsEnableHit = false;
                Tutorial_RemainGoal -= 1;
                StopCoroutine("Tutorial_LittleMissionFromBall");
                StartCoroutine("Tutorial_LittleMissionBackBall");
                Tutorial_HitOnTableRedNotificationImage.enabled = false;
            }

            if (Tutorial_IsBallFromLeft == true)
            {
                Tutorial_IsHitWrongSide = true;
            }

            if (Tutorial_IsTooEarlyToHitRange == true)
            {
                Tutorial_IsTooEarlyToHit = true;
            }
            else
            {
                Tutorial_IsTooEarlyToHit = false;
            }

            if (Tutorial_IsTooLateToHitRange == true)
            {
                Tutorial_IsTooLateToHit = true;
            }
            else
            {
                Tutorial_IsTooLateToHit = false;
            }
        }
        leantweenRightBtnClickID = LeanTween.moveLocalY(Tutorial_RightBtnImage.gameObject, Tutorial_RightBtnImage.transform.localPosition.y - 30, 0.05f).id;
        Tutorial_RightBtnShadow.enabled = false;
    }

    public void OnRightBtnClickUp()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        Tutorial_RightBtnShadow.enabled = true;
        Tutorial_RightBtnImage.rectTransform.localPosition = new Vector3(78.2f, -732, 0);
    }

    #endregion
    #region GameScene_HitBtn

    /// <summary>
    /// Stages 5 to 9 use the blue sprite and stage 10 the red one; other stages keep the current
    /// sprite. Shadows fade to a fifth of the given alpha, so alpha 1 gives 0.2.
    /// </summary>
    public void GameScene_ShowRightLeftBtn(float alpha)
    {
        if(Singleton<GameMgr>.Instance.CurStageOrder<10 && Singleton<GameMgr>.Instance.CurStageOrder >= 5)
        {
            HitRightBtnImage.sprite = TutorialBtnSpriteBlue;
            HitLeftBtnImage.sprite = TutorialBtnSpriteBlue;
        }
        else if (Singleton<GameMgr>.Instance.CurStageOrder == 10)
        {
            HitRightBtnImage.sprite = TutorialBtnSpriteRed;
            HitLeftBtnImage.sprite = TutorialBtnSpriteRed;
        }
        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;

        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnShadow.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadow.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);

        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }
    /// <summary>
    /// Fades everything to 0 over 0.5 s but leaves the components enabled.
    /// </summary>
    public void GameScene_HideRightLeftBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadow.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadow.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);

        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the components and sets alpha to 0 at once with zero-length tweens, so the next
    /// GameScene_ShowRightLeftBtn fades in from 0.
    /// </summary>
    public void GameScene_HideRightLeftBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;

        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadow.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadow.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);

        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Press feedback runs only up to stage 10; at later stages the hit buttons do not move.
    /// </summary>
    public void GameScene_OnHitRightBtnClick()
    {
        if (Singleton<GameMgr>.Instance.CurStageOrder <= 10)
        {
            leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30, 0.05f).id;
            HitRightBtnShadow.enabled = false;
        }
    }
    public void GameScene_OnHitRightBtnUp()
    {
        if (Singleton<GameMgr>.Instance.CurStageOrder <= 10)
        {
            LeanTween.cancel(leantweenRightBtnClickID);
            HitRightBtnShadow.enabled = true;
            // The release puts the button back at a fixed position, which must match its layout
            // position.
            HitRightBtnImage.rectTransform.localPosition = new Vector3(75.2f, -787, 0);
        }
    }

    public void GameScene_OnHitLeftBtnClick()
    {
        if (Singleton<GameMgr>.Instance.CurStageOrder <= 10)
        {
            leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
            HitLeftBtnShadow.enabled = false;
        }
    }

    public void GameScene_OnHitLeftBtnUp()
    {
        if (Singleton<GameMgr>.Instance.CurStageOrder <= 10)
        {
            LeanTween.cancel(leantweenLeftBtnClickID);
            HitLeftBtnShadow.enabled = true;
            HitLeftBtnImage.rectTransform.localPosition = new Vector3(-75.2f, -787, 0);
        }
    }
    #endregion
}
