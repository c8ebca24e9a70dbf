using UnityEngine;
using UnityEngine.Audio;

namespace ObleDor.Audio
{
    public class MusicPlaylistPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioAssetPlaylist playlist;

        [SerializeField]
        private bool playOnStart = true;

        [SerializeField]
        private bool randomIdx;
        
        private AudioSource audioSource;
        private int playlistIdx;
        private float nextTrackTime = float.MaxValue;

        // Use this for initialization
        public void Init(AudioMixerGroup mixerGroup)
        {
            // audioSource exists only after Init, so Play, Stop and track changes need Init called
            // first.
            this.audioSource = this.gameObject.AddComponent<AudioSource>();
            this.audioSource.outputAudioMixerGroup = mixerGroup;
        }

        // Use this for initialization
        private void Start()
        {
            if (this.playOnStart)
            {
                Play();
            }
        }

        private void Update()
        {
            // Advances by elapsed time, not source state; Stop pushes nextTrackTime out of reach, so
            // no further track starts until playback begins again.
            if (null != playlist && Time.time >= this.nextTrackTime)
            {
                this.Next();
            }
        }

        /// <summary>
        /// Play this instance.
        /// </summary>
        [ContextMenu("Play")]
        public void Play()
        {
            if (randomIdx)
            {
                // The integer Random.Range excludes its max, so any valid index can be chosen.
                PlayPlaylist(playlist, Random.Range(0, playlist.assets.Length));
            }
            else
            {
                PlayPlaylist(playlist);
            }
        }

        /// <summary>
        /// Stop this instance.
        /// </summary>
        [ContextMenu("Stop")]
        public void Stop()
        {
            this.audioSource.Stop();
            this.nextTrackTime = float.MaxValue;
        }

        /// <summary>
        /// Move to the next track.
        /// </summary>
        [ContextMenu("Next")]
        public void Next()
        {
            // Wraps to the start; e.g. with 3 tracks, index 2 goes to 0.
            this.playlistIdx = (this.playlistIdx + 1) % this.playlist.assets.Length;
            this.PlayCurrentTrack();
        }

        /// <summary>
        /// Move to the prev track.
        /// </summary>
        [ContextMenu("Prev")]
        public void Prev()
        {
            this.playlistIdx--;

            // Stepping back from the first track wraps to the last.
            if (this.playlistIdx < 0)
            {
                this.playlistIdx = this.playlist.assets.Length - 1;
            }

            this.PlayCurrentTrack();
        }

        /// <summary>
        /// Play the specified playlist.
        /// </summary>
        /// <param name="playlist">Playlist.</param>
        /// <param name="startIdx">Start index.</param>
        public void PlayPlaylist(AudioAssetPlaylist playlist, int startIdx = 0)
        {
            this.playlist = playlist;
            this.playlistIdx = startIdx;
            this.PlayCurrentTrack();
        }

        private void PlayCurrentTrack()
        {
            AudioAsset track = playlist.assets[this.playlistIdx];
            UnityEngine.Debug.Log("PlayTrack: " + track.audioClip.name + ", t: " + Time.time);
            audioSource.volume = track.defaultVolume;
            audioSource.clip = track.audioClip;
            // Looping stays off because Update schedules the next track from the clip length.
            audioSource.loop = false;
            audioSource.Play();
            // e.g. starting at time 10 with a 180 s clip makes the next track due at 190.
            this.nextTrackTime = Time.time + track.audioClip.length;
        }
    }

}
