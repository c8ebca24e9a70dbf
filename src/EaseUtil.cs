/*
 * Coroutines that ease a number from one value to another over a duration and report each step to
 * a callback once per frame; one counts scaled frame time, the other real time.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Math;

public static class EaseUtil
{
    public static IEnumerator Tween(float from, float to, float time, EaseType ease, System.Action<float> onUpdate, System.Action onFinish = null)
    {
        float t = 0f;
        Ease.EaseFunc easeFunc = Ease.GetEaseFunction( ease );
        while (t <= time)
        {
            onUpdate( easeFunc( from, to, t / time ) );
            yield return null;
            t += Time.deltaTime;
        }
        // The loop stops once elapsed time passes the duration, so the last eased value can fall
        // short of the target; this call lands exactly on it.
        onUpdate(to);

        onFinish?.Invoke();
    }

    public static IEnumerator Tween_IgnoreTimeScale(float from, float to, float time, EaseType ease, System.Action<float> onUpdate, System.Action onFinish = null)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0f;
        Ease.EaseFunc easeFunc = Ease.GetEaseFunction( ease );
        while (t <= time)
        {
            t = Time.realtimeSinceStartup - startTime;
            onUpdate( easeFunc( from, to, t / time ) );
            yield return null;
        }

        onUpdate(to);

        onFinish?.Invoke();
    }
}
