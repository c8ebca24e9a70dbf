// Stand-in for UI Extensions' ColorPickerControl: only its colour-changed event.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    public class ColorPickerControl : MonoBehaviour
    {
        public UnityEvent<Color> onValueChanged = new UnityEvent<Color>();
    }
}
