using UnityEngine;

// An area can be acted on as if in a certain boundary
public class InteractableArea : MonoBehaviour, IInteractable
{
  // Worldspace, recommended not parented
  [SerializeField] Transform targetPosition = default;
  /// <summary>
  /// Kept for the interface; WithinArea here tests the bounds, not this distance.
  /// </summary>
  [SerializeField, Range(0, 5)] float stoppingDistance = default;
  [SerializeField] Transform lookPosition = default;
  [SerializeField] InteractionBlock interactionHandler = default;

  [SerializeField] protected Bounds area = default;

  public Transform WalkTransform => targetPosition;
  public float StoppingDistance => stoppingDistance;
  public Transform LookTransform => lookPosition;

  public string Name => name; // from GameObject
  public Bounds Area => area;
  public Bounds TransformedBounds
  {
    get
    {
      Transform t = transform;
      // Size goes through TransformDirection, so rotation can make components negative and scale
      // is not applied.
      Bounds bounds = new Bounds(t.TransformPoint(area.center), t.TransformDirection(area.size));
      return bounds;
    }
  }

  public InteractionBlock InteractionHandler => interactionHandler;

  /// <summary>
  /// Missing walk and look transforms fall back to this object so the getters never return null.
  /// </summary>
  private void OnValidate()
  {
    if(null == targetPosition)
    {
      targetPosition = transform;
    }
    if(null == lookPosition)
    {
      // Default to transform
      lookPosition = transform;
    }
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = Color.green;
    Gizmos.matrix = transform.localToWorldMatrix;
    Gizmos.DrawWireCube(area.center, area.size);
  }

  /// <summary>
  /// Tests the point in local space against area; zeroing y means area must span y = 0 or nothing
  /// matches.
  /// </summary>
  public bool WithinArea(Vector3 pos)
  {
    // Transform into local space
    pos = transform.InverseTransformPoint(pos);

    // Ignore vertical differences when checking sq distance
    pos.y = 0;

    return area.Contains(pos);
  }
}
