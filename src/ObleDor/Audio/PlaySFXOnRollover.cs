using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObleDor.Audio
{
    /// <summary>
    /// Monobehaviour that directly calls AudioManager to play a one-shot sound when the mouse goes in or out of the Image's region.
    /// </summary>
    [RequireComponent(typeof(Selectable))]
    public class PlaySFXOnRollover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The audio SFX to play when the pointer rolls over the Image.
        /// </summary>
        [SerializeField]
        private AudioAsset onRolloverSfx;
        /// <summary>
        /// The audio SFX to play when the pointer rolls off of the Image.
        /// </summary>
        [SerializeField]
        private AudioAsset onRolloutSfx;
        /// <summary>
        /// The selectable component for validating active state.
        /// </summary>
        private Selectable selectable;

        /// <summary>
        /// Cache selectable.
        /// </summary>
        private void Awake()
        {
            // Cached once; RequireComponent ensures the Selectable is present for both pointer
            // handlers.
            selectable = GetComponent<Selectable>();
        }

        /// <summary>
        /// Response to the pointer entering the relevant bounds.
        /// </summary>
        /// <param name="eventData">The related pointer event data.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Rollover sounds play only while the Selectable is interactable; a disabled button
            // stays silent on enter and exit.
            if (selectable.interactable && null != onRolloverSfx)
            {
                AudioManager.PlayAudio(onRolloverSfx);
            }
        }

        /// <summary>
        /// Response to the pointer exiting the relevant bounds.
        /// </summary>
        /// <param name="eventData">The related pointer event data.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // Same rule as enter, so an exit with no matching sound is possible if interactable
            // changed while the pointer was inside.
            if (selectable.interactable && null != onRolloutSfx)
            {
                AudioManager.PlayAudio(onRolloutSfx);
            }
        }
    }
}
