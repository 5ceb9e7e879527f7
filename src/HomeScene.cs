using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeScene : BaseScene
{
	#region UI Elements
	public RectTransform BoyImage;
	public Text NumberText;
	#endregion

	#region Non SerializeField
	/// <summary>
	/// One cached instance is yielded on every count-up tick, so the loop allocates no new wait
	/// object per step.
	/// </summary>
	WaitForSeconds CountUpDelay = new WaitForSeconds(0.035f);
	#endregion

	#region Unity Callbacks

	#endregion

	#region Public Functions
	protected override void OnViewEnable()
	{
		// StopAllCoroutines in OnViewDisable ends this endless sway loop when the view hides.
		StartCoroutine("BoyMove");
	}

	protected override void OnViewDisable()
	{
		StopAllCoroutines();
	}

	public void OnTextClick()
	{
		StartCoroutine("CountingAnim");
	}
    #endregion

    #region Private Functions
    /// <summary>
    /// Half-second pause, a half swing out to x 500, then endless one-second swings between -500
    /// and 500; each wait matches its tween length.
    /// </summary>
    IEnumerator BoyMove()
    {
        yield return new WaitForSeconds(0.5f);
        LeanTween.moveX(BoyImage, 500, 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            LeanTween.moveX(BoyImage, -500, 1).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(1f);
            LeanTween.moveX(BoyImage, 500, 1).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Counts up from the score minus 30, floored at 0, so with a score of 50 the text shows
    /// 21 up to 50 in 30 ticks of 0.035 s, about 1.05 s.
    /// </summary>
    IEnumerator CountingAnim()
    {
		int score = 50;
		NumberText.text = "0";
		int shownScore = score - 30;
		if (shownScore < 0) shownScore = 0;

		yield return new WaitForSeconds(0.45f);
		while (shownScore < score)
		{
			shownScore++;
			NumberText.text = shownScore.ToString();
			yield return CountUpDelay;
		}
	}
#endregion

	public void OnGoEndlessClick()
	{
		Singleton<GameMgr>.Instance.Scenes.GoToScene<GameSceneEndless>();
	}
}
