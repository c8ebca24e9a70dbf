// Stand-in for the Fingers gestures plugin's recognizers. There is no input device, so a gesture
// is fed from outside through Update, which sets its values and raises StateUpdated.
using System.Collections.Generic;

namespace DigitalRubyShared
{
    public struct GestureTouch
    {
        public GestureTouch(int id, float x, float y)
        {
            Id = id;
            X = x;
            Y = y;
        }

        public int Id { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
    }

    public class GestureRecognizer
    {
        private readonly List<GestureTouch> currentTrackedTouches = new List<GestureTouch>();

        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;
        public ICollection<GestureTouch> CurrentTrackedTouches { get { return currentTrackedTouches; } }
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }
        public float DeltaX { get; private set; }
        public float DeltaY { get; private set; }

        /// <summary>
        /// Feeds the gesture: sets its state, focus, movement since the last update and touches
        /// (all at the focus), then raises StateUpdated.
        /// </summary>
        public void Update(GestureRecognizerState state, float focusX, float focusY, float deltaX, float deltaY, int touchCount = 1)
        {
            State = state;
            FocusX = focusX;
            FocusY = focusY;
            DeltaX = deltaX;
            DeltaY = deltaY;
            currentTrackedTouches.Clear();
            for (int i = 0; i < touchCount; i++)
            {
                currentTrackedTouches.Add(new GestureTouch(i, focusX, focusY));
            }

            if (StateUpdated != null)
            {
                StateUpdated(this);
            }
        }

        public void AllowSimultaneousExecution(GestureRecognizer other)
        {
            // Gestures are fed one at a time here, so nothing stops them running together.
        }
    }

    public class TapGestureRecognizer : GestureRecognizer
    {
    }

    public class PanGestureRecognizer : GestureRecognizer
    {
    }

    public class ScaleGestureRecognizer : GestureRecognizer
    {
        /// <summary>
        /// Change in scale since the last update; 1 means none. Set before feeding the gesture.
        /// </summary>
        public float ScaleMultiplier { get; set; } = 1f;
        public float ZoomSpeed { get; set; }
    }

    public class RotateGestureRecognizer : GestureRecognizer
    {
        /// <summary>
        /// Degrees turned since the last update. Set before feeding the gesture.
        /// </summary>
        public float RotationDegreesDelta { get; set; }
    }
}
