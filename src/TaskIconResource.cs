/*
 * Holds the inspector-assigned task icons and maps each daily task type to one of them. Some task
 * types share a sprite, and two curve-ball icons are also exposed through properties.
 */
using UnityEngine;

public class TaskIconResource : MonoBehaviour {

	[Header("Tasks")]

	[SerializeField]
	private Sprite capBin;

	[SerializeField]
	private Sprite fillouts;

	[SerializeField]
	private Sprite inventoryOverstock;

	[SerializeField]
	private Sprite priceChanges;

	[SerializeField]
	private Sprite scanFeatures;

	[SerializeField]
	private Sprite sectionWork;

	[SerializeField]
	private Sprite stockPicks;

	[SerializeField]
	private Sprite goBacks;

	[SerializeField]
	private Sprite asmNote;

	[SerializeField]
	private Sprite salesFloorTask;

	[SerializeField]
	private Sprite wateringTask;

	[SerializeField]
	private Sprite registerTask;

	[SerializeField]
	private Sprite cvpPlants;

	[SerializeField]
	private Sprite plantsDelivery;

	[SerializeField]
	private Sprite stockPlants;

	[SerializeField]
	private Sprite ensureElectronics;

	[Header("Curve Balls")]

	[SerializeField]
	private Sprite largeItemIcon;
	/// <summary>
	/// Also returned by GetSprite for DailyTaskType.LargeItem.
	/// </summary>
	public Sprite LargeItemIcon { get { return largeItemIcon; } }

	[SerializeField]
	private Sprite fallenIcon;

	/// <summary>
	/// Also returned by GetSprite for DailyTaskType.AssistCurveBall.
	/// </summary>
	public Sprite FallenIcon { get { return fallenIcon; } }

	[Header("Misc.")]

	[SerializeField]
	private Sprite lunchIcon;

	/// <summary>
	/// InventoryOverstockBack and InventoryOverstock share one icon, as do Register and
	/// RegisterInitial. An unassigned field returns null without any warning.
	/// </summary>
	public Sprite GetSprite(DailyTaskType dailyTaskType) {
		switch (dailyTaskType) {
		case DailyTaskType.CapBins:
			return capBin;
		case DailyTaskType.Fillouts:
			return fillouts;
		case DailyTaskType.InventoryOverstockBack:
		case DailyTaskType.InventoryOverstock:
			return inventoryOverstock;
		case DailyTaskType.PriceChanges:
			return priceChanges;
		case DailyTaskType.ScanFeatures:
			return scanFeatures;
		case DailyTaskType.SectionWork:
			return sectionWork;
		case DailyTaskType.StockPicks:
			return stockPicks;
		case DailyTaskType.GoBacks:
			return goBacks;
		case DailyTaskType.AsmTask:
			return asmNote;
		case DailyTaskType.SalesFloorTask:
			return salesFloorTask;
		case DailyTaskType.Watering:
			return wateringTask;
		case DailyTaskType.Register:
		case DailyTaskType.RegisterInitial:
			return registerTask;
		case DailyTaskType.ProcessCVP:
			return cvpPlants;
		case DailyTaskType.Lunch:
			return lunchIcon;
		case DailyTaskType.LargeItem:
			return largeItemIcon;
		case DailyTaskType.AssistCurveBall:
			return fallenIcon;
		case DailyTaskType.PlantDelivery:
			return plantsDelivery;
		case DailyTaskType.StockPlants:
			return stockPlants;
		case DailyTaskType.EnsureElectronics:
			return ensureElectronics;
		// Any task type not listed above logs a warning and yields null, so callers must handle a
		// null sprite.
		default:
			Debug.LogWarning ("No icon for task: " + dailyTaskType);
			return null;
		}
	}
}
