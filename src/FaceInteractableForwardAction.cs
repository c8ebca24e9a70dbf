using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class FaceInteractableForwardAction : AInteractionAction
{
    [SerializeField]
    private bool useBrainLocation = false;

    public override void Play(Character character, IInteractable interactableObject)
    {
        // The brain target is one set by an earlier action, such as a pick-section step.
        IInteractable target = useBrainLocation ? character.InteractionBrain.target : interactableObject;
        character.transform.forward = target.WalkTransform.forward;
        isFinished = true;
    }
}
