/*
 * Spawns the player's hand cart beside the character, facing along an axis-snapped direction, and
 * finishes at once.
 */
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actjual bool
/// </summary>
public class MovePlayerCartAction : AInteractionAction
{
    [SerializeField]
    private float positionOffset = -2.0f;

    public override void Play(Character character, IInteractable interactableObject)
    {
        Transform characterTransform = character.transform;
        Vector3 position = characterTransform.position + characterTransform.right * positionOffset;
        Vector3 dir = (characterTransform.position - position).normalized;
        // Rounding snaps the facing to axes: a right vector of (0.8, 0, 0.6) becomes (1, 0, 1),
        // which is normalized below to a diagonal.
        dir.x = Mathf.Round(dir.x);
        dir.y = Mathf.Round(dir.y);
        dir.z = Mathf.Round(dir.z);
        Singleton<GameSceneManager>.Instance.PlayerHandCart.Spawn(position, dir.normalized);

        isFinished = true;
    }
}
