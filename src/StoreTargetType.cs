using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Types of store location a task can happen at
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum StoreTargetType
{
    /// <summary>
    /// INVALID is last, so an unset value reads as EndCap.
    /// </summary>
    EndCap,
    SaddleBag,
    Section,
    Bin,
    Feature,
    Aisle,
    WaterArea,
    Register,
    Display,
    INVALID
}
