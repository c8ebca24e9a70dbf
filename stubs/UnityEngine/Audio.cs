// Stand-in for Unity's audio: AudioClip, AudioSource and the AudioMixer keep their values; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a blank placeholder clip lasts one second.
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public int priority = 128;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float playStart;

        // Playing from Play() until Stop() or, when not looping, until the clip's length has passed.
        public bool isPlaying => playing && clip != null && (loop || Time.time < playStart + clip.length);

        public void Play()
        {
            playing = true;
            playStart = Time.time;
        }

        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        [System.NonSerialized] Dictionary<string, float> values = new();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
