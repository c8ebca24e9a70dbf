/*
 * Defines a data asset that describes how one clip is played: its volume, pitch, priority, looping
 * and which mixer group it is routed to.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    [CreateAssetMenu(fileName = "audioAsset")]
    public class AudioAsset : ScriptableObject
    {
        public AudioClip audioClip;

        /// <summary>
        /// AudioManager uses this to pick the output mixer group.
        /// </summary>
        public AudioType audioType = AudioType.Sfx;

		/// <summary>
		/// This is a random offset on either side of defaultPitch. For example, a defaultPitch of 1
		/// and a pitchRange of 0.2 gives a pitch between 0.8 and 1.2.
		/// </summary>
		[Range(0.0f, 1.0f)]
		public float pitchRange;

        [Range(0.0f, 1.0f)]
        public float defaultVolume = 1f;

        public bool loop;

        [Range(0, 255)]
        public int defaultPriority = 128;

        [Range(-3, 3)]
        public float defaultPitch = 1;
    }

}
