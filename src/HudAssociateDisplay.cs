/*
 * Shows one associate's portrait and current task on the HUD, with a fill bar for task progress.
 * Set binds the associate and draws once, then LateUpdate redraws every frame. Each frame it shows
 * one of three things: a curve-ball icon if the associate has slipped, the associate's own task,
 * or the task of the trainee the associate is training.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

public class HudAssociateDisplay : MonoBehaviour
{
    [SerializeField] private Image csrIcon;

    [SerializeField] private GameObject taskRoot;
    [SerializeField] private Image taskIcon;
    [SerializeField] private Image taskFill;

    /// <summary>
    /// Last task type drawn, so SetIcon looks up a new sprite only when the task type changes.
    /// </summary>
    private DailyTaskType currentTaskIcon;
    private AssociateData associateData;
    private AssociateData trainee;


    public void Set(AssociateData associateData)
    {
        gameObject.SetActive(true);
        this.associateData = associateData;
        csrIcon.sprite = associateData.GetIcon();

        Refresh(associateData.taskData);
    }

    /// <summary>
    /// Register tasks always show an empty fill. A null task hides the whole task group, and
    /// SetIcon shows it again once a task returns.
    /// </summary>
    private void Refresh(TaskData taskData)
    {
        if (null != taskData)
        {
            SetIcon(taskData.taskType);

            if (DailyTaskType.Register != taskData.taskType)
            {
                taskFill.fillAmount = taskData.PercentComplete;
            }
            else
            {
                taskFill.fillAmount = 0;
            }
        }
        else
        {
            taskRoot.SetActive(false);
        }
    }

    private void SetIcon(DailyTaskType taskType)
    {
        taskRoot.SetActive(true);

        if (currentTaskIcon != taskType)
        {
            currentTaskIcon = taskType;
            taskIcon.sprite = Singleton<GameController>.Instance.TaskIconResource.GetSprite(currentTaskIcon);
        }
    }

    private void LateUpdate()
    {
        // Set must run before the first LateUpdate, because associateData is read here without a
        // check.
        if (associateData.slipped)
        {
            SetIcon(DailyTaskType.AssistCurveBall);
            taskFill.fillAmount = 0f;
        }
        else if (string.IsNullOrEmpty(associateData.traineeId))
        {
            Refresh(associateData.taskData);
            trainee = null;
        }
        else
        {
            // The trainee is looked up once and stays cached until traineeId becomes empty, which
            // clears it.
            if (null == trainee)
            {
                trainee = Singleton<GameSceneManager>.Instance.GetAssociate(associateData.traineeId).AssociateData;
            }

            Refresh(trainee.taskData);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnOpenInformation()
    {
        Singleton<GameSceneManager>.Instance.AssociateInformationUI.Open(associateData);
    }
}
