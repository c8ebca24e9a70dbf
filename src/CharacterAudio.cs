/*
 * Plays a sound for a character reaction by picking a random clip from the list that matches the
 * requested type; any other type plays nothing. Clips play only while the AudioManager singleton
 * is active.
 */
using UnityEngine;
using ObleDor.Audio;
using ObleDor.Data;

[CreateAssetMenu(menuName = "Character Audio")]
public class CharacterAudio : ScriptableObject
{
    [SerializeField] private AudioAsset[] simpleInteractionSfx;
    [SerializeField] private AudioAsset[] negativeInteractionSfx;
    [SerializeField] private AudioAsset[] cheerSfx;
    [SerializeField] private AudioAsset[] sadSfx;

    public void Play(CharacterAudioType audioType)
    {
        switch (audioType) {
            case CharacterAudioType.SimpleInteraction:
                PlayRandom(simpleInteractionSfx);
                break;

            case CharacterAudioType.NegativeInteraction:
                PlayRandom(negativeInteractionSfx);
                break;

            case CharacterAudioType.Cheer:
                PlayRandom(cheerSfx);
                break;

            case CharacterAudioType.Sad:
                PlayRandom(sadSfx);
                break;
        }
    }

    /// <summary>
    /// Static, so the last clip played is shared by every CharacterAudio asset. A list with two or
    /// more clips rerolls rather than repeat it, while a single-clip list repeats freely.
    /// </summary>
    private static AudioAsset neverRepeat;
    
    private void PlayRandom(AudioAsset[] audios) {
        
        if (Singleton<AudioManager>.IsActive) {
            AudioAsset targetClip = null;
            do
            {
                targetClip = audios[Random.Range(0, audios.Length)];
            } while (audios.Length > 1 && targetClip == neverRepeat);
            neverRepeat = targetClip;
            
            AudioManager.PlayAudio(targetClip);
        }
    }
}
