/*
 * Starts looping background ambience through the shared AudioManager when the scene starts, or
 * whenever Play is called, with one fade time used for both fading in the new ambience and fading
 * out the old one.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    public class AmbiencePlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioAsset audioAsset;

        [SerializeField]
        private bool playOnStart = true;

        [SerializeField]
        private float fadeInTime = 1;

        /// <summary>
        /// Runs in the editor when values change and clamps a negative fade time to zero.
        /// </summary>
        void OnValidate()
        {
            if (fadeInTime < 0)
            {
                fadeInTime = 0;
            }
        }

        void Start ()
        {
            if(playOnStart)
            {
                Play();
            }
        }


        public void Play()
        {
            // The same time is passed as fade-in and fade-out. Nothing happens if no AudioManager
            // instance exists.
            AudioManager.SwapAmbience(audioAsset, fadeInTime, fadeInTime);
        }
    }
}
