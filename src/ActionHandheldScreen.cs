/*
 * Shows a timed action on the handheld. Open sets the label, opens this screen, and runs a linear
 * tween from 0 to 1 over the given length that drives the slider, then invokes the finish
 * callback. An optional sound plays alongside and is stopped on finish or on transition out.
 * Transition out also stops the tween, so the callback is not run.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ObleDor.Audio;
using ObleDor.Math;

public class ActionHandheldScreen : HandheldScreen
{
  public override string ScreenName { get { return ActionName; } }

  public override void TransitionOut()
  {
    base.TransitionOut();
    if (null != coroutine)
    {
      StopCoroutine(coroutine);
      coroutine = null;
    }
    StopSfx();
  }

  public const string ActionName = "action";

  public void Open(string action, float length, System.Action onFinished, AudioAsset playSfx = null)
  {
    actionText.text = action;
    this.onFinished = onFinished;

    handheldUI.Open(this);

    // Reopening cancels any running tween, so only the latest callback can fire.
    if (null != coroutine)
    {
      StopCoroutine(coroutine);
      coroutine = null;
    }

    coroutine = StartCoroutine(EaseUtil.Tween(0f, 1f, length, EaseType.Linear, OnTweenUpdate, OnTweenFinished));

    StopSfx();
    if (null != playSfx)
    {
      sfx = AudioManager.PlayAudio(playSfx);
    }
  }

  private void OnTweenUpdate(float v)
  {
    slider.value = v;
  }

  private void OnTweenFinished()
  {
    if (null != onFinished)
    {
      onFinished();
    }
    StopSfx();
    coroutine = null;
  }

  private void StopSfx()
  {
    if (null != sfx)
    {
      sfx.Stop();
      sfx = null;
    }
  }

  [SerializeField]
  private TextMeshProUGUI actionText = null;

  [SerializeField]
  private Slider slider = null;

  private Coroutine coroutine;
  private System.Action onFinished;
  private AudioSource sfx;
}
