/*
 * Records the character's current position in its interaction brain for later actions and finishes
 * at once.
 */
using UnityEngine;
using ObleDor.Data;

public class SavePositionAction : AInteractionAction
{
  public override void Play(Character character, IInteractable interactableObject)
  {

    character.InteractionBrain.savePosition = character.transform.position;

    isFinished = true;
  }
}
