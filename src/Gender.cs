using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// this is for the pronouns the player uses, not any sort of scale of mascuity/femininity
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum Gender
{
    /// <summary>
    /// JSON stores names. Male is the zero default.
    /// </summary>
    Male,
    Female
}
