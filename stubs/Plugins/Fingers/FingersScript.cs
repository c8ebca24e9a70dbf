// Stand-in for the Fingers gestures plugin's FingersScript: the component that holds the gestures.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public class FingersScript : MonoBehaviour
    {
        private static FingersScript instance;

        public readonly List<GestureRecognizer> Gestures = new List<GestureRecognizer>();

        /// <summary>
        /// Creates the script on a new GameObject when there is none.
        /// </summary>
        public static FingersScript Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("FingersScript").AddComponent<FingersScript>();
                }

                return instance;
            }
        }

        public void AddGesture(GestureRecognizer gesture)
        {
            Gestures.Add(gesture);
        }
    }
}
