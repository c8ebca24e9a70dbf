/*
 * Lists the daily task kinds. StringEnumConverter writes them to JSON by name, so renaming a
 * member changes the stored text and old names no longer read back.
 */
using ObleDor.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// All of the possible daily task types
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum DailyTaskType
{
    /// <summary>
    /// INVALID has value zero, the default for an unset task type.
    /// </summary>
    INVALID,
    Fillouts,
    SectionWork,
    InventoryOverstockBack,
    InventoryOverstock,
    CapBins,
    PriceChanges,
    ScanFeatures,
    StockPicks,
    GoBacks,
    AsmTask,
    SalesFloorTask,
    Watering,
    Register,
    RegisterInitial,
    LargeItem,
    AssistCurveBall,
    ProcessCVP,
    Lunch,
    StockMerchandising,
    PlantDelivery,
    StockPlants,
    EnsureElectronics
}
