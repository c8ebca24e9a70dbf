/*
 * Base for behaviours that are active during a game-time window; it holds the controller and
 * character passed to Init and provides empty enter and exit hooks.
 */
using UnityEngine;

public abstract class TimeAIState : MonoBehaviour
{
    [SerializeField]
    protected int startTime;

    [SerializeField]
    protected int endTime;

    protected TimeAIController controller = null;

    protected Character character = null;

    public int StartTime
    {
        get
        {
            return startTime;
        }
    }

    public int EndTime
    {
        get
        {
            return endTime;
        }
    }

    public bool CheckTime(int time)
    {
        // The window is half-open: with startTime 540 and endTime 600, time 599 matches and time
        // 600 does not.
        return (time >= startTime) && (time < endTime);
    }

    public virtual void Init(TimeAIController controller, Character character)
    {
        this.controller = controller;
        this.character = character;
    }

    public virtual void ExitState()
    { }

    public virtual void EnterState()
    { }
}
