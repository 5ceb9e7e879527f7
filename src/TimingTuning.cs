/*
 * A timing readout. Update adds deltaTime to timer every frame, StartLog and ClickTime take
 * readings of it, and their difference is drawn on a 700-unit bar centred on x = 0. TotalTime,
 * EnableInterval and EnableStartTime must be set through their setters before ClickTime, because
 * each one is divided by TotalTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimingTuning : MonoBehaviour
{
    public Image LightImage;
    public Image SlidingBarImage;
    public Image EnableZoneImage;
    public Image ClickTimingImage;
    public Text VelocityText;

    public float TotalTime = 0;
    public float HitBackStartTime = 0;
    public float StartTime = 0;
    public float EndTime = 0;
    public float Interval = 0;

    public float EnableInterval = 0;
    public float EnableStartTime = 0;

    public float timer = 0;

    /// <summary>
    /// True shows the slow label and false shows the fast label.
    /// </summary>
    public void SlowNotification(bool isSlow)
    {
        if(isSlow)
        {
            VelocityText.text = "慢";
        }
        else
        {
            VelocityText.text = "快";
        }
    }

    public void IsInHitBackZone(bool isInZone)
    {
        if(isInZone)
        {
            LightImage.color = Color.green;
        }
        else
        {
            LightImage.color = Color.red;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
    }

    public void LogHitTiming()
    {
        //注意: enable時間區間起始點; 點擊時間區間起始點; 總時間三個基礎數字, 因此我們能夠計算出各個區間的時間及起始點
        EnableZoneImage.transform.localPosition = new Vector3(Mathf.Lerp(0, 700, EnableStartTime / TotalTime) - 350, EnableZoneImage.transform.localPosition.y, 0);
        // The width is the enable interval's share of the 700-unit bar, so an EnableInterval of
        // 0.2 with a TotalTime of 1 gives a width of 140.
        EnableZoneImage.rectTransform.sizeDelta = new Vector2(EnableInterval / TotalTime * 700, EnableZoneImage.rectTransform.sizeDelta.y);
        // Mathf.Lerp clamps its fraction, so an Interval of 0.5 with a TotalTime of 1 puts the
        // marker at 350 − 350 = 0. An Interval longer than TotalTime stays at the right edge, 350.
        ClickTimingImage.transform.localPosition = new Vector3(Mathf.Lerp(0, 700, Interval / TotalTime) - 350, ClickTimingImage.transform.localPosition.y, 0);
    }

    public void StartLog()
    {
        StartTime = timer;
    }

    public void ClickTime()
    {
        EndTime = timer;

        // The interval is measured from the last StartLog call. If StartLog was never called,
        // StartTime stays 0 and the interval counts from the component's first Update.
        Interval = EndTime - StartTime;

        LogHitTiming();
    }

    public void SetTotalTime(float totalTime)
    {
        TotalTime = totalTime;
    }

    public void SetEnableZoneSize(float enableTime)
    {
        EnableInterval = enableTime;
    }
    public void SetEnableStartTime(float startTime)
    {
        EnableStartTime = startTime;
    }

    public void SlideSwitch()
    {
        SlidingBarImage.gameObject.SetActive(!SlidingBarImage.gameObject.activeSelf);
    }

    public void LightSwitch()
    {
        LightImage.gameObject.SetActive(!LightImage.gameObject.activeSelf);
        // The text is toggled separately from the light, so the two stay in step only if they
        // start with the same active state.
        VelocityText.gameObject.SetActive(!VelocityText.gameObject.activeSelf);
    }
}
