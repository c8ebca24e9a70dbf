/*
 * Weather popup for the current day: on open it names the work day, fills one WeatherTimeDisplay
 * per watering time, and shows who is assigned to watering, or the assign button when nobody is.
 * Closing reports to GameSceneManager, and OnAssignTask opens the assignment screen.
 */
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class WeatherScheduleUI : SimplePopup
{
    /// <summary>
    /// Monday-first, indexed 0 to 6 by the values in workDays.
    /// </summary>
    public static readonly string[] FullDayNames = new string[] { 
        "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday"
    };

    [SerializeField] private TextMeshProUGUI dayText = null;
    [SerializeField] private TextMeshProUGUI todaysWeatherText = null;
    [SerializeField] private WeatherTimeDisplay[] timeDisplays = null;
    [SerializeField] private GameObject assignedButton = null;
    [SerializeField] private TextMeshProUGUI assignedTextField = null;

    private const string AssignedFormat = "<b>Assigned:</b> {0}";
    private const string PlayerName = "DM";

    public override void Open()
    {
        base.Open();

        var gameProfile = Singleton<GameController>.Instance.GameProfile;
        WeatherData data = gameProfile.weatherData;

        // profile.day is 1-based; day 1 maps to workDays[0]. The clamp's upper bound is the
        // last index of workDays, which holds indexes into FullDayNames.
        var dayIndex = Mathf.Clamp(gameProfile.day - 1, 0, Singleton<GameController>.Instance.DepartmentProperties.workDays.Length - 1);
        // E.g. day 3 with five work days reads workDays[2]; day 9 is clamped to workDays[4].
        dayText.text = FullDayNames[Singleton<GameController>.Instance.DepartmentProperties.workDays[dayIndex]];

        var timeData = data.timeData;
        int i = 0;
        // timeData must not hold more entries than there are timeDisplays; unused displays after
        // the last entry are hidden.
        foreach(var td in timeData)
        {
            timeDisplays[i].Set(td);
            i++;
        }

        for(; i < timeDisplays.Length; i++)
        {
            timeDisplays[i].gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(gameProfile.wateringAssignedId))
        {
            // The id "Player" stands for the player, shown as PlayerName; any other id is looked
            // up as an associate.
            if ("Player" == gameProfile.wateringAssignedId)
            {
                assignedTextField.text = string.Format(AssignedFormat, PlayerName);
            }
            else
            {
                AssociateData associateData;
                gameProfile.GetAssociateById(gameProfile.wateringAssignedId, out associateData);
                assignedTextField.text = string.Format(AssignedFormat, associateData.name);
            }
            // Once someone is assigned, the button is replaced by their name.
            assignedButton.SetActive(false);
            assignedTextField.gameObject.SetActive(true);
        }
        else
        {
            assignedButton.SetActive(true);
            assignedTextField.gameObject.SetActive(false);
        }
    }

    public override void Close()
    {
        base.Close();
        Singleton<GameSceneManager>.Instance.PopupFinished(this);
    }

    public void OnAssignTask()
    {
        Singleton<GameSceneManager>.Instance.OpenWateringAssignment();
        Close();
    }
}
