/*
 * Stores the settings that say how an accordion group moves between states: either instantly or
 * with a tween of a set duration. Unity adds the required vertical layout group, content size
 * fitter and toggle group alongside it.
 */
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        [SerializeField]
        private Transition m_Transition;
        [SerializeField]
        private float m_TransitionDuration = 0.3f;

        public enum Transition
        {
            Instant,
            Tween
        }

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }

    }
}
