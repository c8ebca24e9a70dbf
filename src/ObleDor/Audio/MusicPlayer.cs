/*
 * Starts background music through the shared AudioManager when the scene starts, or whenever Play
 * is called, with one fade time used for fading in the new track and fading out the old one.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    public class MusicPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioAsset audioAsset;

        [SerializeField]
        private bool playOnStart = true;

        [SerializeField]
        private float fadeInTime = 1;

        /// <summary>
        /// Runs in the editor when values change and keeps the fade time at zero or above.
        /// </summary>
        void OnValidate()
        {
            if (fadeInTime < 0)
            {
                fadeInTime = 0;
            }
        }

        // Use this for initialization
        void Start()
        {
            if (playOnStart)
            {
                Play();
            }
        }

        public void Play()
        {
            // The fade time is passed for both in and out. This does nothing when no AudioManager
            // instance exists.
            AudioManager.SwapMusic(audioAsset, fadeInTime, fadeInTime);
        }
    }
}
