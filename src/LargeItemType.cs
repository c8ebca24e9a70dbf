using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// What size of Large Item are we talking about
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum LargeItemType
{
    /// <summary>
    /// Invalid is zero. JSON stores names, so renaming a member breaks data.
    /// </summary>
    Invalid,
    HeavyItem,
    TV
}
