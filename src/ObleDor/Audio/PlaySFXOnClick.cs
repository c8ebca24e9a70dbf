using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObleDor.Audio
{
    /// <summary>
    /// Playsback either an active or inactive SFX object based on if the button is active or not.
    /// </summary>
    [RequireComponent(typeof(Selectable))]
    public class PlaySFXOnClick : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The audio object to play when the button is active.
        /// </summary>
        [SerializeField]
        private AudioAsset activeSFXObject;
        /// <summary>
        /// The audio object to play when the button is inactive.
        /// </summary>
        [SerializeField]
        private AudioAsset inactiveSFXObject;
        /// <summary>
        /// The selectable component this script complements.
        /// </summary>
        private Selectable selectable;

        /// <summary>
        /// Cache selectable.
        /// </summary>
        private void Awake()
        {
            // Cached once here; RequireComponent ensures a Selectable exists, so the click handler
            // can read it without a null check.
            selectable = GetComponent<Selectable>();
        }

        /// <summary>
        /// Triggered on pointer click.
        /// </summary>
        /// <param name="eventData">The related pointer event data.</param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // The choice follows the Selectable's interactable flag at click time, not any toggle
            // or selection state.
            if (selectable.interactable)
            {
                // Either clip may be left unassigned; an unassigned slot simply plays nothing for
                // that state.
                if (null != activeSFXObject)
                {
                    AudioManager.PlayAudio(activeSFXObject);
                }
            }
            else if (null != inactiveSFXObject)
            {
                AudioManager.PlayAudio(inactiveSFXObject);
            }
        }
    }
}
