using System.Collections;
using UnityEngine;

public class OGAnimation : Singleton<OGAnimation>
{
    /// <summary>
    /// Local-position units per unit of shake strength.
    /// </summary>
    const float StrengthToUnits = 10f;

    /// <summary>
    /// Shakes the target's local position randomly within strength for duration seconds, then puts
    /// it back where it started. With fadeOut the shake weakens to nothing over its duration.
    /// </summary>
    public void Shake(GameObject target, float duration, float strength, bool fadeOut = false)
    {
        StartCoroutine(ShakeCoroutine(target.transform, duration, strength * StrengthToUnits, fadeOut));
    }

    IEnumerator ShakeCoroutine(Transform target, float duration, float amplitude, bool fadeOut)
    {
        Vector3 start = target.localPosition;
        for (float elapsed = 0f; elapsed < duration && target != null; elapsed += Time.deltaTime)
        {
            float a = fadeOut ? amplitude * (1f - elapsed / duration) : amplitude;
            target.localPosition = start + new Vector3(Random.Range(-a, a), Random.Range(-a, a), 0f);
            yield return null;
        }
        if (target != null)
        {
            target.localPosition = start;
        }
    }
}
