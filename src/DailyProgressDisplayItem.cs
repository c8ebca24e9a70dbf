using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObleDor.Data;

/// <summary>
/// Daily progress display item.
/// </summary>
public class DailyProgressDisplayItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private TextMeshProUGUI taskText;
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private TextMeshProUGUI percentText;

    /// <summary>
    /// Setup daily progress item.
    /// </summary>
    public void Setup(DailyTaskType taskType, GameProfile.DailyTaskProgress taskProgress)
    {
        Setup(taskType, taskProgress.Percent);
    }

    /// <summary>
    /// Setup daily progress item.
    /// </summary>
    public void Setup(DailyTaskType taskType, float progress)
    {
        // Image & text.
        icon.sprite = Singleton<GameController>.Instance.TaskIconResource.GetSprite(taskType);
        taskText.text = StringDictionary.GetTasksString(taskType);

        // Progress Bar.
        progressBar.value = progress;

        // Percent
        percentText.text = string.Format("{0:N0}%", progress * 100.0f);
    }
}
