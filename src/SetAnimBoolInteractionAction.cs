/*
 * Sets a named animator bool on the character to the configured value and finishes in the same
 * step, so the handler moves straight on.
 */
using UnityEngine;
using ObleDor.Data;

public class SetAnimBoolInteractionAction : AInteractionAction
{
  [SerializeField] string boolName = string.Empty;
  [SerializeField] bool value = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    character.Animator.SetBool(boolName, value);

    isFinished = true;
  }
}
