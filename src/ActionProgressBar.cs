using UnityEngine;
using TMPro;
using ObleDor.Math;
using UnityEngine.UI;

/// <summary>
/// Action Progress Bar.
/// </summary>
public class ActionProgressBar : MonoBehaviour
{
    /// <summary>
    /// Filled from 0 to 1 over the timed Open; hidden entirely by the text-only Open.
    /// </summary>
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private TextMeshProUGUI actionText;

    // Private instance variables.
    private Coroutine coroutine;
    private Animator animator;
    private Coroutine closeCoroutine;

    [SerializeField]
    private float closeDelay = 0.51f;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Open action progress bar with progress bar and text.
    /// </summary>
    /// <param name="length">Time in seconds.</param>
    public void Open(float length, string action)
    {
        // Referesh.
        gameObject.SetActive(true);
        if (null != closeCoroutine)
        {
            StopCoroutine(closeCoroutine);
            closeCoroutine = null;
        }
        // Rebind resets the animator so a bar reopened mid close animation starts from its initial
        // state.
        animator.Rebind();

        // Set action text.
        // We allow to leave the text field unassigned.
        if (null != actionText)
        {
            actionText.text = action;
        }

        // Progress bar should always active in this case.
        progressBar.gameObject.SetActive(true);

        // Animate.
        // Use ignore time scale one to prevent break progress bar.
        if (null != coroutine)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(
            EaseUtil.Tween_IgnoreTimeScale(0f, 1f, length, EaseType.Linear, OnUpdate, OnFinish));
    }

    /// <summary>
    /// Open action progress bar without progress bar, just text.
    /// </summary>
    public void Open(string action)
    {
        // Refresh.
        gameObject.SetActive(true);
        if (null != closeCoroutine)
        {
            StopCoroutine(closeCoroutine);
            closeCoroutine = null;
        }
        animator.Rebind();

        // Set action text.
        // We allow to leave the text field unassigned.
        if (null != actionText)
        {
            actionText.text = action;
        }

        // Progress bar should always deactive in this case.
        progressBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Close action progress bar.
    /// </summary>
    public void Stop()
    {
        gameObject.SetActive(false);

        if (null != coroutine)
        {
            // Stopping the tween keeps OnFinish from firing later and triggering End on a bar that
            // is already closed.
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// This function should be called on geometry animation event.
    /// </summary>
    public void End()
    {
        animator.SetTrigger(AnimUtil.TurnOffHash);
        // The close waits for the turn-off animation; realtime keeps it running while the game is
        // paused.
        closeCoroutine = StartCoroutine(CoroutineUtil.InvokeRealtime(Close, closeDelay));
    }

    private void OnUpdate(float v)
    {
        SetProgress(v);
    }

    /// <summary>
    /// Called once the tween reaches its end; it clears the handle before End so a later Stop does
    /// not stop a finished coroutine.
    /// </summary>
    private void OnFinish()
    {
        // Make sure it's max.
        SetProgress(1f);

        // It's done.
        coroutine = null;

        // Close.
        End();
    }

    /// <summary>
    /// Delayed target of End, hiding the object after the turn-off animation has played.
    /// </summary>
    private void Close()
    {
        gameObject.SetActive(false);
    }

    private void SetProgress(float v)
    {
        if (null != progressBar)
        {
            progressBar.value = v;
        }
    }
}
