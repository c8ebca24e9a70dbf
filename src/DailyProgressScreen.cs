/*
 * Handheld screen that refreshes the daily progress display on every transition in and returns to
 * the main menu.
 */
using UnityEngine;

public class DailyProgressScreen : HandheldScreen
{
  public override string ScreenName { get { return DialyProgressScreenName; } }
  public override bool CanReturn { get { return true;} }

  public override void TransitionIn()
  {
    base.TransitionIn();
    progressDisplay.Refresh();
  }

  public override void Return()
  {
    handheldUI.Open("mainMenu");
  }

  [SerializeField]
  private DailyProgressDisplay progressDisplay = null;

  public const string DialyProgressScreenName = "dailyProgress";
}
