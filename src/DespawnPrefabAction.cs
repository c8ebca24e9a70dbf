using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class DespawnPrefabAction : AInteractionAction
{
    [SerializeField]
    private bool pooled = true;

    public override void Play(Character character, IInteractable interactableObject)
    {
        // Clears the object the brain spawned, sending it back to the pool or destroying it to
        // match how it was made.
        GameObject go = character.InteractionBrain.spawned;

        if (null != go)
        {
            if (pooled)
            {
                Singleton<GameObjectPool>.Instance.Unload(go);
            }
            else
            {
                Destroy(go);
            }

            // Cleared so a later despawn does not act on the same object again.
            character.InteractionBrain.spawned = null;
        }

        isFinished = true;
    }
}
