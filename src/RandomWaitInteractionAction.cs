/*
 * Waits a random duration between timeMin and timeMax, drawn again on each Play, then reports
 * finished. The coroutine runs on the GameController singleton, and realTime waits ignore the
 * timescale.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class RandomWaitInteractionAction : AInteractionAction
{
  [SerializeField] float timeMin = 1;
  [SerializeField] float timeMax = 3;
  [SerializeField] bool realTime = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    isFinished = false;
    Singleton<GameController>.Instance.StartCoroutine(DoWait());
  }

  IEnumerator DoWait()
  {
    // Realtime to operate on time after a pause
    if (realTime) yield return new WaitForSecondsRealtime(Random.Range(timeMin, timeMax));
    else yield return new WaitForSeconds(Random.Range(timeMin, timeMax));

    isFinished = true;
  }
}
