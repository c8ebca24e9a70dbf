using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class PerformInteractionAction : AInteractionAction
{
    [SerializeField]
    private InteractionBlock interaction;
    [SerializeField]
    private bool useBrainLocation = false;

    public override void Play(Character character, IInteractable interactableObject)
    {
        IInteractable target = useBrainLocation ? character.InteractionBrain.target : interactableObject;
        Singleton<InteractionHandlerMaster>.Instance.Play(interaction, character, target, OnFinished);
        // Finishing is left to the callback, so the next step never starts before the interaction
        // does.
        isFinished = false;  // Bug existed where for single interaction, if done right away, it was done before the interaction started, this makes it feel better
    }

    private void OnFinished()
    {
        isFinished = true;
    }
}
