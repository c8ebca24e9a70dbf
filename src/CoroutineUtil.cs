/*
 * Coroutine helpers, meant to be run with StartCoroutine: one waits in real time, ignoring time
 * scale, then calls an action; the other counts a TextMeshPro label between two integers through
 * an easing function.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using ObleDor.Math;

public static class CoroutineUtil
{
    public static IEnumerator InvokeRealtime(Action method, float time)
    {
        if (null == method)
        {
            yield break;
        }
        yield return new WaitForSecondsRealtime(time);
        method();
    }

    public static IEnumerator TweenNumberText(TextMeshProUGUI textField, int from, int to, float time, EaseType easeType = EaseType.Linear, string format = "{0:N0}")
    {
        float t = 0f;
        Ease.EaseFunc easeFunc = Ease.GetEaseFunction(easeType);
        int value = from;
        textField.text = string.Format(format, value);
        while (t < time)
        {
            yield return null;
            t += Time.deltaTime;

            value = (int)easeFunc(from, to, t / time);
            textField.text = string.Format(format, value);
        }

        // Writes the exact target at the end. If time is zero or less, the loop never runs and
        // this is the only update.
        textField.text = string.Format(format, to);
    }
}
