/*
 * Routes every sound through one singleton. One-shot clips are played on a pool of AudioSources
 * that is created on demand, while music and ambience each use a dedicated channel that supports
 * swaps and fades. Volumes for master, music, sfx, ambient and voice are static values from 0 to
 * 1. They are loaded from PlayerPrefs in Init, saved again whenever they are set, and pushed into
 * the AudioMixer as decibels. Muting is stored as a flag that blocks new playback and stops all
 * sources that are playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using ObleDor.Data;
using ObleDor.Debug;

namespace ObleDor.Audio
{
    /// <summary>
    /// Central class to handle various sound effects, such as sfx, vocal, music, and ambient.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// The mixer must expose parameters with the names in the constants below, or
        /// SetMixerVolume has nothing to drive.
        /// </summary>
        [SerializeField]
        private AudioMixer mixer;

        [SerializeField]
        private AudioMixerGroup musicMixerGroup;

        [SerializeField]
        private AudioMixerGroup sfxMixerGroup;

        [SerializeField]
        private AudioMixerGroup ambientMixerGroup;

        [SerializeField]
        private AudioMixerGroup voicMixerGroup;

        /// <summary>
        /// These two channels are initialized in Init with the mixer group that matches their own
        /// AudioType.
        /// </summary>
        [SerializeField]
        private SingularAudioChannel musicChannel;

        [SerializeField]
        private SingularAudioChannel ambientChannel;

        private const string MasterVolumeChannel = "masterVol";
        private const string MusicVolChannel = "musicVol";
        private const string SfxVolChannel = "sfxVol";
        private const string AmbientVolChannel = "ambientVol";
        private const string VoiceVolChannel = "voiceVol";
        
	    /// <summary>
	    /// This caps how many pooled AudioSources GetChannel will add to this GameObject.
	    /// </summary>
	    [SerializeField]
        private int maxSources = 10;
       
        /// <summary>
        /// This is the pool of one-shot sources. It only grows, and entries are reused once their
        /// source stops playing.
        /// </summary>
        private List<AudioChannel> audioChannels = new List<AudioChannel>();

        /// <summary>
        /// These are static, so GetVolume and SetChannelVolume work even before an instance exists.
        /// The values are kept between 0 and 1 by SetChannelVolume.
        /// </summary>
        private static float masterVolume = 1;
        private static float musicVolume = 1;
        private static float sfxVolume = 1;
        private static float ambientVolume = 1;
        private static float voiceVolume = 1;
        
        public static float MasterVolume { get { return masterVolume; } }
        public static float MusicVolume { get { return musicVolume; } }
        public static float SfxVolume { get { return sfxVolume; } }
        public float AmbientVolume { get { return ambientVolume; } }
        public static float VoiceVolume { get { return voiceVolume; } }

        private bool enableAudio = true;

        /// <summary>
        /// Called first time <see cref="AudioManager"/> is initialized.
        /// </summary>
        protected override void Init()
        {
            //Set audio enabled state from player prefs. If not, default to enabled
            if (PlayerPrefs.HasKey("mute"))
            {
                // The "mute" key actually stores the enabled state, because MuteAudio writes
                // !mute. So 1 means audio is on and 0 means audio is off.
                enableAudio = Convert.ToBoolean(PlayerPrefs.GetInt("mute"));
            }

            //Set sound effect's master volume from player prefs. If not, default to 1
            masterVolume = PlayerPrefs.GetFloat("Master Volume", masterVolume);

            //Set music volume from player prefs. If not, default to 1
            musicVolume = PlayerPrefs.GetFloat("Music Volume", musicVolume);

            //Set sfx volume from player prefs. If not, default to 1
            sfxVolume = PlayerPrefs.GetFloat("SFX Volume", sfxVolume);

            //Set ambient volume from player prefs. If not, default to 1
            ambientVolume = PlayerPrefs.GetFloat("Ambient Volume", ambientVolume);

            //Set vocal volume from player prefs. If not, default to 1
            voiceVolume = PlayerPrefs.GetFloat("Voice Volume", voiceVolume);
            
            // This must run after the mixer groups are assigned, because each channel receives its
            // group here.
            musicChannel.Init(GetMixerGroup(musicChannel.AudioType));
            ambientChannel.Init(GetMixerGroup(ambientChannel.AudioType));
        }

        private void Start()
        {
            // Copies the loaded volumes into the mixer once the scene is running.
            ResetVolumes();
        }

	    /// <summary>
	    /// First reuses any pooled source that is not playing. Only if every source is busy does it
	    /// add a new one.
	    /// </summary>
	    private AudioChannel GetChannel()
	    {
		    foreach(var chnl in audioChannels)
		    {
			    if(!chnl.IsActive)
			    {
				    return chnl;
			    }
		    }

		    // For example, with maxSources set to 10 and 10 busy sources, no source is created and
		    // null is returned.
		    if(audioChannels.Count < maxSources)
		    {
                var chnl = new AudioChannel(gameObject.AddComponent<AudioSource>());
                audioChannels.Add(chnl);
                return chnl;
		    }

		    // When the pool is full the sound is dropped, and Play returns null.
		    return null;
	    }

        /// <summary>
        /// Swap the current playing music for another music in the next frame.
        /// </summary>
        /// <param name="nextSong">Music asset</param>
        public static void SwapMusic(AudioAsset nextSong)
        {
            // Every static entry point below returns quietly when no AudioManager is present.
            if (null == Instance)
            {
                return;
            }

            Instance.musicChannel.SwapAudio(nextSong);
        }

        /// <summary>
        /// Swap the current playing music for another music in the next frame.
        /// </summary>
        /// <param name="nextSong">Music asset</param>
        /// <param name="fadeIn">Fade in time</param>
        public static void SwapMusic(AudioAsset nextSong, float fadeIn, float fadeOut)
        {
            if (null == Instance)
            {
                return;
            }

            Instance.musicChannel.SwapAudio(nextSong, fadeIn, fadeOut);
        }

        /// <summary>
        /// Swap the current playing ambience for another ambience in the next frame.
        /// </summary>
        /// <param name="nextSong">Music asset</param>
        /// <param name="fadeIn">Fade in time</param>
        /// <param name="fadeOut">Fade out time</param>
        public static void SwapAmbience(AudioAsset nextSong, float fadeIn, float fadeOut)
        {
            if (null == Instance)
            {
                return;
            }

            Instance.ambientChannel.SwapAudio(nextSong, fadeIn, fadeOut);
        }

        /// <summary>
        /// Swap the current playing ambience for another ambience in the next frame.
        /// </summary>
        /// <param name="nextSong">Music asset</param>
        /// <param name="fadeIn">Fade in time</param>
        /// <param name="fadeOut">Fade out time</param>
        public static void CrossfadeAmbience(AudioAsset nextSong, float fadeIn, float fadeOut)
        {
            if (null == Instance)
            {
                return;
            }

            // The extra true argument asks the ambient channel to crossfade rather than do a plain
            // swap.
            Instance.ambientChannel.SwapAudio(nextSong, fadeIn, fadeOut, true);
        }

        /// <summary>
        /// Stops the ambience.
        /// </summary>
        public static void StopAmbience()
        {
            if (null == Instance)
            {
                return;
            }

            Instance.ambientChannel.Stop();
        }

        public static void FadeAmbienceIn(float time)
        {
            if (null == Instance)
            {
                return;
            }

            Instance.ambientChannel.FadeVolumeIn(time);
        }

        public static void FadeAmbienceOut(float time)
        {
            if (null == Instance)
            {
                return;
            }

            Instance.ambientChannel.FadeVolumeOut(time);
        }

        /// <summary>
        /// Plays the audio.
        /// </summary>
        public static AudioSource PlayAudio(AudioAsset asset)
        {
            if(null == Instance)
            {
                return null;
            }

            return Instance.Play(asset);
        }

        /// <summary>
        /// Plays the audio clip.
        /// </summary>
        /// <param name="delay">Delay.</param>
        public static void PlayAudio(AudioAsset asset, float delay)
        {
            if (null == Instance)
            {
                return;
            }

            Instance.PlayDelayed(asset, delay);
        }

        /// <summary>
        /// Returns the source that started playing, or null if audio is disabled, the asset is
        /// null, or the pool is exhausted.
        /// </summary>
        private AudioSource Play(AudioAsset asset)
        {
            if (!enableAudio || null == asset)
            {
                return null;
            }

            var useChannel = GetChannel();
            AudioSource source = null;

            if (useChannel != null)
            {
                // Recording the asset on the channel ties the pooled source to what it is
                // currently playing.
                useChannel.Asset = asset;
                source = useChannel.AudioSource;

                source.clip = asset.audioClip;
                source.volume = asset.defaultVolume;
                source.loop = asset.loop;
                // Each call picks a new random pitch, so repeated plays of one asset can sound
                // slightly different.
                source.pitch = asset.defaultPitch + UnityEngine.Random.Range(-asset.pitchRange, asset.pitchRange);
                source.priority = asset.defaultPriority;
                // Master has no group of its own, so it falls through to null, which leaves the
                // source on its default output.
                source.outputAudioMixerGroup = GetMixerGroup(asset.audioType);
                source.Play();
            }

            return source;
        }

        /// <summary>
        /// Maps a category to its serialized mixer group. Any type not listed, including Master,
        /// yields null.
        /// </summary>
        public AudioMixerGroup GetMixerGroup(AudioType audioType)
        {
            switch (audioType)
            {
                case AudioType.Music:
                    return musicMixerGroup;
                case AudioType.Sfx:
                    return sfxMixerGroup;
                case AudioType.Ambient:
                    return ambientMixerGroup;
                case AudioType.Voice:
                    return voicMixerGroup;
                default:
                    return null;
            }
        }

        private void PlayDelayed(AudioAsset asset, float delay)
        {
            if (!enableAudio || null == asset)
            {
                return;
            }

            // Delays of 0.001 seconds or less play at once. A delay of 0, as sent by
            // PlayRandomSFX.Play(), takes this branch.
            if (delay > 0.001f)
            {
                StartCoroutine(_delay(asset, delay));
            }
            else
            {
                Play(asset);
            }

        }

        private System.Collections.IEnumerator _delay(AudioAsset asset, float delay)
        {
            // After the wait, Play checks enableAudio again, so muting during the delay still
            // suppresses the sound.
            yield return new WaitForSeconds(delay);
            Instance.Play(asset);
        }

        /// <summary>
        /// Gets the volume of an audio channel.
        /// </summary>
        /// <returns>The volume.</returns>
        /// <param name="audioType">Audio type.</param>
        public static float GetVolume(AudioType audioType)
        {
            switch (audioType)
            {
                case AudioType.Master:
                    return masterVolume;
                case AudioType.Music:
                    return musicVolume;
                case AudioType.Sfx:
                    return sfxVolume;
                case AudioType.Ambient:
                    return ambientVolume;
                case AudioType.Voice:
                    return voiceVolume;
                // An unknown type reads as silent.
                default:
                    UnityEngine.Debug.LogWarning("Unknown audio type: " + audioType);
                    return 0;
            }
        }

        public static void MuteAudio(bool mute)
        {
                // Convert.ToInt16 turns the enabled flag into 1 or 0, and the value is saved to
                // disk immediately.
                PlayerPrefs.SetInt("mute", Convert.ToInt16(!mute));
                PlayerPrefs.Save();

                Instance.enableAudio = !mute;

	            // Muting stops pooled sources and both dedicated channels. Unmuting only allows
	            // new playback and restarts nothing.
	            if(mute)
	            {
		            var aChannels = Instance.audioChannels;
		            for(int i = 0; i < aChannels.Count; ++i)
		            {
			            aChannels[i].AudioSource.Stop();
		            }

                    Instance.musicChannel.Stop();
		            Instance.ambientChannel.Stop();
	            }
        }

        /// <summary>
        /// Sets an audio channel's volume.
        /// </summary>
        /// <param name="audioType">Audio type.</param>
        /// <param name="volume">Volume.</param>
        public static void SetChannelVolume(AudioType audioType, float volume)
        {
            // Out-of-range input is clamped. For example, 1.5 is stored as 1 and -0.2 is stored as
            // 0.
            volume = Mathf.Clamp01(volume);

            switch (audioType)
            {
                case AudioType.Master:
                    masterVolume = volume;
                    PlayerPrefs.SetFloat("Master Volume", masterVolume);
                    break;
                case AudioType.Music:
                    musicVolume = volume;
                    PlayerPrefs.SetFloat("Music Volume", musicVolume);
                    break;
                case AudioType.Sfx:
                    sfxVolume = volume;
                    PlayerPrefs.SetFloat("SFX Volume", sfxVolume);
                    break;
                case AudioType.Ambient:
                    ambientVolume = volume;
                    PlayerPrefs.SetFloat("Ambient Volume", ambientVolume);
                    break;
                case AudioType.Voice:
                    voiceVolume = volume;
                    PlayerPrefs.SetFloat("Voice Volume", voiceVolume);
                    break;
                default:
                    UnityEngine.Debug.LogWarning("Unknown audio type: " + audioType);
                    // An unknown type returns before anything is saved or applied.
                    return;
            }

            // Statics and PlayerPrefs update even without an instance, and the mixer is refreshed
            // only when one exists.
            if (null != Instance)
            {
                Instance.ResetVolumes();
            }
        }

        /// <summary>
        /// Rewrites all five mixer parameters from the static values, whichever one changed.
        /// </summary>
        private void ResetVolumes()
        {
            SetMixerVolume(MasterVolumeChannel, masterVolume);
            SetMixerVolume(MusicVolChannel, musicVolume);
            SetMixerVolume(SfxVolChannel, sfxVolume);
            SetMixerVolume(AmbientVolChannel, ambientVolume);
            SetMixerVolume(VoiceVolChannel, voiceVolume);
        }

        private void SetMixerVolume(string channel, float volume)
        {
            // Linear volume becomes decibels here. For example, 1 becomes 0 dB and 0.5 becomes
            // about -12 dB.
            float dB = AudioUtil.VolumeLevelToDb(volume);
            mixer.SetFloat(channel, dB);
        }

        /// <summary>
        /// Wraps one pooled AudioSource together with the asset most recently assigned to it.
        /// </summary>
        private class AudioChannel
        {
            public AudioChannel(AudioSource audioSource)
            {
                this.audioSource = audioSource;
            }

            private AudioSource audioSource;

            public AudioSource AudioSource { get { return audioSource; } }

            private AudioAsset asset;

			public AudioAsset Asset { get { return asset; } set { asset = value; } }

			/// <summary>
			/// A source counts as busy only while it is playing. A paused or finished source is
			/// free for reuse.
			/// </summary>
			public bool IsActive { get { return audioSource.isPlaying; } }
        }
    }
}
