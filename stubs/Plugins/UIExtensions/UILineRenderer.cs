// Stand-in for UI Extensions' UILineRenderer: keeps the points of the line; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MonoBehaviour
    {
        public Vector2[] Points { get; set; }
    }
}
