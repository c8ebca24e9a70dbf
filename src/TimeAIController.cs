/*
 * Switches a character between time-window states as game time advances. Start waits for the game
 * and scene managers, initialises every state with this controller and the character, and waits
 * until the game is no longer paused or cheering. It then listens for time updates and checks the
 * time once immediately.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class TimeAIController : MonoBehaviour
{
    [SerializeField]
    private TimeAIState[] states = null;

    [SerializeField]
    private Character character = null;

    private TimeAIState currentState = null;

    private IEnumerator Start()
    {
        while ((false == GameController.IsActive) || (false == GameSceneManager.IsActive))
        {
            yield return null;
        }

        // Wait until initialized
        foreach (TimeAIState state in states)
        {
            state.Init(this, character);
        }

        if (character is Employee)
        {
            (character as Employee).Init(EquipmentState.None);
        }

        yield return null;

        while (GameSettings.IsPaused || GameSettings.Cheering)
        {
            yield return null;
        }

        // Start checking time
        GameSceneManager.Instance.EventManager.AddListener("timeUpdated", CheckTime);
        CheckTime();
    }

    private void OnDestroy()
    {
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.RemoveListener("timeUpdated", CheckTime);
        }
    }

    private void CheckTime()
    {
        int time = GameTime.Time;

        // Find TimeAIState by current time
        foreach(TimeAIState state in states)
        {
            // States are tested in array order, so with overlapping windows the earlier entry
            // wins; if none matches, the current state stays.
            if (true == state.CheckTime(time))
            {
                ChangeState(state);
                break;
            }
        }
    }

    private void ChangeState(TimeAIState targetState)
    {
        // The old state exits before the new one enters, and a state that is already current is
        // not entered again.
        if (currentState != targetState)
        {
            if (null != currentState)
            {
                currentState.ExitState();
            }

            currentState = targetState;
            targetState.EnterState();
        }
    }
}
