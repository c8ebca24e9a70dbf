/*
 * Sets a world-space AudioSource's volume once, when the component is enabled, using the saved
 * master volume times the volume for its audio type. Later changes to the settings reach this
 * source only after it is disabled and enabled again.
 */
using UnityEngine;

/// <summary>
/// Helper component for for world-space AudioSource.
/// </summary>
namespace ObleDor.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioAsset3DPlayer : MonoBehaviour
    {
        /// <summary>
        /// This is cached in the editor by OnValidate and serialized, so no lookup is needed at
        /// runtime.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private AudioSource audioSource = null;

        [SerializeField]
        private AudioType audioType = AudioType.Sfx;

        void OnValidate()
        {
            if (null == audioSource)
            {
                audioSource = GetComponent<AudioSource>();
            }
        }

        private void OnEnable()
        {
            // For example, a master volume of 0.8 and a volume of 0.5 for this type give a source
            // volume of 0.4.
            audioSource.volume = AudioManager.MasterVolume * AudioManager.GetVolume(audioType);
        }
    }

}
