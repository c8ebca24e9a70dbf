/*
 * Keeps the game clock as minutes since midnight in static state, with cached hour, minute and
 * display text, and raises string events through GameSceneManager and then GameController, each
 * only while it is active. Time changes through SetTime, Reset, End and the one-minute Increment,
 * and the private Increment checks for lunch and day end after every step.
 */
using System;
using ObleDor.Data;

public static class GameTime
{
    public const string TimeUpdated = "timeUpdated";
    public const string TimeFinished = "timeFinished";

    public const string LunchAvailableEvent = "lunchAvailable";
    public const string LunchStartedEvent = "lunchStarted";
    public const string LunchFinishedEvent = "lunchFinished";

    public const int StartTime = 420; // 7:00AM
    public const int EndTime = 960; // 4:00PM
    public const int LunchLength = 60;

    private static int time = 0;
    public static int Time { get { return time; } }

    private static int lunchStart;
    public static int LunchStart { get { return lunchStart; } }
    private static int lunchEnd;
    public static int LunchEnd { get { return lunchEnd; } }
    private static float minutePercent;
    public static float MinutePercent { get { return minutePercent; } }

    private static string timeString;
    public static string TimeString { get { return timeString; } }

    private static int hour;
    public static int Hour { get { return hour; } }

    private static int minute;
    public static int Minute { get { return minute; } }

    // Derived values
    public static bool IsTimeOver { get { return time >= EndTime; } }

    public static void Reset()
    {
        SetTime(StartTime);
    }

    public static void End()
    {
        // Jumps straight to EndTime through Increment, so TimeFinished fires; a lunch start
        // skipped over this way sends no lunch event.
        Increment(EndTime - time);
    }

    public static void Increment()
    {
        Increment(1);
    }

    public static void SetMinutePercent(float percent)
    {
        minutePercent = percent;
    }

    private static void Increment(int amount)
    {
        if(time < EndTime)
        {
            // Time stops advancing at EndTime, but the checks below still run, so each further
            // call sends TimeFinished again.
            SetTime(time + amount);
        }

        // Exact match, so lunch is announced only when a step lands on lunchStart.
        if(time == lunchStart)
        {
            SendEvent(LunchAvailableEvent);
        }

        if (time == EndTime)
        {
            SendEvent(TimeFinished);
        }
    }

    public static void SetTime(int t)
    {
        time = t;
        // DateTime.Today serves only to turn minutes into a clock time: 765 gives hour 12, minute
        // 45 and "12:45 PM".
        var d = DateTime.Today.AddMinutes(t);
        hour = d.Hour;
        minute = d.Minute;
        timeString = d.ToString("h:mm tt");
        SendEvent(TimeUpdated);
    }

    private static void SendEvent(string ev)
    {
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.SendEvent(ev);
        }

        if (GameController.IsActive)
        {
            GameController.Instance.EventManager.SendEvent(ev);
        }
    }

    public static int GetTotalDays(int week, int day)
    {
        // Counts five-day weeks, with week numbered from 1: week 2, day 3 gives 8.
        return ((week - 1) * 5) + day;
    }

    public static void SetLunchTime(int time)
    {
        lunchStart = time;
        lunchEnd = time + LunchLength;
    }
}
