/*
 * A ScriptableObject asset, created from the Create menu, that gathers the InteractionBlock for
 * each store task, curveball and spill interaction. Other code fetches a block by property or, for
 * many task types, by DailyTaskType through GetInteraction. Every field is set in the inspector
 * and is read-only in code; an unassigned field yields null.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ObleDor.Data;

[CreateAssetMenu(menuName = "Libary/TaskInteractionList", fileName = "TaskInteractionList")]
public class TaskInteractionList : Library<TaskInteractionList>
{
  /// <summary>
  /// The Header attributes only group the fields in the inspector.
  /// </summary>
  [Header("Section interaction")]
  [SerializeField]
  private InteractionBlock customerDefaultShelfInteraction;
  
  [SerializeField]
  private InteractionBlock changePricesInteraction;
  
  /// <summary>
  /// FormerlySerializedAs keeps values saved under the old name stockInteraction, so renaming this
  /// field does not lose the assigned block.
  /// </summary>
  [SerializeField, FormerlySerializedAs("stockInteraction")]
  private InteractionBlock stockPicksInteraction;
  
  [SerializeField]
  private InteractionBlock sectionWorkInteraction;
  
  [SerializeField]
  private InteractionBlock scanFeaturesInteraction;
  
  [SerializeField]
  private InteractionBlock asmTaskInteraction;
  
  [SerializeField]
  private InteractionBlock merchandisingStockInteraction;

  [SerializeField]
  private InteractionBlock filloutsInteraction;
  
  /// <summary>
  /// The associate variants of fillouts and go backs can be reached only through their properties,
  /// not through GetInteraction. The same holds for the watering, plant, merchandising, customer
  /// shelf, curveball and spill blocks.
  /// </summary>
  [SerializeField]
  private InteractionBlock associateFilloutsInteraction;

  /// <summary>
  /// Named without the Interaction suffix; it is exposed as the SalesFloorTask property and
  /// returned for DailyTaskType.SalesFloorTask.
  /// </summary>
  [SerializeField]
  private InteractionBlock salesFloorTask;

  [SerializeField]
  private InteractionBlock wateringInteraction;

  [SerializeField]
  private InteractionBlock processCvpInteraction;
  
  /// <summary>
  /// Both register task types share this block in GetInteraction.
  /// </summary>
  [SerializeField]
  private InteractionBlock registerInteraction;

  [SerializeField]
  private InteractionBlock goBacksInteraction;
  
  [SerializeField]
  private InteractionBlock associateGoBacksInteraction;
  
  [SerializeField]
  private InteractionBlock stockPlantsInteraction;
  
  [SerializeField]
  private InteractionBlock plantDeliveryTruckInteraction;
  
  /// <summary>
  /// Plant delivery has separate truck and patio blocks, and GetInteraction has no PlantDelivery
  /// case, so callers pick one through the properties.
  /// </summary>
  [SerializeField]
  private InteractionBlock plantDeliveryPatioInteraction;
  
  [SerializeField]
  private InteractionBlock ensureElectronicsInteraction;

  [Header("Curveballs")]
  [SerializeField]
  private InteractionBlock fallenAssistInteraction;

  [SerializeField]
  private InteractionBlock fallenAssistedInteraction;

  [Header("Spills")]
  [SerializeField]
  private InteractionBlock spillCleanInteraction;

  /// <summary>
  /// Spill guarding has separate water and dirt blocks alongside the cleaning block.
  /// </summary>
  [SerializeField]
  private InteractionBlock spillGuardWaterInteraction;

  [SerializeField]
  private InteractionBlock spillGuardDirtInteraction;

  /// <summary>
  /// Read-only accessors, one for each field; the values are assigned in the inspector.
  /// </summary>
  public InteractionBlock ChangePricesInteraction { get => changePricesInteraction; }
  public InteractionBlock StockPicksInteraction { get => stockPicksInteraction; }
  public InteractionBlock SectionWorkInteraction { get => sectionWorkInteraction; }
  public InteractionBlock ScanFeaturesInteraction { get => scanFeaturesInteraction; }
  public InteractionBlock AsmTaskInteraction { get => asmTaskInteraction; }
  public InteractionBlock MerchandisingStockInteraction { get => merchandisingStockInteraction; }
  public InteractionBlock FilloutsInteraction { get => filloutsInteraction; }
  public InteractionBlock AssociateFilloutsInteraction { get => associateFilloutsInteraction; }
  public InteractionBlock SalesFloorTask { get => salesFloorTask; }
  public InteractionBlock WateringInteraction { get => wateringInteraction; }
  public InteractionBlock FallenAssistInteraction { get => fallenAssistInteraction; }
  public InteractionBlock FallenAssistedInteraction { get => fallenAssistedInteraction; }
  public InteractionBlock ProcessCvpInteraction { get => processCvpInteraction; }
  public InteractionBlock RegisterInteraction { get => registerInteraction; }
  public InteractionBlock SpillCleanInteraction { get => spillCleanInteraction; }
  public InteractionBlock SpillGuardWaterInteraction { get => spillGuardWaterInteraction; }
  public InteractionBlock SpillGuardDirtInteraction { get => spillGuardDirtInteraction; }
  public InteractionBlock GoBacksInteraction { get => goBacksInteraction; }
  public InteractionBlock AssociateGoBacksInteraction { get => associateGoBacksInteraction; }
  public InteractionBlock StockPlantsInteraction { get => stockPlantsInteraction; }
  public InteractionBlock PlantDeliveryTruckInteraction { get => plantDeliveryTruckInteraction; }
  public InteractionBlock PlantDeliveryPatioInteraction { get => plantDeliveryPatioInteraction; }
  public InteractionBlock CustomerDefaultShelfInteraction { get => customerDefaultShelfInteraction;  }
  public InteractionBlock EnsureElectronicsInteraction { get => ensureElectronicsInteraction; }

  /// <summary>
  /// Register and RegisterInitial share one block. Types with no case, such as CapBins,
  /// InventoryOverstock, Watering or PlantDelivery, log a warning and return null, so callers must
  /// check the result. A handled type whose field is unassigned also returns null, but without a
  /// warning.
  /// </summary>
  public InteractionBlock GetInteraction(DailyTaskType taskType) {
      switch (taskType) {
        case DailyTaskType.Fillouts: return filloutsInteraction;
        case DailyTaskType.SectionWork: return sectionWorkInteraction;
        case DailyTaskType.ScanFeatures: return scanFeaturesInteraction;
        case DailyTaskType.PriceChanges: return changePricesInteraction;
        case DailyTaskType.StockPicks: return stockPicksInteraction;
        case DailyTaskType.AsmTask: return asmTaskInteraction;
        case DailyTaskType.SalesFloorTask: return salesFloorTask;
        case DailyTaskType.ProcessCVP: return processCvpInteraction;
        case DailyTaskType.GoBacks: return goBacksInteraction;
        case DailyTaskType.Register:
        case DailyTaskType.RegisterInitial:
          return registerInteraction;
        case DailyTaskType.StockPlants: return stockPlantsInteraction;
        case DailyTaskType.EnsureElectronics: return ensureElectronicsInteraction;
        default:
        Debug.LogWarning($"Unsupported task: {taskType}");
        return null;
    }
  }
}
