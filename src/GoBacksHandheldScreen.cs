/*
 * Handheld screen for the go-backs task: Open stores the handler and puts the department's
 * go-backs clock time into the button label. OnDoGoBacks gives the scene manager two delegates
 * using that handler: one makes the player do go-backs, the other assigns them to an associate.
 */
using UnityEngine;
using TMPro;

public class GoBacksHandheldScreen : HandheldScreen
{
  public override string ScreenName { get { return HandheldName; } }

  public void OnDoGoBacks()
  {
    gameSceneManager.PerformTask(DailyTaskType.GoBacks, PlayerDoGoBacks, AssociateDoGoBacks);
    Close();
  }

  private void PlayerDoGoBacks()
  {
    gameSceneManager.PlayerTaskHandler.DoGoBacks(goBacksHandler);
  }

  private void AssociateDoGoBacks(AssociateCharacter associate, bool receivingTraining)
  {
    associate.AssignGoBacks(goBacksHandler);
  }

  public void Open(GoBacksHandler goBackHandler)
  {
    goBacksHandler = goBackHandler;

    buttonText.text = string.Format(gameProperties.goBacksButtonText, gameController.DepartmentProperties.departmentTaskTimes.goBacksClockTime);

    handheldUI.Open(this);
  }

  [SerializeField]
  private TextMeshProUGUI buttonText = null;

  public const string HandheldName = "goBacks";

  private GoBacksHandler goBacksHandler;
}
