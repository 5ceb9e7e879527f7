/*
 * Drives the UI of an endless game scene with LeanTween tweens and coroutines: a home screen with
 * an animated title and a bouncing ball, a one-time rules survey, a tutorial for early stages, a
 * Ready/Fight intro that starts play, and a result panel with a score count-up and a best-score
 * crown. Control runs from the fight button through OnLetsFightBtnClick to GameStart, then
 * ReadyFightAnim, which calls m_GameScene.StartGame and hides TouchBlock again. Retry slides the
 * result panel away and loops back into ReadyFightAnim. Coroutines are started and stopped by
 * string name, so renaming a coroutine method breaks those calls. LeanTween.cancelAll is used in
 * two places and stops every running tween, not only this class's.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;



public class GameSceneEndlessUI : MonoBehaviour
{
    /// <summary>
    /// Scene object whose table image, score texts, StartGame and MovePlayerBack this class drives;
    /// it is used without null checks, so it must be assigned.
    /// </summary>
    public GameSceneEndless m_GameScene;
    public Image TouchBlock;
    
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
    /// Set when the bounce sound plays and cleared 0.3 s later, so a ball that stays below the
    /// floor line for several frames plays at most one sound per 0.3 s.
    /// </summary>
    private bool isHomeBallBounceSfxPlayed = false;

    [Header("TutorialGroup")]
    public GameObject TutorialGroup;
    public GameObject TutorialPhoneGroup;
    public Image Tutorial_TouchLeftImage;
    public Image Tutorial_TouchRightImage;
    public Image Tutorial_TouchNothingImage;
    public Image Tutorial_BgImage;
    
    [Header("StageUIGroup")]
    public Image ReadyImage;
    public Image FightImage;
    public Text ReadyText;
    public Text FightText;
    /// <summary>
    /// These yield instructions are built once and reused on every yield, which works because each
    /// holds only its duration.
    /// </summary>
    WaitForSeconds TutorialAnimFrameInterval = new WaitForSeconds(0.4f);
    WaitForSeconds FingerTouchAnimFrameInterval = new WaitForSeconds(0.4f);
    WaitForSeconds ResultScoreCountUpDelay = new WaitForSeconds(0.05f);
    /// <summary>
    /// Captured in Start from ReadyImage; both the Ready and Fight images are put back here after
    /// each intro, so later runs begin from this point.
    /// </summary>
    public Vector3 ReadyFightStartPos;

    [Header("ResultGroup")]
    public GameObject ResultGroup;
	public Image Result_RestartBtnImage;
	public Image Result_RateUsBtnImage;
    public Image Result_HomeBtnImage;
    public Image Result_CrownImage;
    public Image Result_BestScoreEffect;
	public Text Result_ScoreText;
	public Text Result_BestScoreText;
    public TouchTableNotification[] FireworkEffect;
    /// <summary>
    /// uniqueId of the delayed best-score reveal, so Retry can cancel it. It is only set when a new
    /// best occurs; otherwise it keeps its previous value (0 at first), and Retry cancels whatever
    /// id it holds.
    /// </summary>
    public int ShowResultGroupLeantweenID;

    public Image FingerTouchImage;
    public Sprite FingerTouchDownSprite;
    public Sprite FingerTouchUpSprite;

    // Use this for initialization
    void Start()
    {
        // Start runs before any tween moves ReadyImage, so this is its untouched position.
        ReadyFightStartPos = ReadyImage.transform.localPosition;
    }
    #region ButtonClick
    public void OnShareBtnClick()
	{
		// The share flag is saved to disk before the native share is started.
		TechMgr.Datastore.GameDb.isWillingToShare = true;
		TechMgr.Datastore.SaveGameDbToDisk();
        TechMgr.NativeHelper.TakeScreenshotAndShare("Beat my high score!", OGKey.GooglePlayLinkForAndroidDevice);
    }
    public void OnHomeBtnClick()
    {
        // Stops every pending tween and delayed call before the reload, so none of the callbacks
        // queued by this class fire afterwards.
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Scenes.ReloadScene<GameSceneEndless>();
    }
    public void OnLetsFightBtnClick_CheckSurvey()
    {
        // Touch stays blocked across both alerts and the whole intro, until ReadyFightAnim calls
        // EnableTouch.
        BlockTouch();
        // The survey is shown only while this flag is false; both answer paths set it to true and
        // save it, then continue to OnLetsFightBtnClick, so later clicks go straight to the else
        // branch.
        if (!TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow)
        {
            TechMgr.NativeHelper.ShowAlert(string.Empty, "Do you know the rules of table tennis?", "No", "Yes", new OnAlertDismissedDelegate((buttonIndex_Q1) =>
            {
                // Index 0 is taken as the "No" answer, and any other index as "Yes"; only
                // isPlayerKnowTheRule differs between the two paths.
                if (buttonIndex_Q1 == 0)
                {
                    TechMgr.NativeHelper.ShowAlert(string.Empty, "Don't worry! \nThis is a minimalist table tennis game. Just tap left or right of screen to play.", "OK", new OnAlertDismissedDelegate((buttonIndex_Q2) =>
                    {
                        TechMgr.Datastore.GameDb.isPlayerKnowTheRule = false;
                        TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow = true;
                        TechMgr.Datastore.SaveGameDbToDisk();
                        OnLetsFightBtnClick();
                    }));
                }
                else
                {
                    TechMgr.NativeHelper.ShowAlert(string.Empty, "Great for you! \nThis is a minimalist table tennis game. Just tap left or right of screen to play.", "OK", new OnAlertDismissedDelegate((buttonIndex_Q2) =>
                    {
                        TechMgr.Datastore.GameDb.isPlayerKnowTheRule = true;
                        TechMgr.Datastore.GameDb.isPlayTableTennisSurveyShow = true;
                        TechMgr.Datastore.SaveGameDbToDisk();
                        OnLetsFightBtnClick();
                    }));
                }
                // This runs when the first alert is dismissed, before the second alert's callback
                // sets the flags; that callback saves them again.
                TechMgr.Datastore.SaveGameDbToDisk();
            }));
        }
        else
        {
            OnLetsFightBtnClick();
        }
    }
    public void OnLetsFightBtnClick()
    {
        // The home coroutines are stopped first; otherwise the ball loop would keep resetting the
        // ball's velocity and gravity while the ball is being kicked away.
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");
        // If Play is pressed before HomeBallAnimation's 1.3 s wait ends, physics is still off;
        // this enables it with the same gravity so the force below still moves the ball.
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }
        Home_BallRig2d.velocity = new Vector2(0, 0);
        // Reparenting the ball under HomeGroup means it is hidden together with HomeGroup when the
        // transition ends.
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(5000, 5000));
        

        StartCoroutine("HomeTitleHideAnim");

        LeanTween.value(Home_BallShadowImage.gameObject, (obj) => { 
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        // The table change waits 1 s after the kick, while the ball flies off and the titles
        // shrink away.
        LeanTween.delayedCall(1f, () =>
        {
            

            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0f, 0.3f);
            Home_PlayBtnImage.raycastTarget = false;
            LeanTween.moveLocalY(TableImage.gameObject, -58f, 0.7f);
            // Moving the table and resizing it both take 0.7 s. When the resize completes, the
            // background fades for 0.5 s, and only then is the home table swapped for the scene's
            // table and HomeGroup hidden.
            LeanTween.value(TableImage.gameObject, (obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483,554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0f, 0.5f).setOnComplete(()=>
                {
                    TableImage.enabled = false;
                    m_GameScene.TableImage.enabled = true;
                    HomeGroup.SetActive(false);
                });
            });
            // Stage order 3 or more skips the tutorial; GameStart uses the same threshold to
            // decide whether to show it.
            if (Singleton<GameMgr>.Instance.CurStageOrder >= 3)
            {
                TutorialGroup.SetActive(false);
            }
            m_GameScene.ScoreText.text = "0";
            m_GameScene.BestScoreText.text = "BEST: " + TechMgr.Datastore.GameDb.BestScore;

            LeanTween.textAlpha(m_GameScene.ScoreText.rectTransform, 1f, 1f);
            // GameStart runs 1.65 s after the click, shortly before the 0.7 s table tween ends at
            // 1.7 s and well before the background fade ends at 2.2 s.
            LeanTween.delayedCall(0.65f, () =>
            {
                GameStart();
            });
        });
    }
    #endregion

    #region GameFlow
    public void GameStart()
	{
        // Early stages play the tutorial, measured from the moment the 0.5 s phone slide-in
        // completes. The tutorial frames run for 4 s, then the phone slides out in 0.4 s. The
        // best-score text returns at 4.3 s, and Ready/Fight starts at 5.5 s.
        if (Singleton<GameMgr>.Instance.CurStageOrder < 3)
        {
            m_GameScene.BestScoreText.enabled = false;
            TutorialGroup.SetActive(true);
            LeanTween.moveLocalY(TutorialPhoneGroup, -845, 0.5f).setEase(LeanTweenType.easeOutQuint).setOnComplete(()=>
            {
                StartCoroutine("TutorialAnim");
                LeanTween.delayedCall(4.0f, () =>
                { 
                    StopCoroutine("TutorialAnim");
                    LeanTween.moveLocalY(TutorialPhoneGroup, -1800, 0.4f).setOnComplete(() =>
                    {
                        TutorialGroup.SetActive(false);

                    });
                    LeanTween.delayedCall(0.3f, () =>
                    {
                        m_GameScene.BestScoreText.enabled = true;
                    });
                });

                LeanTween.delayedCall(5.5f, () =>
                {
                    ReadyFightAnim();
                });
            });
        }
        else
        {
            // StopCoroutine by name does nothing when the coroutine isn't running, so this is
            // harmless on the skip path.
            StopCoroutine("TutorialAnim");
            ReadyFightAnim();
        }
        
    }
    /// <summary>
    /// Retry timeline: the three buttons pop and shrink to zero, starting at 0, 0.04 and 0.08 s. At
    /// 0.2 s the panel slides left for 0.7 s. At 0.8 s the player is moved back, and at 1.45 s the
    /// intro restarts and the panel is deactivated.
    /// </summary>
    public void Retry()
    {
        StopCoroutine("CrownRotateAnim");
        LeanTween.cancel(ShowResultGroupLeantweenID);
        BlockTouch();
        // The restart button's scale from before the pop is the single value used to restore all
        // five result elements, whatever scale each had before.
        Vector3 originScale = Result_RestartBtnImage.gameObject.transform.localScale;
        LeanTween.scale(Result_RestartBtnImage.gameObject, Result_RestartBtnImage.gameObject.transform.localScale * 1.4f, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Result_RestartBtnImage.gameObject, Vector2.zero, 0.3f);
        });
        LeanTween.delayedCall(0.04f, () =>
        {
            LeanTween.scale(Result_RateUsBtnImage.gameObject, Result_RateUsBtnImage.gameObject.transform.localScale * 1.1f, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Result_RateUsBtnImage.gameObject, Vector2.zero, 0.3f);
            });
        });
        LeanTween.delayedCall(0.08f, () =>
        {
            LeanTween.scale(Result_HomeBtnImage.gameObject, Result_HomeBtnImage.gameObject.transform.localScale * 1.1f, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Result_HomeBtnImage.gameObject, Vector2.zero, 0.3f);
            });
        });
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.moveLocalX(ResultGroup, -2000, 0.7f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                // The panel is parked at x 2000 so the next ShowResultGroup slides it in from the
                // right to 0.
                ResultGroup.transform.localPosition = new Vector3(2000, 0, 0);
                Result_CrownImage.transform.localScale = originScale;
                Result_BestScoreText.transform.localScale = originScale;
                Result_HomeBtnImage.transform.localScale = originScale;
                Result_RateUsBtnImage.transform.localScale = originScale;
                Result_RestartBtnImage.transform.localScale = originScale;
                Result_BestScoreEffect.gameObject.SetActive(false);
            });
            LeanTween.delayedCall(0.6f, () =>
            {
                m_GameScene.MovePlayerBack();
                LeanTween.delayedCall(0.65f, () =>
                {
                    ReadyFightAnim();
                    ResultGroup.SetActive(false);
                });
            });
        });
    }

    /// <summary>
    /// Intro timeline: Ready fades in from 0.1 s and reaches the centre at 0.4 s, drifts to -100
    /// until 0.8 s, then flies off to -2000 while fading out in 0.1 s. Fight fades and slides in
    /// from 0.8 s, reaches the centre at 1.1 s, and at 1.4 s is hidden and play starts.
    /// </summary>
    public void ReadyFightAnim()
    {
        // On later runs, the zero-length alpha tweens at the end of the previous run leave Fight
        // transparent, so enabling it here shows nothing until its fade at 0.8 s.
        FightImage.enabled = true;
        FightText.enabled = true;
        LeanTween.delayedCall(0.1f, () =>
        {
            LeanTween.alpha(ReadyImage.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);
            LeanTween.textAlpha(ReadyText.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);
        });
        LeanTween.moveLocalX(ReadyImage.gameObject, 0, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.moveLocalX(ReadyImage.gameObject, -100, 0.4f).setOnComplete(() =>
            {
                LeanTween.moveLocalX(ReadyImage.gameObject, -2000f, 0.8f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    ReadyImage.transform.localPosition = ReadyFightStartPos;
                });
                LeanTween.alpha(ReadyImage.rectTransform, 0f, 0.1f);
                LeanTween.textAlpha(ReadyText.rectTransform, 0f, 0.1f);
            });
            LeanTween.delayedCall(0.4f, () =>
            {
                LeanTween.alpha(FightImage.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                LeanTween.textAlpha(FightText.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                LeanTween.moveLocalX(FightImage.gameObject, 0, 0.3f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
                {
                    LeanTween.delayedCall(0.3f, () =>
                    {
                        FightImage.enabled = false;
                        FightText.enabled = false;
                        // Zero-duration tweens reset both alphas to 0, ready for the next run's
                        // fade-in.
                        LeanTween.alpha(FightImage.rectTransform, 0f, 0f);
                        LeanTween.textAlpha(FightText.rectTransform, 0f, 0f);
                        FightImage.transform.localPosition = ReadyFightStartPos;

                        // Play starts before the finger hint is hidden and before touch is
                        // unblocked.
                        m_GameScene.StartGame();
                        HideFingerTouch();
                        EnableTouch();
                    });
                });
            });
            // Turning off raycasts lets the faded background stop taking UI input.
            Home_BgImage.raycastTarget = false;
        });
    }

    /// <summary>
    /// Both coroutines are started by name, which is the form OnLetsFightBtnClick needs to stop
    /// them.
    /// </summary>
    public void Home_TitleAnimation()
    {
        StartCoroutine("HomeTitleShowAnim");
        StartCoroutine("HomeBallAnimation");
    }

    /// <summary>
    /// The crown shows only when score is strictly greater than the bestScore passed in, so the
    /// caller must pass the previous best. Example: with score 120 and best 100, the text shows
    /// "BEST 100", and after 1.5 s it changes to "BEST 120" with the crown.
    /// </summary>
    public void ShowResultGroup(int score,int bestScore)
	{
        ResultGroup.SetActive(true);
        Result_CrownImage.rectTransform.localScale = Vector3.zero;
        LeanTween.moveLocalX(ResultGroup, 0, 0.4f).setEase(LeanTweenType.easeOutBack);
        Result_BestScoreText.text = "BEST " + bestScore;
        if(score > bestScore)
        {
             ShowResultGroupLeantweenID = LeanTween.delayedCall(1.5f, () =>
            {
                // This stops every tween running at that moment in any object. The 0.4 s slide-in
                // has finished by then, and the count-up is a coroutine, so neither is affected.
                LeanTween.cancelAll();
                LeanTween.scale(Result_CrownImage.gameObject, Vector3.one, 0.03f).setEase(LeanTweenType.easeOutBounce);
                Result_BestScoreText.text = "BEST " + score;
                LeanTween.scale(Result_BestScoreText.gameObject, Result_BestScoreText.gameObject.transform.localScale * 1.1f, 0.03f).setLoopPingPong(2);
                Result_BestScoreEffect.gameObject.SetActive(true);
                StartCoroutine("CrownRotateAnim");
            }).uniqueId;

            
        }
        // Starting by name with an argument passes score to the count-up coroutine.
        StartCoroutine("ResultScoreCountUpAnim", score);
    }
    #endregion
    #region Animation
    /// <summary>
    /// Cycles none, left, none, left, none, right, none, right at 0.4 s per frame (3.2 s per
    /// cycle), looping until it is stopped by name.
    /// </summary>
    public IEnumerator TutorialAnim()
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
    /// Waits 15 intervals (6 s) before showing the finger, then swaps the up and down sprites every
    /// 0.4 s. If HideFingerTouch runs before the 6 s are up, the finger never appears.
    /// </summary>
    public IEnumerator FingerTouchAnim()
    {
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
    /// After a 1.3 s pause the ball falls with gravity 3.3. Below y -745 it is sent upward at speed
    /// 12 with gravity 2.2, and gravity returns to 3.3 once it falls again, so it falls faster than
    /// it rises. The loop repeats each frame until it is stopped by name.
    /// </summary>
    public IEnumerator HomeBallAnimation()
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
            // While the ball is below the line, its velocity is reset every frame, so it can't
            // sink further.
            if (Home_BallImage.transform.localPosition.y < -745)
            {
                Home_BallRig2d.velocity = new Vector2(0, 12f);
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

            // The shadow width follows the ball's vertical speed: 19.52 when still, 50.4 at speed
            // 18 or more. Lerp clamps the factor, so speed 9 gives about 34.96.
            Home_BallShadowImage.rectTransform.sizeDelta = (Vector2.Lerp(new Vector2(19.52f,16), new Vector2(50.4f,16), Mathf.Abs(Home_BallImage.GetComponent<Rigidbody2D>().velocity.y) / 18f));
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each of the three titles grows to 1.3 and settles back to 1, starting 0.2 s apart. The ball
    /// is shown one frame in, and the coroutine itself ends after one more frame.
    /// </summary>
    public IEnumerator HomeTitleShowAnim()
    {
        yield return new WaitForEndOfFrame();
        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one , 0.2f);
        });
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
    /// Each title grows to 1.45 and then shrinks to zero, starting 0.15 s apart, so the last title
    /// is gone about 1 s after the click.
    /// </summary>
    public IEnumerator HomeTitleHideAnim()
    {

        LeanTween.scale(Title1Image.gameObject,(Vector2.one * 1.45f), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector2.zero, 0.5f);
        });
        LeanTween.delayedCall(0.15f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, (Vector2.one * 1.45f), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector2.zero, 0.5f);
            });
        });
        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, (Vector2.one * 1.45f), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector2.zero, 0.5f);
            });
        });
        
        yield return null;
    }

    public IEnumerator ResultScoreCountUpAnim(int score)
    {
        Result_ScoreText.text = "0";
        // The count-up starts at most 30 below the final score. With 0.05 s per step, any score
        // takes at most about 1.5 s after the 0.45 s wait. Example: 112 shows 83 up to 112. A
        // score of 0 or less just shows "0".
        int shownScore = score - 30;
        if (shownScore < 0 )
        {
            shownScore = 0;
        }
        // The 0.45 s wait lets the 0.4 s panel slide-in finish before counting starts.
        yield return new WaitForSeconds(0.45f);
        while (shownScore < score)
        {
            shownScore ++;
            Result_ScoreText.text = shownScore + string.Empty;
            yield return ResultScoreCountUpDelay;
        }


    }

    /// <summary>
    /// Every second, the best text and the crown are scaled by 1.2 and back, and the effect is
    /// scaled toward 0.9 of the crown's scale. It runs until Retry stops it by name.
    /// </summary>
    public IEnumerator CrownRotateAnim()
    {
        yield return new WaitForSeconds(0.07f);
        while (true)
        {
            LeanTween.scale(Result_BestScoreText.gameObject, Result_BestScoreText.gameObject.transform.localScale * 1.2f, 0.5f).setLoopPingPong(1);
            LeanTween.scale(Result_CrownImage.gameObject, Result_CrownImage.gameObject.transform.localScale * 1.2f, 0.5f).setLoopPingPong(1);
            LeanTween.scale(Result_BestScoreEffect.gameObject, Result_CrownImage.gameObject.transform.localScale * 0.9f, 0.5f).setLoopPingPong(1);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Starts the finger hint by name, which is the form HideFingerTouch needs to stop it.
    /// </summary>
    public void ShowFingerTouch()
    {
        StartCoroutine("FingerTouchAnim");
    }
    /// <summary>
    /// Stopping the coroutine also leaves the sprite where it is, so the object is deactivated to
    /// hide it.
    /// </summary>
    public void HideFingerTouch()
    {
        StopCoroutine("FingerTouchAnim");
        FingerTouchImage.gameObject.SetActive(false);
    }
    #endregion
    #region Block Touch
    /// <summary>
    /// BlockTouch and EnableTouch only toggle TouchBlock's object; they are called as a pair around
    /// the survey, intro and retry sequences.
    /// </summary>
    public void BlockTouch()
    {
        TouchBlock.gameObject.SetActive(true);
    }
    public void EnableTouch()
    {
        TouchBlock.gameObject.SetActive(false);
    }
    #endregion
}
