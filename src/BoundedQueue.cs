using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BoundedQueue<T> where T : class
{
  /// <summary>
  /// 0 means unbounded; the inspector range caps editor values at 20.
  /// </summary>
  [SerializeField, Range(0, 20)] int maximumLength;

  public BoundedQueue()
  {
    maximumLength = 0; // Default to no cap
  }

  public BoundedQueue(int maximumLength)
  {
    this.maximumLength = maximumLength;
  }

  // Members
  private List<T> targets = new List<T>();

  /// <summary>
  /// Ignores nulls, duplicates and items beyond the cap, so entries stay unique.
  /// </summary>
  public void Enqueue(T target)
  {
    // No interaction = no action
    if (target == null) return;

    // Already in the queue, no more room needed
    if (targets.Contains(target)) return;

    // Can't fit, return
    if (maximumLength > 0 && targets.Count >= maximumLength) return;

    // Add that thing
    targets.Add(target);
  }

  /// <summary>
  /// Removes the head item; an empty queue is left unchanged.
  /// </summary>
  public void Dequeue()
  {
    // Nothing there, return
    if (targets.Count == 0) return;

    targets.RemoveAt(0);
  }

  public T Peek()
  {
    if (targets.Count == 0) return null;

    return targets[0];
  }

  public void Remove(T target)
  {
    // No interaction = no action
    if (target == null) return;

    // Doesn't contain, return
    if (!targets.Contains(target)) return;

    // Remove this target
    targets.Remove(target);
  }

  /// <summary>
  /// Puts target at the head; a new item pushes the tail out when full, e.g. cap 3 with [A,B,C] and
  /// D gives [D,A,B].
  /// </summary>
  public void Interrupt(T target)
  {
    // No interaction = no action
    if (target == null) return;

    // Make space for it
    if (!targets.Contains(target))
    {
      targets.Insert(0, target);
      if (maximumLength > 0 && targets.Count > maximumLength)
      {
        targets.RemoveAt(targets.Count - 1);
      }
    }
    else if (targets[0] != target)
    {
      // Remove any previous lower priorities, move to top
      targets.Remove(target);
      targets.Insert(0, target);
    }
  }

  public void Clear()
  {
    if (targets.Count > 0) targets.Clear();
  }

  public void SetMaximumLength(int length)
  {
    // Negative lengths become 0, meaning unbounded; shrinking drops items from the tail.
    maximumLength = Mathf.Max(0, length);
    if (maximumLength > 0 && targets.Count > maximumLength)
    {
      while (targets.Count > maximumLength)
      {
        targets.RemoveAt(targets.Count - 1);
      }
    }
  }
}
