using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class FaceTargetAction : AInteractionAction
{
    public override void Play(Character character, IInteractable interactableObject)
    {
        // The target height is replaced with the character's own, so the character turns on the
        // spot without tilting.
        Vector3 pos = interactableObject.WalkTransform.position;
        pos.y = character.transform.position.y;
        character.transform.LookAt(pos);
        isFinished = true;
    }
}
