using ObleDor.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Which kind of assignment needs to happen on behalf of the associate
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum DailyAssignment
{
    /// <summary>
    /// JSON stores member names, so renaming a member breaks existing data.
    /// </summary>
    None,
    Register,
    RegisterLunch,
    Watering,
}
