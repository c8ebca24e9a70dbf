/*
 * End-of-day summary. Open activates the panel and caches the controller and profile. It fills in
 * week, day, the three scores against department targets, one row per daily task with a nonzero
 * maximum, the day graph, and a bonus row per stocked end cap once merchandising results are due.
 * After a delay it opens either the department's advancement popup, when promotion is possible, or
 * the one-time grocery day-over tutorial. OnAdvanceDay promotes when allowed and otherwise
 * advances the day.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ObleDor.UI;

public class DayOverUI : MonoBehaviour
{
  public TutorialPopup GroceryDayOverTutorial { get { return groceryDayOverTutorial; } }
  public void Open()
  {
    gameObject.SetActive(true);

    gameController = ObleDor.Data.Singleton<GameController>.Instance;
    gameProfile = gameController.GameProfile;

    // Week is clamped to at least 1, so a profile week of 0 shows as 1.
    int week = Mathf.Max(gameProfile.week, 1);
    weekField.text = week.ToString();

    int day = gameProfile.day;
    DayDisplay.SetTextField(dayField, day, false);

    GameProperties.DepartmentProperties properties = gameController.DepartmentProperties;
    // With a score of 92.34 and a target of 95, the N1 strings are 92.3 and 95.0, shown through
    // scoresFormat as "92.3% / 95.0%" with color tags.
    oscaField.text = string.Format(scoresFormat,
                                    gameController.OscaScore.ToString("N1"),
                                    properties.TargetOscaScore.ToString("N1"));
    cffField.text = string.Format(scoresFormat,
                                  gameController.CffScore.ToString("N1"),
                                  properties.TargetCffScore.ToString("N1"));
    // The three-section format gives 2.4 as +2.4, -0.5 as -.5 because # drops the leading zero,
    // and exactly 0 as 0.
    salesField.text = string.Format(scoresFormat,
                                    gameController.SalesScore.ToString("+#.0;-#.0;0"),
                                    properties.TargetSalesScore.ToString("+#.0;-#.0;0"));

    RefreshDailyTasks();

    dayGraphDisplay.RefreshGraph();

    // Every bonus row is hidden first, so rows from an earlier opening do not linger; only stocked
    // end caps turn rows back on, in order.
    foreach (BonusDisplay bonus in bonusDisplays)
    {
      bonus.gameObject.SetActive(false);
    }
    int bonusIndex = 0;
    // Bonuses appear only from merchandisingResultsDay onward, and only when the merchandising
    // state is Underperforming or Success.
    if (gameProfile.TotalDays >= gameProfile.merchandisingResultsDay)
    {
      if (gameController.MerchandisingActivityState == MerchandisingActivityState.Underperforming ||
          gameController.MerchandisingActivityState == MerchandisingActivityState.Success)
      {
        List<StoreSectionInfo> endcaps = gameController.GetDepartmentData().endcaps;
        foreach (StoreSectionInfo endcap in endcaps)
        {
          if (IsEndCappedStocked(endcap))
          {
            BonusDisplay bonusDisplay = bonusDisplays[bonusIndex];
            bonusDisplay.gameObject.SetActive(true);
            bonusDisplay.textField.text = $"End Cap - Sales Bonus {endcap.activityData.score}%";
            ++bonusIndex;
          }
        }
      }
    }

    // Advancement takes priority over the grocery tutorial; whichever applies opens
    // tutorialOpenDelay seconds later.
    if (CanAdvance())
    {
      StartCoroutine(CoroutineUtil.InvokeRealtime(OpenAdvancementScreen, tutorialOpenDelay));
    }
    else if (gameProfile.managingDepartment == Department.GroceryDryGoods && !gameProfile.tutorialGroceryDayOver)
    {
      StartCoroutine(CoroutineUtil.InvokeRealtime(OpenGroceryTutorial, tutorialOpenDelay));
    }
  }

  private bool CanAdvance()
  {
    GameProperties.DepartmentProperties properties = gameController.DepartmentProperties;
    // Promotion needs the controller's check, a valid promote department, and that department
    // listed in GameSettings.AvailableDepartments.
    return gameController.CheckCanAdvance() && 
           properties.promoteDepartment != Department.Invalid &&
           GameSettings.AvailableDepartments.Contains(properties.promoteDepartment);
  }
  private void OpenGroceryTutorial()
  {
    groceryDayOverTutorial.Open();
    // The flag is set as the popup opens, so later day-over screens skip the tutorial.
    gameProfile.tutorialGroceryDayOver = true;
  }

  private void OpenAdvancementScreen()
  {
    // Departments without a case here open no popup.
    switch (gameProfile.managingDepartment)
    {
      case Department.GroceryDryGoods: advancementGroceryPopup.Open(); break;
      case Department.LawnGarden: advancementLawnGardenPopup.Open(); break;
      case Department.Electronics: advancementElectronicsPopup.Open(); break;
      case Department.Apparel: advancementApparelPopup.Open(); break;
    }
  }

  private void RefreshDailyTasks()
  {
    taskPopulator.Clear();

    DailyRoutineData[] routines = gameController.DepartmentProperties.dailyRoutines;
    foreach (DailyRoutineData routine in routines)
    {
      RefreshDailyTask(routine.taskType);
    }
  }

  private void RefreshDailyTask(DailyTaskType taskType)
  {
    GameProfile.DailyTaskProgress progress = gameProfile.GetTaskProgress(taskType);
    // Tasks with no progress entry or a maximum of 0 get no row.
    if (progress != null && progress.max != 0)
    {
      DailyProgressDisplayItem display = taskPopulator.Get<DailyProgressDisplayItem>();
      display.Setup(taskType, progress);
    }
  }

  private bool IsEndCappedStocked(StoreSectionInfo endCap)
  {
    if (endCap.activityData == null)
    {
      return false;
    }

    // Stocked, its results, Reselect, a restocked reselection and Finalized all count as stocked
    // for the bonus. Any other state, or no activity data, does not.
    switch (endCap.activityData.activityState)
    {
      case StoreSectionActivityState.Stocked:
      case StoreSectionActivityState.ResultsPerforming:
      case StoreSectionActivityState.ResultsUnderperforming:
      case StoreSectionActivityState.ReStockedUnderperforming:
      case StoreSectionActivityState.Reselect:
      case StoreSectionActivityState.Finalized:
        return true;
    }
    return false;
  }

  public void OnAdvanceDay()
  {
    if (CanAdvance())
    {
      GameProperties.DepartmentProperties properties = gameController.DepartmentProperties;
      // Promotion returns early and replaces the normal day advance; in every other case
      // AdvanceDay runs.
      if (properties.promoteDepartment != Department.Invalid)
      {
        gameController.PromoteToDepartment(properties.promoteDepartment);
        return;
      }
    }

    gameController.AdvanceDay();
  }

  [SerializeField]
  private TextMeshProUGUI dayField = null,
                          weekField = null,
                          oscaField = null,
                          cffField = null,
                          salesField = null;

  [SerializeField]
  private DayGraphDisplay dayGraphDisplay = null;

  [SerializeField]
  private ContentPopulator taskPopulator = null;

  [System.Serializable]
  public struct BonusDisplay
  {
    public GameObject gameObject;
    public TextMeshProUGUI textField;
  }
  [SerializeField]
  private BonusDisplay[] bonusDisplays = null;

  /// <summary>
  /// {0} is the day's score and {1} the department target; both arrive already formatted as
  /// strings.
  /// </summary>
  [SerializeField]
  private string scoresFormat = "{0}% <color=#E0E0E0>/ <color=#FDB930>{1}%</color>";

  [SerializeField]
  private TutorialPopup groceryDayOverTutorial = null;

  [Header("Advancement")]
  [SerializeField]
  private TutorialPopup advancementGroceryPopup = null,
                        advancementLawnGardenPopup = null,
                        advancementElectronicsPopup = null,
                        advancementApparelPopup = null;

  [Header("Tutorials")]
  [SerializeField]
  private float tutorialOpenDelay = 0.75f;

  private GameController gameController;
  private GameProfile gameProfile;
}
