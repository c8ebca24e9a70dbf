/*
 * Fills one row of the daily routine panel: task name and icon, a progress bar when the profile
 * tracks that task, and one schedule bar per time window on a shared day timeline. Schedule bars
 * come from a populator that is cleared first, so reopening the panel doesn't stack old bars.
 * Watering is laid out from the day's weather timing data instead of the routine's fixed schedule,
 * with longer windows while a watering penalty applies or watering is scheduled.
 */
using UnityEngine;
using TMPro;
using ObleDor.Data;
using ObleDor.UI;
using UnityEngine.UI;

/// <summary>
/// Display of daily routine ui panel item.
/// </summary>
public class DailyRoutineItemDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI taskNameText;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private GameObject progressBarRoot;
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private TextMeshProUGUI progressText;

    // To be instantiate.
    [SerializeField]
    private ContentPopulator schedulePopulator;

    public void Setup(DailyRoutineData routineData, float dayStart, float endStart)
    {
        // Global stuff that will be used a lot.
        GameController gameController = Singleton<GameController>.Instance;
        GameProfile gameProfile = gameController.GameProfile;

        // Task Name & Icon
        DailyTaskType taskType = routineData.taskType;

        taskNameText.text = StringDictionary.GetTasksString(taskType);
        icon.sprite = gameController.TaskIconResource.GetSprite(taskType);

        // Progress Bar & Text
        GameProfile.DailyTaskProgress taskProgress = gameProfile.GetTaskProgress(taskType);

        // A null progress means the profile doesn't track this task, so the whole bar and its text
        // are hidden instead of showing 0%.
        if (null != taskProgress)
        {
            progressBarRoot.SetActive(true);
            SetProgress(taskProgress.Percent);
        }
        else
        {
            progressBarRoot.SetActive(false);
        }

        // Schedule Display.
        schedulePopulator.Clear();

        Color scheduleColor;
        // The parse result isn't checked; the color the call outputs is used either way.
        ColorUtility.TryParseHtmlString(routineData.color, out scheduleColor);

        if (taskType == DailyTaskType.Watering)
        {
            // Watering needs special treat.
            bool penalty = gameProfile.wateringPenalty > 0 || gameProfile.IsWateringScheduled;
            // The extra delay grows with the penalty count: for example, two penalties and an
            // additional penalty time of 10 give 20.
            int penaltyDelay = gameProfile.wateringPenalty * GameProperties.Instance.wateringAdditionalPenaltyTime;
            bool first = true;

            DailyRoutineScheduleDisplay scheduleItem = null;

            foreach (WeatherWateringTimeData weatherTimeData in gameProfile.weatherData.timeData)
            {
                scheduleItem = schedulePopulator.Get<DailyRoutineScheduleDisplay>();

                // With a penalty each window runs wateringTime + penaltyTicks, plus the extra
                // delay on every window after the first; without one it runs wateringTime + ticks.
                // For example, with penaltyTicks 30 and delay 20, windows starting at 480 and 600
                // end at 510 and 650.
                scheduleItem.Setup(scheduleColor, weatherTimeData.wateringTime,
                    weatherTimeData.wateringTime + (penalty ? weatherTimeData.penaltyTicks + (first ? 0 : penaltyDelay) : weatherTimeData.ticks),
                    dayStart,
                    endStart);

                // Only the first watering window is exempt from the extra penalty delay.
                first = false;
            }
        }
        else
        {
            DailyRoutineScheduleDisplay scheduleItem = null;

            foreach (DailyRoutineDataSchedule schedule in routineData.schedule)
            {
                scheduleItem = schedulePopulator.Get<DailyRoutineScheduleDisplay>();

                // Other tasks use the routine's fixed start and end times as they are.
                scheduleItem.Setup(scheduleColor, schedule.startTime, schedule.endTime, dayStart, endStart);
            }
        }
    }

    private void SetProgress(float taskProgress)
    {
        // Slider
        progressBar.value = taskProgress;

        // Text
        progressText.text = string.Format(Format, taskProgress * 100.0f);
    }

    /// <summary>
    /// No decimals: a progress of 0.456 is shown as "46%".
    /// </summary>
    private const string Format = "{0:N0}%";
}
