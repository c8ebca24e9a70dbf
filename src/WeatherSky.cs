/// <summary>
/// A list the major types of weather in the game world.
/// </summary>
public enum WeatherSky
{
    /// <summary>
    /// Clear is zero, the default sky.
    /// </summary>
    Clear,
    Cloudy,
    Rainy
}
