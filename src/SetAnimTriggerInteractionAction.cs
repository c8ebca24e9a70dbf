/*
 * Fires a named animator trigger on the character and finishes at once, letting the next action
 * run in the same frame.
 */
using UnityEngine;
using ObleDor.Data;

public class SetAnimTriggerInteractionAction : AInteractionAction
{
  [SerializeField] string triggerName = string.Empty;

  public override void Play(Character character, IInteractable interactableObject)
  {
    character.Animator.SetTrigger(triggerName);

    isFinished = true;
  }
}
