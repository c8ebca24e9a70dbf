/*
 * Plays one interaction block for one character, moving through its actions as each reports
 * finished. Play resets the index and at once runs every action that completes on start. Update
 * polls the current action each frame and resumes the chain when it finishes. Once the list is
 * exhausted, the handler tells the character, fires and clears the callback, and releases the
 * block and character, so a pool can hand the handler out again.
 */
using UnityEngine;
using ObleDor.Data;

public class InteractionHandler : MonoBehaviour
{
  [SerializeField] Character character = default;
  [SerializeField] InteractionBlock currentInteractionBlock = default;
  [SerializeField] int currentActionIdx = -1;
  IInteractable target = default;
  AInteractionAction currentAction = default;
  System.Action onFinished = default;
  bool finished = false;

  public bool HasInteraction => null != currentInteractionBlock;
  public bool Finished => finished;

  private void Awake()
  {
    // Clears inspector values, so HasInteraction stays false until Play and a fresh handler counts
    // as idle.
    character = null;
    currentInteractionBlock = null;
  }

  private void Update()
  {
    if (null != currentAction && currentAction.IsFinished)
    {
      NextAction();
    }
  }

  public void Play(InteractionBlock interactionBlock, Character character, IInteractable target, System.Action onFinished = null)
  {
    // Initialize
    this.character = character;
    character.RunningInteractionBlock = interactionBlock;
    currentInteractionBlock = interactionBlock;
    // Marking the block in use stops any pool from giving the same instance to another handler
    // until it is released.
    interactionBlock.InUse = true;
    this.target = target;
    this.onFinished = onFinished;
    finished = false;

    currentActionIdx = -1;
    NextAction();
  }

  /// <summary>
  /// Aborts without completing: the callback is dropped rather than invoked, and the character is
  /// not told the interaction completed.
  /// </summary>
  public void Stop()
  {
    if (null != character)
    {
      character.RunningInteractionBlock = null;
      character = null;
    }
    if (null != currentAction)
    {
      currentAction.Stop();
      currentAction = null;
    }
    if (null != currentInteractionBlock)
    {
      currentInteractionBlock.InUse = false;
      currentInteractionBlock = null;
    }
    onFinished = null;
  }

  private void NextAction()
  {
    // Since actions can finish immediately we need to keep going
    do
    {
      // Actions that finish inside Play are chained in the same frame. For a block of trigger,
      // wait, save: Play runs the trigger, starts the wait and stops there. Once Update sees the
      // wait finished, the save runs and finishes, the index reaches 3 and completion runs. An
      // empty block completes during Play itself.
      ++currentActionIdx;
      if (currentActionIdx < currentInteractionBlock.Interactions.Count)
      {
        currentAction = currentInteractionBlock.Interactions[currentActionIdx];
        currentAction.Play(character, target);
      }
      else
      {
        currentAction = null;
        finished = true;
        character.CompleteInteraction(target);
        onFinished?.Invoke();
        onFinished = null;
        character.RunningInteractionBlock = null;
      }
    } while (null != currentAction && currentAction.IsFinished);

    // Release happens only after the callback has run, so the callback still sees the block marked
    // in use.
    if(null == currentAction)
    {
      // Finished
      currentInteractionBlock.InUse = false;
      currentInteractionBlock = null;
      character = null;
    }
  }
}
