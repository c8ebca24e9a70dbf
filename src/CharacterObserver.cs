/*
 * Turns single-finger taps on walkable geometry into movement orders for the observed character
 * and keeps the follow camera pointed at it. Start sets up the tap gesture, spawns a hidden
 * destination marker and subscribes to the follow and stop-follow events. A tap the character
 * accepts stops the player's current task, then shows and animates the marker, plays a sound and
 * refocuses the camera. Other code moves the character through the Move overloads, and
 * MoveComplete or ForceInteraction hide the marker again.
 */
using UnityEngine;
using DigitalRubyShared;
using ObleDor.Audio;
using ObleDor.Data;

public class CharacterObserver : MonoBehaviour
{
  /// <summary>
  /// Hashed once, so each tap sets the trigger without a string lookup.
  /// </summary>
  private static readonly int ActivateTrigger = Animator.StringToHash("Activate");

  public const string followCharacterEvent = "CharacterObserver.followCharacterEvent";
  public const string stopFollowCharacterEvent = "CharacterObserver.stopFollowCharacterEvent";

  [SerializeField] Character targetCharacter = default;
  [SerializeField] ZoomPanRotateCamera cameraControls = default;
  // On tap prefab
  [SerializeField] GameObject walkingTargetPrefab = default;
  [SerializeField] AudioAsset tapSfx = default;
  [SerializeField] LayerMask layerMask;

  TapGestureRecognizer tapGesture;
  GameObject walkingTarget;
  Animator walkingTargetAnimator;
  Coroutine walkRoutine = default;
  [SerializeField] bool followCharacterOnStart = true;

  public Character TargetCharacter => targetCharacter;

  private void Start()
  {
    // Create tap gesture
    tapGesture = new TapGestureRecognizer();
    tapGesture.StateUpdated += TapGesture_Updated;
    FingersScript.Instance.AddGesture(tapGesture);

    // A single marker instance is reused for every tap; each tap moves it and shows it rather than
    // spawning another.
    walkingTarget = Instantiate(walkingTargetPrefab);
    walkingTarget.SetActive(false);

    walkingTargetAnimator = walkingTarget.GetComponent<Animator>();

    Singleton<GameSceneManager>.Instance.EventManager.AddListener(followCharacterEvent, FollowTarget);
    Singleton<GameSceneManager>.Instance.EventManager.AddListener(stopFollowCharacterEvent, StopFollowTarget);
    targetCharacter.SetObserver(this);
    if (followCharacterOnStart) FollowTarget();
  }

  private void TapGesture_Updated(GestureRecognizer gesture)
  {
    // Do nothing if input not allowed
    if (!GameSettings.AllowInput) return;

    // Check for tap
    if (gesture.State == GestureRecognizerState.Ended && gesture.CurrentTrackedTouches.Count == 1)
    {
      Vector3 location = new Vector3(gesture.FocusX, gesture.FocusY, 0);

      // Only a gesture that has ended with exactly one tracked touch gets here. The ray must hit
      // layerMask within 1000 units, and the hit point must lie within 0.5 units of the NavMesh in
      // any area (the mask ~0 sets every bit). The snapped NavMesh point, not the raw hit, becomes
      // the destination.
      Ray ray = Camera.main.ScreenPointToRay(location);

      // Check what we hit
      if (Physics.Raycast(ray,
        out RaycastHit hit, 1000, layerMask.value) &&
        UnityEngine.AI.NavMesh.SamplePosition(hit.point, out UnityEngine.AI.NavMeshHit navMeshHit, 0.5f, ~0))
      {
        // Nothing below runs when the character rejects the move, so the marker and sound appear
        // only for accepted destinations.
        if (targetCharacter.Move(navMeshHit.position, null))
        {
          // Hide other task
          Singleton<GameSceneManager>.Instance.PlayerTaskHandler.StopTask();

          walkingTarget.transform.position = navMeshHit.position;
          walkingTarget.SetActive(true);
          walkingTargetAnimator.SetTrigger(ActivateTrigger);
          AudioManager.PlayAudio(tapSfx);

          // Follow it
          FollowTarget();
        }
      }
    }
  }

  /// <summary>
  /// Both overloads refocus the camera first unless followCharacter is false, then return whatever
  /// the character's Move reports.
  /// </summary>
  public bool Move(IInteractable target, System.Action onMovementComplete, bool followCharacter = true)
  {
    if(followCharacter) FollowTarget();

    return targetCharacter.Move(target, onMovementComplete);
  }

  public bool Move(Vector3 position, System.Action onMovementComplete, bool followCharacter = true)
  {
    if (followCharacter) FollowTarget();
    return targetCharacter.Move(position, onMovementComplete);
  }

  public void MoveComplete()
  {
    // Hide the object
    walkingTarget.SetActive(false);
  }

  /// <summary>
  /// Sets follow camera target to target character
  /// </summary>
  public void FollowTarget()
  {
    cameraControls.SetTarget(targetCharacter.transform);
  }

  /// <summary>
  /// Removes camera target
  /// </summary>
  void StopFollowTarget()
  {
    cameraControls.SetTarget(null);
  }

  /// <summary>
  /// Starts the interaction with no completion callback, hides any marker left from an earlier tap
  /// and returns the camera to the character.
  /// </summary>
  public void ForceInteraction(IInteractable selectedTarget)
  {
    targetCharacter.Interact(selectedTarget, null);

    // Hide the object
    walkingTarget.SetActive(false);

    FollowTarget();
  }

  /// <summary>
  /// Changes the camera's target to an employee and back again
  /// </summary>
  public void TempFollowTarget(Character character)
  {
    // Swapping the field lets FollowTarget aim the camera at the other character. Restoring it
    // means the next FollowTarget call goes back to the observed character; the camera stays on
    // the temporary one until then.
    Character previous = targetCharacter;
    targetCharacter = character;
    FollowTarget();
    targetCharacter = previous;
  }

  /// <summary>
  /// Changes the camera's target to a transform temporarily
  /// </summary>
  public void TempFollowTarget(Transform transform)
  {
    // Unlike the Character overload, this skips FollowTarget, so targetCharacter is left
    // untouched.
    cameraControls.SetTarget(transform);
  }
}
