using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class CameraFollowPlayerAction : AInteractionAction
{
    [SerializeField]
    private bool follow = true;

    public override void Play(Character character, IInteractable interactableObject)
    {
        // One event starts or stops the camera following the character, chosen by follow.
        Singleton<GameSceneManager>.Instance.EventManager.SendEvent(follow ? "CharacterObserver.followCharacterEvent" : "CharacterObserver.stopFollowCharacterEvent");
        isFinished = true;
    }
}
