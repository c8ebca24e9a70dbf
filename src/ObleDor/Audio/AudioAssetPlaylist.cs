/*
 * Holds an ordered array of audio assets for a playlist player.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    [CreateAssetMenu(fileName = "audioAssetPlaylist")]
    public class AudioAssetPlaylist : ScriptableObject
    {
        public AudioAsset[] assets;
    }

}
