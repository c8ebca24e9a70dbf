/*
 * Builds the daily routine popup on open: one row per routine of the current department on a
 * shared 7:00 to 17:00 timeline, skipping scan features when the profile has none to do, plus a
 * lunch marker one hour wide. The day limits are passed to every row, so rows and the lunch marker
 * share the same horizontal scale.
 */
using UnityEngine;
using ObleDor.UI;
using ObleDor.Data;

public class DailyRoutineUI : SimplePopup
{
    [SerializeField]
    private ContentPopulator dailyRoutineItemDisplayPopulator;

    // Lunch Indicator.
    [SerializeField]
    private RectTransform lunchRt;

    // Day start, 420 (AM 7:00).
    private const float DayStart = 420f;  

    // Day end, 1020 (PM 5:00).
    private const float DayEnd = 1020f;

    public override void Open()
    {
        base.Open();

        // Global variables.
        GameController gameController = Singleton<GameController>.Instance;
        GameProperties.DepartmentProperties departmentProperties = gameController.DepartmentProperties;

        GameProfile gameProfile = Singleton<GameController>.Instance.GameProfile;

        // Clearing before refilling stops rows from an earlier opening from piling up.
        dailyRoutineItemDisplayPopulator.Clear();
        foreach (DailyRoutineData dailyRoutine in departmentProperties.dailyRoutines)
        {
            // Exclude scan features when there is no such task at all.
            if (dailyRoutine.taskType == DailyTaskType.ScanFeatures && gameProfile.scanFeaturesProgress.max == 0)
            {
                continue;
            }

            DailyRoutineItemDisplay dailyRoutineItemDisplay = dailyRoutineItemDisplayPopulator.Get<DailyRoutineItemDisplay>();
            dailyRoutineItemDisplay.Setup(dailyRoutine, DayStart, DayEnd);
        }

        // Lunch indicator.
        float anchorMinX = Mathf.InverseLerp(DayStart, DayEnd, departmentProperties.lunchTime);
        // The lunch marker always covers 60 minutes. For example, lunch at 720 gives anchors
        // (720-420)/600 = 0.5 and 780 gives 0.6.
        float anchorMaxX = Mathf.InverseLerp(DayStart, DayEnd, departmentProperties.lunchTime + 60);

        lunchRt.anchorMin = new Vector2(anchorMinX, 0f);
        // Unlike the schedule bars, the marker's vertical anchors run 0 to 1, so it stretches over
        // the full height of the panel.
        lunchRt.anchorMax = new Vector2(anchorMaxX, 1f);

        Vector2 sizeDelta = lunchRt.sizeDelta;
        sizeDelta.x = 1;
        lunchRt.sizeDelta = sizeDelta;
    }
}
