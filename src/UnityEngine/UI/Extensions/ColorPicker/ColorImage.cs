/*
 * Copies a color picker's current color onto the Image on the same object. It subscribes to the
 * picker's change event in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    [RequireComponent(typeof(Image))]
    public class ColorImage : MonoBehaviour 
    {
        /// <summary>
        /// Must be assigned in the inspector, because Awake subscribes to it directly.
        /// </summary>
        public ColorPickerControl picker;

        private Image image;

        private void Awake()
        {
            this.image = GetComponent<Image>();
            this.picker.onValueChanged.AddListener(this.ColorChanged);
        }

        private void OnDestroy()
        {
            this.picker.onValueChanged.RemoveListener(this.ColorChanged);
        }

        private void ColorChanged(Color newColor)
        {
            this.image.color = newColor;
        }
    }
}
