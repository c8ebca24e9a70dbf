/*
 * Plays one random sound when its Button is clicked. It chooses the active set while the button is
 * interactable and the inactive set otherwise, each played after the shared delay.
 */
using UnityEngine;


namespace ObleDor.Audio
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class PlayRandomSFXOnClick : MonoBehaviour
    {
        [SerializeField]
        private PlayRandomSFX activeSfx;

        [SerializeField]
        private PlayRandomSFX inactiveSfx;

        [SerializeField]
        private float delay;

        private UnityEngine.UI.Button button;

        private void Awake()
        {
            button = GetComponent<UnityEngine.UI.Button>();
                // The listener is added once, in Awake, and is never removed here.
                button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            // The set is chosen from the button's interactable state at the moment of the click.
            if (button.interactable)
            {
                if (null != activeSfx)
                {
                    activeSfx.Play(delay);
                }
            }
            else if (null != inactiveSfx)
            {
                inactiveSfx.Play(delay);
            }
        }
    }
}
