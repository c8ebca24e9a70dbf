/*
 * Writes the current day into a text field, either as a number or as a weekday name. Start waits
 * for the game controller and then calls the static SetTextField, which turns the day into a
 * zero-based index before using it. Weekday names are found through the department's work-day
 * list, which maps each game day to an entry in DayNames.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class DayDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textField;
    [SerializeField]
    private bool displayNumber;

    public static readonly string[] DayNames = new string[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
    public const string DefaultFormat = "{0}";

    [SerializeField]
    private string format = "Day {0}";

    private IEnumerator Start()
    {
        while (!Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        SetTextField(textField, Singleton<GameController>.Instance.Day, displayNumber, format);
    }

    /// <summary>
    /// The day is decremented first, so the number mode writes one less than the day passed in, and
    /// the name mode reads workDays from index 0.
    /// </summary>
    public static void SetTextField(TextMeshProUGUI textField, int day, bool displayNumber, string format = DefaultFormat)
    {
        day--;

        if (displayNumber)
        {
            textField.text = string.Format(format, day);
        }
        else
        {
            // For example, for day 1 this reads workDays[0]; if that holds 0 the text becomes
            // "Mon".
            textField.text = string.Format(format, DayNames[Singleton<GameController>.Instance.DepartmentProperties.workDays[day]]);
        }
    }
}
