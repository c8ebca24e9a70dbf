/*
 * Places the character for a time-window state. If the move should already be over, it teleports
 * straight to the target; otherwise it teleports to the optional start point and walks to the
 * target, with OnReachedDestination as the arrival callback that subclasses override.
 */
using UnityEngine;

public abstract class PositionTimeAIState : TimeAIState
{
    [SerializeField]
    protected InteractableObject startPosition;

    [SerializeField]
    protected InteractableObject targetPosition;

    [SerializeField]
    protected int moveTime = 1;

    public override void EnterState()
    {
        base.EnterState();

        int time = GameTime.Time;

        // Example: with startTime 600 and moveTime 1, entering at 601 or later teleports directly.
        if (time >= startTime + moveTime)
        {
            Teleport(targetPosition);
            OnReachedDestination();
        }
        else
        {
            if (null != startPosition)
            {
                Teleport(startPosition);
            }

            MoveTo(targetPosition);
        }
    }

    protected virtual void OnReachedDestination()
    { }

    public void Teleport(IInteractable interactable)
    {
        character.Teleport(interactable);
    }

    public void MoveTo(IInteractable end)
    {
        System.Action onDestination = OnReachedDestination;
        character.Move(end, onDestination);
    }
}
