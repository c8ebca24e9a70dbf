/*
 * Plays one pooled score popup. Play writes the formatted amount, restarts the animator, sets the
 * Positive flag and plays the positive or negative sound after sfxDelay; zero counts as positive.
 * Finished hands the object back to the GameObjectPool.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using ObleDor.Audio;
using ObleDor.Data;

/// <summary>
/// A individual score display item for the player and associates
/// </summary>
public class PlayerScoreItem : MonoBehaviour
{
    private static readonly int PositiveBool = Animator.StringToHash("Positive");

    [SerializeField] private TextMeshProUGUI amountField = null;
    [SerializeField] private Animator animator = null;
    [SerializeField] private string format = "{0:N0}";
    /// <summary>
    /// FormerlySerializedAs keeps values that were saved under the old field name sfx.
    /// </summary>
    [SerializeField] [FormerlySerializedAs("sfx")] private AudioAsset positiveSfx = null;
    [SerializeField] private AudioAsset negativeSfx = null;
    [SerializeField] private float sfxDelay = 1f;

    public void Play(float amount)
    {
        amountField.text = string.Format(format, amount);
        animator.Rebind();
        animator.SetBool(PositiveBool, amount >= 0.0f);

        if (amount >= 0)
        {
            AudioManager.PlayAudio(positiveSfx, sfxDelay);
        }
        else
        {
            AudioManager.PlayAudio(negativeSfx, sfxDelay);
        }
    }

    public void Finished()
    {
        GameObjectPool.Instance.Unload(this);
    }
}
