using UnityEngine;

/// <summary>
/// Keeps the base default of 0, so the queue is uncapped.
/// </summary>
[System.Serializable]
public class InteractionQueue : BoundedQueue<IInteractable>
{
  // Default to one interaction at a time
  public InteractionQueue()
  { }
}
