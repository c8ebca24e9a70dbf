using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Different skills the player may have, also used for certain tutorial bits
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum SkillType
{
    /// <summary>
    /// INVALID is last, so an unset value reads as Register.
    /// </summary>
    Register,
    SalesFloor,
    BackRoom,
    INVALID,
}
