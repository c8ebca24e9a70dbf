/*
 * Start-of-day panel: Open activates it and rebinds the animator to restart its animation, and
 * Close triggers the turn-off animation, deactivates after closeDelay (or at once without an
 * animator) and resumes the scene manager's beginning state.
 */
using UnityEngine;

public class DayStartUI : MonoBehaviour
{
  public void Open()
  {
    gameObject.SetActive(true);

    if (null != targetAnimator)
    {
      targetAnimator.Rebind();
    }
  }

  public void Close()
  {
    if (null != targetAnimator)
    {
      targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
      StartCoroutine(CoroutineUtil.InvokeRealtime(_Close, closeDelay));
    }
    else
    {
      _Close();
    }
  }

  private void _Close()
  {
    gameObject.SetActive(false);
    ObleDor.Data.Singleton<GameSceneManager>.Instance.ContinueBeginningState();
  }

  private void OnValidate()
  {
    // Fills the animator from this object only when none is assigned.
    if (null == targetAnimator)
    {
      targetAnimator = GetComponent<Animator>();
    }
  }

  [SerializeField]
  private Animator targetAnimator = null;

  [SerializeField]
  private float closeDelay = 0.5f;
}
