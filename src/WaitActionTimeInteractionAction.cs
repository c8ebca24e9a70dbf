/*
 * Waits for the duration and time mode that the character's brain held when Play ran. Later
 * changes to the brain do not affect a wait that has already started. The coroutine runs on the
 * GameController singleton.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class WaitActionTimeInteractionAction : AInteractionAction
{
  public override void Play(Character character, IInteractable interactableObject)
  {
    isFinished = false;
    Singleton<GameController>.Instance.StartCoroutine(DoWait(character.InteractionBrain.actionTimeIsRealtime, character.InteractionBrain.actionTime));
  }

  IEnumerator DoWait(bool realTime, float time)
  {
    // Realtime to operate on time after a pause
    if (realTime) yield return new WaitForSecondsRealtime(time);
    else yield return new WaitForSeconds(time);

    isFinished = true;
  }
}
