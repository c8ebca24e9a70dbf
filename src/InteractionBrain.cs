/*
 * Per-character scratch data that the actions of one block share, such as a saved position, a
 * spawned object and wait durations; taskCompletionTime starts at -1.
 */
using UnityEngine;

public class InteractionBrain
{
  public IInteractable target;
  public int waitTime = 0;
  public Vector3 savePosition;
  public GameObject spawned;
  public string targetAisle = string.Empty;
  public float actionTime = 0;
  public bool actionTimeIsRealtime = false;
  public int taskCompletionTime = -1;
}
