// Replacement for the LeanTween tween library: one running tween and the easing curves it uses.
using System;
using UnityEngine;

/// <summary>The easing curves the game names; notUsed plays as linear.</summary>
public enum LeanTweenType
{
    notUsed,
    linear,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeOutQuint,
    easeInOutQuint,
    easeInBack,
    easeOutBack,
    easeOutBounce,
    easeOutElastic
}

/// <summary>
/// One tween: plays its apply step from 0 to 1 over time (there and back per ping-pong loop), then
/// calls its completion action. Made by the LeanTween methods; the setters return the same tween.
/// </summary>
public class LTDescr
{
    static int s_lastId;

    public int id { get; private set; }
    public int uniqueId { get { return id; } }

    internal GameObject target;      // null for delayed calls
    internal float time;
    internal float passed;
    internal int startFrame;
    internal bool done;
    internal bool cancelled;
    internal Action<float> apply;    // sets the value for an eased fraction (may overshoot 0..1)
    internal Action onComplete;
    LeanTweenType ease = LeanTweenType.linear;
    int pingPongs;

    internal LTDescr(GameObject target, float time, Action<float> apply)
    {
        id = ++s_lastId;
        this.target = target;
        this.time = time;
        this.apply = apply;
        startFrame = Time.frameCount;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Plays to the target and back <paramref name="loops"/> times, ending where it began.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPongs = Math.Max(loops, 1);
        return this;
    }

    /// <summary>Advances by dt; returns true once the tween has finished.</summary>
    internal bool Advance(float dt)
    {
        if (done)
        {
            return true;
        }
        passed += dt;
        int legs = pingPongs > 0 ? pingPongs * 2 : 1;
        // A tiny tolerance, so 12 frames of 1/60 s finish a 0.2 s tween despite float rounding.
        if (passed >= time * legs - 1e-4f)
        {
            Apply(pingPongs > 0 ? 0f : 1f);
            done = true;
            return true;
        }
        int leg = (int)(passed / time);
        float f = passed / time - leg;
        Apply(leg % 2 == 0 ? f : 1f - f);
        return false;
    }

    internal void Apply(float fraction)
    {
        if (apply != null)
        {
            apply(Ease(ease, fraction));
        }
    }

    /// <summary>The eased share of the change at time fraction t (0..1).</summary>
    static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f;      // the usual "back" overshoot
        const float c3 = c1 + 1f;
        switch (type)
        {
            case LeanTweenType.easeInSine:
                return 1f - MathF.Cos(t * MathF.PI / 2f);
            case LeanTweenType.easeOutSine:
                return MathF.Sin(t * MathF.PI / 2f);
            case LeanTweenType.easeInOutSine:
                return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
            case LeanTweenType.easeOutQuint:
                return 1f - MathF.Pow(1f - t, 5f);
            case LeanTweenType.easeInOutQuint:
                return t < 0.5f ? 16f * MathF.Pow(t, 5f) : 1f - MathF.Pow(-2f * t + 2f, 5f) / 2f;
            case LeanTweenType.easeInBack:
                return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack:
                return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
            case LeanTweenType.easeOutBounce:
                return Bounce(t);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
            default:
                return t;
        }
    }

    static float Bounce(float t)
    {
        const float n1 = 7.5625f;
        const float d1 = 2.75f;
        if (t < 1f / d1)
        {
            return n1 * t * t;
        }
        if (t < 2f / d1)
        {
            t -= 1.5f / d1;
            return n1 * t * t + 0.75f;
        }
        if (t < 2.5f / d1)
        {
            t -= 2.25f / d1;
            return n1 * t * t + 0.9375f;
        }
        t -= 2.625f / d1;
        return n1 * t * t + 0.984375f;
    }
}
