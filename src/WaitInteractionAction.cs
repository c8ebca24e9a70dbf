/*
 * Waits a fixed time, in real or scaled seconds, then finishes; the handler notices on its next
 * Update.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class WaitInteractionAction : AInteractionAction
{
  [SerializeField] float time = 1;
  [SerializeField] bool realTime = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    // Reset before the wait starts, so an action reused from an earlier run does not read as
    // already finished.
    isFinished = false;
    Singleton<GameController>.Instance.StartCoroutine(DoWait());
  }

  IEnumerator DoWait()
  {
    // Realtime to operate on time after a pause
    if (realTime) yield return new WaitForSecondsRealtime(time);
    else yield return new WaitForSeconds(time);

    isFinished = true;
  }
}
