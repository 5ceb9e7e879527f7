/*
 * Plays a two-stage growing-square effect. PlayAnim shows the mask and starts a coroutine. The
 * coroutine tweens the mask from 0 to 100 over 0.3 s, starts the same tween on the green cover 0.1
 * s later, and calls Reset once the cover tween ends, 0.4 s after the start. Reset hides the mask
 * and zeroes both sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchTableNotification : MonoBehaviour
{
    public RectTransform MaskTrans;
    public RectTransform ClickImage;
    public RectTransform GreenCoverImage;

    public void Reset()
    {
        MaskTrans.gameObject.SetActive(false);
        // Zeroing both sizes lets the next PlayAnim grow them from nothing.
        MaskTrans.sizeDelta = new Vector2(0, 0);
        GreenCoverImage.sizeDelta = new Vector2(0,0);
    }

    public void PlayAnim()
    {
        MaskTrans.gameObject.SetActive(true);
        StartCoroutine("touchTableNotificationEffect");
    }

    IEnumerator touchTableNotificationEffect()
    {
        LeanTween.value(MaskTrans.gameObject, (float obj) =>
        {
            MaskTrans.sizeDelta = new Vector2(obj, obj);
        }, 0f, 100f, 0.3f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.1f);
        LeanTween.value(GreenCoverImage.gameObject, (float obj) =>
        {
            GreenCoverImage.sizeDelta = new Vector2(obj, obj);
        }, 0f, 100f, 0.3f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.3f);
        Reset();
    }

    public void TextFunction()
    {
        PlayAnim();
    }

    public void SetMaskColor(Color color)
    {
        // GreenCoverImage must carry an Image component, which is looked up on every call.
        GreenCoverImage.GetComponent<Image>().color = color;
    }
}
