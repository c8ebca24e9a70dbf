/*
 * Sets the character's brain target to the closest end cap section. It can fall back to a random
 * section found using minDist, and it finishes in the same call.
 */
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class GetClosestEndCapAction : AInteractionAction
{
    [SerializeField]
    private bool grabRandomSectionIfNull = false;
    [SerializeField]
    private float minDist = 20.0f;

    public override void Play(Character character, IInteractable interactableObject)
    {
        StoreSection section = Singleton<GameSceneManager>.Instance.GetClosestEndCap(character.transform.position);

        if (null != section)
        {
            character.InteractionBrain.target = section.InteractableObject;
        }
        else if (grabRandomSectionIfNull)
        {
            section = Singleton<GameSceneManager>.Instance.GetRandomSectionWithMinDist(character.transform.position, minDist);
            // If the fallback also returns null, the brain target is left as it was.
            if (null != section)
            {
                character.InteractionBrain.target = section.InteractableObject;
            }
        }

        isFinished = true;
    }
}
