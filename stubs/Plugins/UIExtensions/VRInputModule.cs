// Stand-in for UI Extensions' VRInputModule. There is no UI event system to pass the VR cursor's
// pointer events to, so they go nowhere.
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : MonoBehaviour
    {
        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject obj)
        {
        }

        public static void PointerExit(GameObject obj)
        {
        }

        public static void PointerSubmit(GameObject obj)
        {
        }
    }
}
