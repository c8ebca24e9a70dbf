/*
 * Spins the object by spin degrees per second on each axis, using scaled time, so a zero timescale
 * halts it.
 */
using UnityEngine;

public class SpinTransform : MonoBehaviour
{
  [SerializeField] Vector3 spin;
  [SerializeField] Space space;

  Transform cachedTransform;
  Quaternion rotation;

  void Awake()
  {
    cachedTransform = transform;
    // The spin starts from the current rotation. After that only the stored value is rotated, so
    // outside changes to the rotation are overwritten each frame.
    rotation = space == Space.World ? cachedTransform.rotation : cachedTransform.localRotation;
  }

  void Update()
  {
    // Pre-multiplying turns about world axes; post-multiplying turns about local ones.
    rotation = space == Space.World ? Quaternion.Euler(spin * Time.deltaTime) * rotation : rotation * Quaternion.Euler(spin * Time.deltaTime);

    if (space == Space.World)
    {
      cachedTransform.rotation = rotation;
    }
    else
    {
      cachedTransform.localRotation = rotation;
    }
  }
}
