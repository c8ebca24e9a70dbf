using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class MoveToPositionAction : AInteractionAction
{
    [SerializeField]
    private bool teleport = false;  // For employees moving from spawn point to store shelf
    [SerializeField]
    private bool useBrainLocation = false;

    [SerializeField]
    private Vector3 worldPosition = Vector3.zero;
    [SerializeField]
    private Vector3 brainOffset = Vector3.zero;

    private bool atLocation = false;

    public override void Play(Character character, IInteractable interactableObject)
    {
        // With useBrainLocation the position saved in the brain plus brainOffset is used;
        // otherwise the fixed worldPosition.
        Vector3 position = useBrainLocation ? character.InteractionBrain.savePosition + brainOffset : worldPosition;
        if (teleport)
        {
            character.Teleport(position);
            isFinished = true;
        }
        else
        {
            // Finished stays false until Move calls OnArrived.
            character.Move(position, OnArrived);
            isFinished = false;
        }
    }

    private void OnArrived()
    {
        isFinished = true;
    }
}
