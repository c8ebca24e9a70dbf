using UnityEngine;

/// <summary>
/// Helper component for for world-space AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioAsset3D : MonoBehaviour
{
    private AudioSource audioSource = null;
    /// <summary>
    /// Stays null until Awake has run.
    /// </summary>
    public AudioSource AudioSource { get { return audioSource; } }

    /// <summary>
    /// Gets the length of the sound.
    /// </summary>
    /// <value>The length.</value>
    public float Length
    {
        get
        {
            // A source with no clip reports a length of 0 instead of throwing.
            if (null != audioSource.clip)
            {
                return audioSource.clip.length;
            }

            return 0;
        }
    }

    public bool Loop { get { return audioSource.loop; } }

    // Use this for initialization
    void Awake()
    {
        // Cached once, since RequireComponent guarantees the source exists.
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the attached audio.
    /// </summary>
    public void Play()
    {
        audioSource.Play();
    }
}
