using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Describes what "equipment" the player is holding in their hand.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum EquipmentState
{
    /// <summary>
    /// The numbers are explicit, but the converter writes names to JSON.
    /// </summary>
    None = 0,
    Basket = 1,
    Cart = 2,
    Mop = 3,
    LCart = 4,
    Broom = 5
}
