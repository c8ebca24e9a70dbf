/*
 * Moves this object to follow the mouse, scaled by per-axis sensitivity, and shares its position
 * with VRInputModule. It reports entering and leaving trigger colliders as pointer enter and exit,
 * and a left click as a submit on the collider it is over.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {

        /// <summary>
        /// These multiply pixel coordinates into world units.
        /// </summary>
        public float xSens;
        public float ySens;

        /// <summary>
        /// Holds the most recently entered collider. Any exit clears it.
        /// </summary>
        private Collider currentCollider;

        // Update is called once per frame
        void Update()
        {
            // Depth is left unchanged. For example, a mouse position of (100, 200) with both
            // sensitivities at 0.01 gives x = 1 and y = 200·0.01 − 1 = 1.
            transform.position = new Vector3(Input.mousePosition.x * xSens, (Input.mousePosition.y * ySens) - 1, this.transform.position.z);

            // The module reads this shared static to know where the cursor is.
            VRInputModule.cursorPosition = transform.position;

            if (Input.GetMouseButtonDown(0))
            {
                //Check if there is a collider below the gaze
                //Then pass that gameobject to the VRInputModule
                if (currentCollider)
                {

                    // A left click submits only if the cursor is currently over a collider.
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }


        private void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            // Later entries replace earlier ones, so only the most recently entered collider is
            // kept.
            currentCollider = other;
        }

        private void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Leaving any collider clears the reference, even if it was not the one stored.
            currentCollider = null;
        }
    }

}
