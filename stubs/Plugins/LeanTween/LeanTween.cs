// Replacement for the LeanTween tween library: the tween forms the game calls, run on the engine's game clock.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens transform, colour and plain values over game time. Each tween reads its start value when
/// it is made and advances by Time.deltaTime from the next frame on, driven by a hidden updater
/// object. A zero-length tween sets its end value at once.
/// </summary>
public class LeanTween
{
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    static Updater s_updater;

    #region Transform

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        float from = t.localPosition.x;
        return Add(go, time, f => { Vector3 p = t.localPosition; p.x = Lerp(from, to, f); t.localPosition = p; });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        float from = t.localPosition.y;
        return Add(go, time, f => { Vector3 p = t.localPosition; p.y = Lerp(from, to, f); t.localPosition = p; });
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        Vector3 from = t.localPosition;
        return Add(go, time, f => { t.localPosition = from + (to - from) * f; });
    }

    /// <summary>Moves a RectTransform's local x.</summary>
    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        return moveLocalX(rect.gameObject, to, time);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        Vector3 from = t.localScale;
        return Add(go, time, f => { t.localScale = from + (to - from) * f; });
    }

    /// <summary>Turns the local euler z angle.</summary>
    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        float from = t.localEulerAngles.z;
        return Add(go, time, f => { Vector3 e = t.localEulerAngles; e.z = Lerp(from, to, f); t.localEulerAngles = e; });
    }

    #endregion

    #region Colour

    /// <summary>Fades the alpha of the Graphic (Image or Text) on the rect's object.</summary>
    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        return Alpha(rect.gameObject, rect.gameObject.GetComponent<Graphic>(), to, time);
    }

    /// <summary>Fades the alpha of the Text on the rect's object.</summary>
    public static LTDescr textAlpha(RectTransform rect, float to, float time)
    {
        return Alpha(rect.gameObject, rect.gameObject.GetComponent<Text>(), to, time);
    }

    public static LTDescr color(RectTransform rect, Color to, float time)
    {
        Graphic g = rect.gameObject.GetComponent<Graphic>();
        Color from = g != null ? g.color : to;
        return Add(rect.gameObject, time, f =>
        {
            if (g != null)
            {
                g.color = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
            }
        });
    }

    static LTDescr Alpha(GameObject go, Graphic g, float to, float time)
    {
        float from = g != null ? g.color.a : to;
        return Add(go, time, f =>
        {
            if (g != null)
            {
                Color c = g.color;
                c.a = Lerp(from, to, f);
                g.color = c;
            }
        });
    }

    #endregion

    #region Values and calls

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, f => callback(Lerp(from, to, f)));
    }

    public static LTDescr value(GameObject go, Action<Vector2> callback, Vector2 from, Vector2 to, float time)
    {
        return Add(go, time, f => callback(from + (to - from) * f));
    }

    /// <summary>Runs the action once the delay has passed.</summary>
    public static LTDescr delayedCall(float delay, Action callback)
    {
        return delayedCall(null, delay, callback);
    }

    /// <summary>Runs the action once the delay has passed, unless the object's tweens are cancelled first.</summary>
    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        return Add(go, delay, null).setOnComplete(callback);
    }

    #endregion

    #region Cancel

    /// <summary>Stops every tween on the object, without completing it.</summary>
    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in s_tweens.ToArray())
        {
            if (!ReferenceEquals(go, null) && ReferenceEquals(d.target, go))
            {
                Remove(d);
            }
        }
    }

    /// <summary>Stops the tween with this id (or uniqueId), if it is still running.</summary>
    public static void cancel(int id)
    {
        LTDescr d = s_tweens.Find(x => x.id == id);
        if (d != null)
        {
            Remove(d);
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in s_tweens)
        {
            d.cancelled = true;
        }
        s_tweens.Clear();
    }

    #endregion

    static float Lerp(float from, float to, float f)
    {
        return from + (to - from) * f;
    }

    static void Remove(LTDescr d)
    {
        d.cancelled = true;
        s_tweens.Remove(d);
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        // The updater is gone after the engine has cleared the world: start afresh.
        if (s_updater == null)
        {
            s_tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_updater = go.AddComponent<Updater>();
        }
        LTDescr d = new LTDescr(target, time, apply);
        if (time <= 0f)
        {
            d.Apply(1f);
            d.done = true;
        }
        s_tweens.Add(d);
        return d;
    }

    /// <summary>Advances every tween once per frame. Callbacks may add or cancel tweens meanwhile.</summary>
    class Updater : MonoBehaviour
    {
        void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (LTDescr d in s_tweens.ToArray())
            {
                if (d.cancelled || d.startFrame == frame)
                {
                    continue;
                }
                if (d.target == null && !ReferenceEquals(d.target, null))
                {
                    Remove(d);      // its object was destroyed
                    continue;
                }
                if (d.Advance(dt))
                {
                    Remove(d);
                    if (d.onComplete != null)
                    {
                        d.onComplete();
                    }
                }
            }
        }
    }
}
