/*
 * Holds the block until game time reaches the completion time that the character's brain held when
 * Play ran; IsFinished is recomputed on every check.
 */
using UnityEngine;
using ObleDor.Data;

public class WaitActionFinishInteractionAction : AInteractionAction
{
  int finishTime;

  public override bool IsFinished => GameTime.Time >= finishTime;

  public override void Play(Character character, IInteractable interactableObject)
  {
    finishTime = character.InteractionBrain.taskCompletionTime;
    isFinished = false;
  }
}
