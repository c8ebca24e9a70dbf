using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// The scenes of the game.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum GameScene
{
    /// <summary>
    /// JSON stores names. MainMenu is the zero default.
    /// </summary>
    MainMenu,
    GroceryDryGoods,
    BackRoom,
    LawnGarden,
    Electronics,
    Apparel,
    Registers
}
