/*
 * Shows a panel by activating it and rewinding its animator. Hides it by firing the turn-off
 * trigger and then deactivating it through a delayed call. An optional auto-close schedules Close
 * after opening.
 */
using UnityEngine;

public class SimplePopup : MonoBehaviour, IPopup {
    [SerializeField] protected Animator targetAnimator;
    [SerializeField] protected float closeDelay = 0.5f;
    /// <summary>
    /// Zero or a negative value, as in the default, turns auto-close off.
    /// </summary>
    [SerializeField] protected float autoCloseTime = -1;

    protected Coroutine autoCloseRoutine = null;
    protected bool closing = false;
    private Coroutine closeRoutine = null;

    void OnValidate() {
        if(null == targetAnimator) {
            targetAnimator = GetComponent<Animator>();
        }
    }

    public virtual void Open() {
        gameObject.SetActive(true);
        closing = false;

        // Reopening while a close is pending cancels the delayed deactivation, so the popup stays
        // visible.
        if(closeRoutine != null) {
            StopCoroutine(closeRoutine);
            closeRoutine = null;
        }

        if(null != targetAnimator) {
            targetAnimator.Rebind();
        }

        if(autoCloseTime > 0) {
            autoCloseRoutine = StartCoroutine(CoroutineUtil.InvokeRealtime(Close, autoCloseTime));
        }
    }

    public virtual void Close() {
        // Repeated Close calls during the delay are ignored, so only one deactivation is
        // scheduled.
        if(closing) {
            return;
        }

        if(autoCloseRoutine != null) {
            StopCoroutine(autoCloseRoutine);
            autoCloseRoutine = null;
        }

        if(null != targetAnimator) {
            targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
        }

        closeRoutine = StartCoroutine(CoroutineUtil.InvokeRealtime(_Close, closeDelay));

        closing = true;
    }

    protected virtual void _Close() {
        gameObject.SetActive(false);
        closing = false;
    }
}
