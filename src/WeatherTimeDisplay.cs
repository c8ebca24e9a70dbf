/*
 * Shows one watering time slot: temperature, clock time, both watering instructions and the one
 * sky icon matching the slot's sky.
 */
using TMPro;
using UnityEngine;

public class WeatherTimeDisplay : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI tempatureText = null;
    [SerializeField] private TMPro.TextMeshProUGUI timeText = null;
    [SerializeField] private TMPro.TextMeshProUGUI matsText = null;
    [SerializeField] private TMPro.TextMeshProUGUI nonMatsText = null;

    [SerializeField] private GameObject clearSky = null;
    [SerializeField] private GameObject cloudySky = null;
    [SerializeField] private GameObject rainySky = null;

    public const string TempatureFormat = "{0}°";
    public const string TimeFormat = "Today at {0}";

    public void Set(WeatherWateringTimeData timeData)
    {
        tempatureText.text = string.Format(TempatureFormat, timeData.tempature);
        
        // wateringTime is minutes after midnight; e.g. 810 gives "Today at 1:30 PM", with the
        // AM/PM text taken from the current culture.
        var time = System.DateTime.Today.AddMinutes(timeData.wateringTime);
        timeText.text = string.Format(TimeFormat, time.ToString("h:mm tt"));

        matsText.text = timeData.matsInstruction;
        nonMatsText.text = timeData.nonMatsInstruction;

        SetSkyIcon(clearSky, WeatherSky.Clear, timeData.sky);
        SetSkyIcon(cloudySky, WeatherSky.Cloudy, timeData.sky);
        SetSkyIcon(rainySky, WeatherSky.Rainy, timeData.sky);
    }

    /// <summary>
    /// A missing icon is skipped; each present icon is shown only when its sky matches, so at most
    /// one of the three is active.
    /// </summary>
    private void SetSkyIcon(GameObject icon, WeatherSky iconSky, WeatherSky timeSky)
    {
        if (null != icon)
        {
            icon.SetActive(iconSky == timeSky);
        }
    }
}
