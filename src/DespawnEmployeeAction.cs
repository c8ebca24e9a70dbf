using UnityEngine;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class DespawnEmployeeAction : AInteractionAction
{
    public override void Play(Character character, IInteractable interactableObject)
    {
        Debug.Log("Despawning character " + character.name, character);
        // Characters other than Employee are not despawned, but the action still finishes.
        if (character is Employee)
        {
            (character as Employee).Despawn();
        }

        isFinished = true;
    }
}
