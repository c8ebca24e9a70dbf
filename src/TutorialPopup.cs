using UnityEngine;
using ObleDor.Data;

/// <summary>
/// One tutorial popup; on close it plays its turn-off animation, then deactivates and reports to
/// TutorialController.
/// </summary>
public class TutorialPopup : MonoBehaviour, IPopup
{
    [SerializeField]
    private Animator targetAnimator;
    [SerializeField]
    private TutorialPopupCloseSteps closeSteps;
    [SerializeField]
    private NextTutorial nextTutorial;

    [SerializeField]
    private float closeDelay = 0.5f;
    [SerializeField]
    private float autoCloseTime = -1;  // How long to have the tutorial open before auto-closing, -1 means never auto-close
    [SerializeField]
    private float ableToCloseDelay = 0.5f;
    [SerializeField]
    private bool useTutorialState = true;

    private Coroutine autoCloseRoutine;  // If we have auto-closing, need to be able to cancel it just in case
    /// <summary>
    /// Measured in unscaled time, like the auto-close, so both still work while the game is paused.
    /// </summary>
    private float ableToCloseTime;  // After this time, we are able to close - a buffer to prevent accidental closing

    public bool UseTutorialState { get { return useTutorialState; } }
    public TutorialPopupCloseSteps CloseSteps { get { return closeSteps; } }
    public bool ContinueTutorial { get { return global::NextTutorial.None != nextTutorial; } }
    public NextTutorial NextTutorial { get { return nextTutorial; } }

    /// <summary>
    /// Runs in the editor only; fills the animator from this object when none is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (null == targetAnimator)
        {
            targetAnimator = GetComponent<Animator>();
        }
    }

    [ContextMenu("Open")]
    public void Open()
    {
        gameObject.SetActive(true);

        if (null != targetAnimator)
        {
            // Rebind resets the animator so a reopened popup replays its opening from the start.
            targetAnimator.Rebind();
        }

        // Zero or below, including the default of -1, never closes the popup by itself.
        if (autoCloseTime > 0)
        {
            autoCloseRoutine = StartCoroutine(CoroutineUtil.InvokeRealtime(Close, autoCloseTime));
        }

        ableToCloseTime = Time.unscaledTime + ableToCloseDelay;
    }

    public void Close()
    {
        // Close calls that arrive too soon are dropped, not delayed, so the player must close
        // again.
        if (Time.unscaledTime < ableToCloseTime)  // Extra buffer to prevent accidentally closing immediately
        {
            return;
        }

        ableToCloseTime = float.PositiveInfinity;  // Drop further close calls until the popup opens again

        if (null != autoCloseRoutine)
        {
            StopCoroutine(autoCloseRoutine);
            autoCloseRoutine = null;
        }

        if (null != targetAnimator)
        {
            targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
        }

        // The delay gives the turn-off animation time to play before the object is deactivated.
        StartCoroutine(CoroutineUtil.InvokeRealtime(_Close, closeDelay));
    }

    private void _Close()
    {
        gameObject.SetActive(false);

        // This is what moves the controller on to the next queued popup.
        Singleton<GameSceneManager>.Instance.TutorialController.TutorialPopupClosed();
    }
}
