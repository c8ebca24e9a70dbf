/*
 * Picks a random store section, from the character's target aisle or from the whole store, and
 * makes it the character's brain target.
 */
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class PickRandomSectionAction : AInteractionAction
{
    [SerializeField]
    private bool useTargetAisle = true;

    public override void Play(Character character, IInteractable interactableObject)
    {
        StoreSection section = null;
        if (useTargetAisle)
        {
            section = Singleton<GameSceneManager>.Instance.GetRandomSectionByAisle(character.InteractionBrain.targetAisle);
        }
        else
        {
            section = Singleton<GameSceneManager>.Instance.GetRandomStoreSection();
        }

        // A null result leaves the previous brain target in place, and the action still finishes
        // in this call.
        if (null != section)
        {
            character.InteractionBrain.target = section.InteractableObject;
        }

        isFinished = true;
    }
}
