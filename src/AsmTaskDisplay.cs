/*
 * One row in the task list: Display binds a task and shows its note and display flag, and the
 * toggle handler writes a changed flag back to that task and sends "recheckIndicators".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AsmTaskDisplay : MonoBehaviour
{
  public void Display(AsmTask task)
  {
    this.task = task;

    noteText.text = task.details.note;
    displayToggle.isOn = task.display;
  }

  public void OnToggleDisplay()
  {
    if (displayToggle.isOn != task.display)
    {
      task.display = displayToggle.isOn;
      ObleDor.Data.Singleton<GameSceneManager>.Instance.EventManager.SendEvent("recheckIndicators");
    }
  }

  [SerializeField]
  private TextMeshProUGUI noteText = null;

  [SerializeField]
  private Toggle displayToggle = null;

  private AsmTask task;
}
