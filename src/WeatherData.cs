public class WeatherData
{
    public float weight;
    public string todaysWeather;
    public WeatherWateringTimeData[] timeData;
}

public class WeatherWateringTimeData
{
    public WeatherSky sky;
    public int tempature;
    public int wateringTime;  // on the hour
    /// <summary>
    /// For example, with 20 ticks to an hour, ticks of 60 means three hours.
    /// </summary>
    public int ticks;  // 20s is 1 hour
    public int penaltyTicks;  // 30s is 4 hours
    public string matsInstruction;
    public string nonMatsInstruction;
}

public class WateringScheduledData
{
    public int wateringTime;

    public int ticks;  // Can be modified from weather needing more/less time

    public WateringScheduledData()
    {
        wateringTime = 0;
        ticks = 0;
    }

    public WateringScheduledData(WeatherWateringTimeData timeData, bool penalty, int additionalTime)
    {
        wateringTime = timeData.wateringTime;
        // additionalTime is added only under penalty; the normal tick count is used as it is.
        ticks = penalty ? timeData.penaltyTicks + additionalTime : timeData.ticks;
    }
}
