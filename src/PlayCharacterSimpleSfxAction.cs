using UnityEngine;

/// <summary>
/// Using actions as a way to not blow up the actual bool
/// </summary>
public class PlayCharacterSimpleSfxAction : AInteractionAction
{
    [SerializeField]
    private CharacterAudioType audioType;

    public override void Play(Character character, IInteractable interactableObject)
    {
        // Finishes at once without waiting for the sound to end.
        character.PlayCharacterAudio(audioType);
        isFinished = true;
    }
}
