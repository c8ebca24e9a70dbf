/*
 * Serializable helper that plays one asset chosen at random from its array, through AudioManager,
 * after an optional delay.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    [System.Serializable]
    public class PlayRandomSFX
    {
        [SerializeField]
        private AudioAsset[] sfx;
        
        public void Play()
        {
            // A delay of 0 makes AudioManager play the sound immediately instead of starting a
            // coroutine.
            Play(0);
        }

        public void Play(float delay)
        {
            if (sfx.Length > 0)
            {
                // Random.Range with int arguments excludes the maximum, so any index from 0 to
                // Length-1 can be chosen.
                var asset = sfx[Random.Range(0, sfx.Length)];
                AudioManager.PlayAudio(asset, delay);
            }
        }
    }

}
