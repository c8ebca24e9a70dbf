/*
 * A point of interest that characters walk to and face. The walk transform plus the stopping
 * distance decide where an interaction may start, and the look transform sets the facing.
 */
using UnityEngine;

public class InteractableObject : MonoBehaviour, IInteractable
{
  // Worldspace, recommended not parented
  [SerializeField] Transform targetPosition = default;
  [SerializeField, Range(0, 5)] float stoppingDistance = default;
  [SerializeField] Transform lookPosition = default;
  [SerializeField] InteractionBlock interactionHandler = default;

  const float GizmosSize = 0.1f;

  public Transform WalkTransform => targetPosition;
  public float StoppingDistance => stoppingDistance;
  public Transform LookTransform => lookPosition;

  public string Name => name; // from GameObject

  /// <summary>
  /// Points from the walk point toward the look point. When both fall back to this object's own
  /// transform the difference is zero, and normalized gives a zero vector.
  /// </summary>
  public Vector3 Forward => (lookPosition.position - targetPosition.position).normalized;

  private void OnValidate()
  {
    if (null == targetPosition)
    {
      targetPosition = transform;
    }
    if (null == lookPosition)
    {
      // Default to transform
      lookPosition = transform;
    }
  }

  public InteractionBlock InteractionHandler => interactionHandler;

  /// <summary>
  /// Compares squared values to avoid a square root: with stoppingDistance 2, any position whose
  /// squared distance to the walk point is at most 4 counts.
  /// </summary>
  public bool WithinArea(Vector3 pos)
  {
    // See if it's within the interaction
    return MathUtil.DistanceSq(WalkTransform.position, pos) <= (stoppingDistance * stoppingDistance);
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = Color.gray;
    Gizmos.DrawSphere(targetPosition.position, GizmosSize);
    Gizmos.color = Color.yellow;
    Gizmos.DrawSphere(lookPosition.position, GizmosSize);
    Gizmos.color = Color.red;
    Gizmos.DrawLine(targetPosition.position, lookPosition.position);
  }

  // Kind of a bad design, but assigns the default interaction to this object
  public void AssignCustomerDefaultInteraction()
  {
    // Replaces whatever handler was serialized with the shared customer default from the task
    // library.
    interactionHandler = ObleDor.Data.Library<TaskInteractionList>.Instance.CustomerDefaultShelfInteraction;
  }
}
