using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObleDor.Audio
{
    /// <summary>
    /// Playsback either an active or inactive SFX object based on if the toggle is on or off.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class PlaySFXOnToggle : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The audio object to play when the toggle is set to on.
        /// </summary>
        [SerializeField]
        private AudioAsset setSFXObject;
        /// <summary>
        /// The audio object to play when the toggle is set to off.
        /// </summary>
        [SerializeField]
        private AudioAsset unsetSFXObject;
        /// <summary>
        /// The toggle component this script complements.
        /// </summary>
        private Toggle toggle;

        /// <summary>
        /// Cache toggle.
        /// </summary>
        private void Awake()
        {
            // Cached once; RequireComponent ensures the Toggle is present when clicks arrive.
            toggle = GetComponent<Toggle>();
        }

        /// <summary>
        /// Triggered on pointer click.
        /// </summary>
        /// <param name="eventData">The related pointer event data.</param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // The clip is chosen from isOn as read here, so which clip plays depends on whether
            // the Toggle has already flipped when this click handler runs.
            if (toggle.isOn)
            {
                if (null != setSFXObject)
                {
                    AudioManager.PlayAudio(setSFXObject);
                }
            }
            else if (null != unsetSFXObject)
            {
                AudioManager.PlayAudio(unsetSFXObject);
            }
        }
    }
}
