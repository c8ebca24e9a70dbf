/*
 * Static helpers that broadcast game events by name or as typed payloads. Each event goes to the
 * event manager of the game controller and of the scene manager, skipping whichever of the two is
 * not active at the moment. The string constants are event names for the string overload, and
 * CriminalEvent sends a typed payload through the generic overload.
 */
using ObleDor.Data;

/// <summary>
/// Contains constants for event types.
/// </summary>
public static class GameEvents
{
    public const string GameDayStarted = "dayStarted";
    public const string PlayerPerformingTask = "playerTask";
    public const string PlayerCheckingMenu = "pcm";

    /// <summary>
    /// Send an event to all active observers.
    /// </summary>
    public static void NotifyAll(string ev)
    {
        // Each receiver is checked separately, so the event reaches whichever one is active,
        // reaches both when both are, and is silently dropped when neither is.
        if (Singleton<GameController>.IsActive)
        {
            Singleton<GameController>.Instance.EventManager.SendEvent(ev);
        }

        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.SendEvent(ev);
        }
    }

    public static void NotifyAll<T>(T ev)
    {
        if (Singleton<GameController>.IsActive)
        {
            Singleton<GameController>.Instance.EventManager.SendEvent(ev);
        }

        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.SendEvent(ev);
        }
    }

    /// <summary>
    /// Criminal related events.
    /// </summary>
    public class CriminalEvent
    {
        /// <summary>
        /// Send reuses this single shared instance and overwrites its fields on every call, so an
        /// observer that keeps the reference will see the values from the most recent Send.
        /// </summary>
        private static CriminalEvent ev = new CriminalEvent();

        public enum Action
        {
            Revealed,
            Interacted
        }

        public Customer criminal;
        public Action action;

        public static void Send(Customer customer, Action action)
        {
            ev.criminal = customer;
            ev.action = action;

            NotifyAll(ev);
        }
    }
}
