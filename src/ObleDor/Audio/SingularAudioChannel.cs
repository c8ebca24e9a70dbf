using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace ObleDor.Audio
{
    /// <summary>
    /// Plays one audio asset at a time through two AudioSources, swapping them so a crossfade can
    /// overlap the outgoing and incoming clips.
    /// </summary>
    public class SingularAudioChannel : MonoBehaviour
    {
        [SerializeField]
        private AudioAsset defaultAudio;

        [SerializeField]
        private AudioType audioType;

        [SerializeField]
        private bool unscaledTime = true;

        private AudioSource audioSource;

        private AudioSource fadeSource;

        private AudioAsset currentAudioAsset;

        private AudioAsset nextAudioAsset;

        private Coroutine currentFadeRoutine;

        private Coroutine volumeFadeRoutine;

        /// <summary>
        /// Returns audio type associated to channel.
        /// </summary>
        public AudioType AudioType
        {
            get
            {
                return audioType;
            }
        }


        /// <summary>
        /// Initiliases the SingularAudioChannel component.
        /// </summary>
        /// <param name="mixerGroup">The mixer group to output final audio to.</param>
        public void Init(AudioMixerGroup mixerGroup)
        {
            // Both sources are created here, so SwapAudio, Stop and the volume fades must not be
            // called before Init or audioSource is null.
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = mixerGroup;
            fadeSource = gameObject.AddComponent<AudioSource>();
            fadeSource.outputAudioMixerGroup = mixerGroup;

            if (null != defaultAudio)
            {
                // The default asset starts with zero fade times, which FadeAudioNext clamps to a
                // near-instant fade.
                SwapAudio(defaultAudio);
            }
        }

        /// <summary>
        /// Loads the new audio clip with option to fade in/out.
        /// </summary>
        /// <param name="nextAudio">The next audio clip.</param>
        /// <param name="fadeIn">The fade in time.</param>
        /// <param name="fadeOut">The fade out time.</param>
        /// <param name="crossfade">True to set crossfade where can have both the next and current audio playing at the same time.</param>
        public void SwapAudio(AudioAsset nextAudio = null, float? fadeIn = null, float? fadeOut = null, bool crossfade = false)
        {
            // Requesting the asset already current is a no-op, including null when nothing is
            // playing.
            if (nextAudio == currentAudioAsset)
            {
                return;
            }

            // A null request with something playing stops the channel immediately, with no fade.
            if (null == nextAudio)
            {
                Stop();
                return;
            }

            nextAudioAsset = nextAudio;

            float nextAudioFadeOut = 0f;
            float nextAudioFadeIn = 0f;
            float nextAudioVolume = nextAudio.defaultVolume;

            if (fadeIn != null)
            {
                // Negative times are turned positive, so -2 behaves as a 2 second fade.
                nextAudioFadeIn = Mathf.Abs((float)fadeIn);
            }

            if (fadeOut != null)
            {
                nextAudioFadeOut = Mathf.Abs((float)fadeOut);
            }

            // The target volume is the incoming asset's default volume, not any channel-level
            // setting.
            FadeAudio(nextAudioFadeIn, nextAudioFadeOut, nextAudioVolume, crossfade);
        }

        public void Stop()
        {
            // Both sources are stopped, including a fadeSource still sounding from an interrupted
            // crossfade.
            audioSource.Stop();
            fadeSource.Stop();

            currentAudioAsset = null;
            nextAudioAsset = null;

            if (null != currentFadeRoutine)
            {
                StopCoroutine(currentFadeRoutine);
                currentFadeRoutine = null;
            }

            if (null != volumeFadeRoutine)
            {
                StopCoroutine(volumeFadeRoutine);
                volumeFadeRoutine = null;
            }
        }

        /// <summary>
        /// The sequence action for fading audio.
        /// </summary>
        /// <param name="fadeIn">The fade in time.</param>
        /// <param name="fadeOut">The fade out time.</param>
        /// <param name="volume">The volume to restore the current audio back to.</param>
        /// <param name="crossfade">True to play current and next audio at the same time.</param>
        public void FadeAudio(float fadeIn, float fadeOut, float volume, bool crossfade)
        {
            // Starting a new fade cancels the previous one and silences fadeSource, cutting off
            // any outgoing clip mid-crossfade.
            if (null != currentFadeRoutine)
            {
                StopCoroutine(currentFadeRoutine);
                currentFadeRoutine = null;

                fadeSource.Stop();
            }

            if (!crossfade)
            {
                currentFadeRoutine = StartCoroutine(FadeAudioNext(fadeIn, fadeOut, volume));
            }
            else
            {
                currentFadeRoutine = StartCoroutine(CrossFadeAudioNext(fadeIn, fadeOut, volume));
            }
        }

        /// <summary>
        /// Fade routine for fade in and out.
        /// </summary>
        /// <param name="fadeIn">The fade in time.</param>
        /// <param name="fadeOut">The fade out time.</param>
        /// <param name="volume">The volume to restore the current audio back to.</param>
        private IEnumerator FadeAudioNext(float fadeIn, float fadeOut, float volume)
        {
            // A floor of 0.0001 seconds avoids dividing by zero; a zero time finishes in a single
            // frame.
            fadeIn = Mathf.Clamp(fadeIn, 0.0001f, float.MaxValue);
            fadeOut = Mathf.Clamp(fadeOut, 0.0001f, float.MaxValue);

            // Fade-out speed is one full volume unit per fadeOut seconds, so a source at 0.5
            // volume with fadeOut 2 takes 1 second.
            while (audioSource.volume > 0.0f)
            {
                audioSource.volume = Mathf.Clamp01(audioSource.volume - (DeltaTime() * (1f / fadeOut)));
                yield return null;
            }

            // The asset is switched only after the old clip is fully silent, so currentAudioAsset
            // lags the request during the fade-out.
            currentAudioAsset = nextAudioAsset;

            if (null != currentAudioAsset)
            {
                audioSource.clip = currentAudioAsset.audioClip;
                audioSource.loop = currentAudioAsset.loop;

                audioSource.Play();

                while (audioSource.volume < volume)
                {
                    audioSource.volume = Mathf.Clamp01(audioSource.volume + (DeltaTime() * (1f / fadeIn)));
                    yield return null;
                }

                // Snaps to the exact target because the last step can overshoot, or be clamped to
                // 1 when the target is above 1.
                audioSource.volume = volume;
            }

            currentFadeRoutine = null;
        }

        /// <summary>
        /// Crossfade routine for allowing previous audio and next audio to play at the same time.
        /// </summary>
        /// <param name="fadeIn">The fade in time.</param>
        /// <param name="fadeOut">The fade out time.</param>
        /// <param name="volume">The volume to restore the current audio back to.</param>
        private IEnumerator CrossFadeAudioNext(float fadeIn, float fadeOut, float volume)
        {
            fadeIn = Mathf.Clamp(fadeIn, 0.0001f, float.MaxValue);
            fadeOut = Mathf.Clamp(fadeOut, 0.0001f, float.MaxValue);

            // Sources swap roles: the old main becomes fadeSource and fades out while the other
            // starts the new clip.
            AudioSource tempSource = audioSource;
            audioSource = fadeSource;
            fadeSource = tempSource;

            currentAudioAsset = nextAudioAsset;

            if (null != currentAudioAsset)
            {
                audioSource.volume = 0f;
                audioSource.clip = currentAudioAsset.audioClip;
                audioSource.loop = currentAudioAsset.loop;
                audioSource.Play();
            }
            else
            {
                UnityEngine.Debug.Log("Stopping audio");

                audioSource.Stop();
            }

            // The loop ends when both sides finish, so with unequal times the slower side is
            // still completed.
            while (Mathf.Clamp01(volume) > audioSource.volume || 0f < fadeSource.volume)
            {
                fadeSource.volume = Mathf.Clamp01(fadeSource.volume - (DeltaTime() * (1f / fadeOut)));
                audioSource.volume = Mathf.Min(volume, Mathf.Clamp01(audioSource.volume + (DeltaTime() * (1f / fadeIn))));
                yield return null;
            }

            // currentFadeRoutine is not cleared here, so it keeps pointing at the finished routine
            // until the next FadeAudio replaces it.
            fadeSource.Stop();

            yield break;
        }

        /// <summary>
        /// Resets current audio volume immediately.
        /// </summary>
        /// <param name="channelVolume">The new volume to set audio to.</param>
        public void SetVolume(float channelVolume)
        {
            // channelVolume is not read; the volume is reset to the current asset's default, or 1
            // with no asset.
            if (null != audioSource)
            {
                float audioVolume = currentAudioAsset != null ? currentAudioAsset.defaultVolume : 1f;
                audioSource.volume = audioVolume;
            }
        }

        /// <summary>
        /// Sets the out volume over time.
        /// </summary>
        public void FadeVolumeOut(float time)
        {
            // Starts from the source's current volume, so a fade-out from 0.6 over 2 seconds drops
            // 0.3 per second.
            FadeChannelVolume(audioSource.volume, 0f, time);
        }

        /// <summary>
        /// Sets the in volume over time.
        /// </summary>
        public void FadeVolumeIn(float time)
        {
            // Fade-in always starts from silence, jumping down first if the source was audible.
            float volume = currentAudioAsset != null ? currentAudioAsset.defaultVolume : 1f;
            FadeChannelVolume(0f, volume, time);
        }

        /// <summary>
        /// Sets the from-to volume over time.
        /// </summary>
        private void FadeChannelVolume(float from, float to, float time)
        {
            // Only one volume fade runs at a time; a new one replaces the old from its own start
            // value.
            if (null != volumeFadeRoutine)
            {
                StopCoroutine(volumeFadeRoutine);
                volumeFadeRoutine = null;
            }

            volumeFadeRoutine = StartCoroutine(_fadeChannelVolume(from, to, time));
        }

        /// <summary>
        /// Volume routine from-to over time.
        /// </summary>
        private IEnumerator _fadeChannelVolume(float from, float to, float time)
        {
            float fromVolume = from;
            float toVolume = to;

            float t = 0f;

            // With time 0 the first step computes 0/0; the final assignment after the loop still
            // lands on the target.
            while (t <= time)
            {
                float v = Mathf.Lerp(fromVolume, toVolume, (t / time));
                audioSource.volume = v;
                yield return null;
                t += DeltaTime();
            }

            audioSource.volume = toVolume;

            volumeFadeRoutine = null;
        }

        private float DeltaTime()
        {
            // Unscaled time keeps fades running while Time.timeScale is 0, such as in a paused
            // menu.
            return unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }
}
