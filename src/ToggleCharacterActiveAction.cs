/*
 * Activates or deactivates the character's GameObject and finishes immediately.
 */
using UnityEngine;
using ObleDor.Data;

public class ToggleCharacterActiveAction : AInteractionAction
{
  [SerializeField] bool on = true;

  public override void Play(Character character, IInteractable interactableObject)
  {
    character.gameObject.SetActive(on);

    isFinished = true;
  }
}
