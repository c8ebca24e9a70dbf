using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class MoveToInteractableAction : AInteractionAction
{
    [SerializeField]
    private bool teleport = false;  // For employees moving from spawn point to store shelf
    [SerializeField]
    private bool useBrainLocation = false;

    private bool atLocation = false;

    /// <summary>
    /// Teleporting finishes at once; walking finishes only when Move calls OnArrived.
    /// </summary>
    public override void Play(Character character, IInteractable interactableObject)
    {
        IInteractable target = useBrainLocation ? character.InteractionBrain.target : interactableObject;
        if (teleport)
        {
            character.Teleport(target);
            isFinished = true;
        }
        else
        {
            character.Move(target, OnArrived);
            // Cleared on each play so a finish left over from an earlier run does not end this
            // move early.
            isFinished = false;
        }
    }

    private void OnArrived()
    {
        isFinished = true;
    }
}
