/*
 * Shows the saved results for one day at a time, starting at the most recent day when opened. The
 * left and right buttons step through the profile's day list. SetDay clamps the index, picks the
 * day data and enables the arrows. Refresh then fills in the week, the day, the three scores
 * against department targets, the daily task rows, the graph and up to two bonus lines. With no
 * days, nothing is refreshed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.UI;

/// <summary>
/// Results daily popup
/// </summary>
public class ResultsUI : SimplePopup
{
	[System.Serializable]
	public struct BonusDisplay
	{
		public GameObject gameObject;
		public TextMeshProUGUI textField;
	}

    /// <summary>
    /// The first argument is the day's score and the second is the department target, each already
    /// formatted as text.
    /// </summary>
    [SerializeField] private string scoresFormat = "{0}% <color=#E0E0E0>/ <color=#FDB930>{1}%</color>";
    
    [Header("Success Display")]
    [SerializeField] private TextMeshProUGUI dayField = null;
    [SerializeField] private TextMeshProUGUI weekField = null;
    [SerializeField] private TextMeshProUGUI oscaField = null;
    [SerializeField] private TextMeshProUGUI cffField = null;
    [SerializeField] private TextMeshProUGUI salesField = null;
    [SerializeField] private DayGraphDisplay dayGraphDisplay = null;
    
    [SerializeField] private Button leftButton = null;
    [SerializeField] private Button rightButton = null;
    [SerializeField] private ContentPopulator taskPopulator = null;
    
    [SerializeField] private BonusDisplay[] bonusDisplays = null;
    
    private GameProfile.DayData currentDayData = null;
    private List<GameProfile.DayData> days = null;
    private int dayIdx = 0;
    
    private GameController gameController = null;

    public override void Open()
    {
        base.Open();
        days = GameController.Instance.GameProfile.dayDatas;
        SetDay(days.Count - 1);
    }

    #region Button Methods

    public void OnDayLeft()
    {
        SetDay(dayIdx - 1);
    }

    public void OnDayRight()
    {
        SetDay(dayIdx + 1);
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Sets the current day to be displayed.
    /// </summary>
    /// <param name="idx">index of day data.</param>
    private void SetDay(int idx)
    {
        // Clamping keeps presses past either end on the first or last day; e.g. OnDayRight on the
        // last of 5 days asks for index 5 and stays at 4.
        dayIdx = Mathf.Clamp(idx, 0,days.Count - 1);

        if (days.Count > 0)
        {
            currentDayData = days[dayIdx];
        }
        else
        {
            currentDayData = null;
        }

        // The arrows use the requested index, not the clamped one; e.g. with 5 days, index 4
        // disables the right arrow and index 0 disables the left.
        if (null != leftButton)
            leftButton.interactable = idx > 0;

        if (null != rightButton)
            rightButton.interactable = idx < days.Count - 1;

        Refresh();
    }
    
    private void Refresh()
    {
        if (currentDayData == null)
            return;
        
        gameController = GameController.Instance;

        // A stored week below 1 is shown as 1.
        var week = Mathf.Max(currentDayData.week, 1);
        weekField.text = week.ToString();
        
        var day = currentDayData.day;
        DayDisplay.SetTextField(dayField, day, false);

        var properties = gameController.DepartmentProperties;
        
        oscaField.text = string.Format(scoresFormat, currentDayData.OscaScore.ToString("N1"), properties.TargetOscaScore.ToString("N1")); 
        cffField.text = string.Format(scoresFormat, currentDayData.CffScore.ToString("N1"), properties.TargetCffScore.ToString("N1")); 
        // Sales uses a signed custom format, so 2.5 shows as +2.5, -2.5 as -2.5 and zero as 0.
        salesField.text = string.Format(scoresFormat, currentDayData.SalesScore.ToString("+#.0;-#.0;0"), properties.TargetSalesScore.ToString("+#.0;-#.0;0")); 

        RefreshDailyTasks();
        dayGraphDisplay.RefreshGraph(dayIdx);
        
        //hide bonus displays
        foreach (var display in bonusDisplays)
        {
            display.gameObject.SetActive(false);
        }

        // Only two bonus slots are filled, from bonus01 and bonus02, so bonusDisplays needs at
        // least two entries for days that have both.
        if (!string.IsNullOrEmpty(currentDayData.bonus01))
        {
            bonusDisplays[0].gameObject.SetActive(true);
            bonusDisplays[0].textField.text = currentDayData.bonus01;
        }
        
        if (!string.IsNullOrEmpty(currentDayData.bonus02))
        {
            bonusDisplays[1].gameObject.SetActive(true);
            bonusDisplays[1].textField.text = currentDayData.bonus02;
        }
    }

    private void RefreshDailyTasks()
    {
        taskPopulator.Clear();

        var trackedTasks = gameController.DepartmentProperties.dailyRoutines;
        foreach (var task in trackedTasks)
        {
            RefreshDailyTask(task.taskType);    
        }
    }
    
    private void RefreshDailyTask(DailyTaskType taskType)
    {
        var taskProgress = currentDayData.GetTaskProgress(taskType);
        // Tasks with no progress record, or with a max of zero, get no row.
        if (taskProgress != null && taskProgress.max != 0)
        {
            var item = taskPopulator.Get<DailyProgressDisplayItem>();
            item.Setup(taskType, taskProgress);   
        }
    }

    #endregion
}
