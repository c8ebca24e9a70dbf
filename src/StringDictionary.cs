/*
 * Keeps fixed display text for skills and daily task types, along with shared labels and number
 * format strings.
 */
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

public static class StringDictionary
{
	public const string PlayerID = "Player";
	public const string AssignText = "Assign";
	public const string CancelText = "Cancel";

	/// <summary>
	/// Indexes the table directly, so a missing key such as SkillType.INVALID throws
	/// KeyNotFoundException.
	/// </summary>
	public static string GetSkillString(SkillType skillType) {
		return skillStrings[skillType];
	}

	/// <summary>
	/// Task types work the same way: LargeItem or Lunch has no entry and throws. Register and
	/// RegisterInitial share one label.
	/// </summary>
	public static string GetTasksString(DailyTaskType dailyTaskType) {
		return taskStrings[dailyTaskType];
	}

	private static readonly Dictionary<SkillType, string> skillStrings = new Dictionary<SkillType, string> {
		{ SkillType.BackRoom, "Back Room" },
		{ SkillType.SalesFloor, "Sales Floor" },
		{ SkillType.Register, "Cash Register" }
	};

	private static readonly Dictionary<DailyTaskType, string> taskStrings = new Dictionary<DailyTaskType, string> {
		{ DailyTaskType.CapBins, "Cap Bins" },
		{ DailyTaskType.Fillouts, "Fill Outs" },
		{ DailyTaskType.InventoryOverstockBack, "Inventory Overstock"},
		{ DailyTaskType.InventoryOverstock, "Inventory Overstock" },
		{ DailyTaskType.PriceChanges, "Price Changes" },
		{ DailyTaskType.ScanFeatures, "Scan Features" },
		{ DailyTaskType.SectionWork, "Section Work" },
		{ DailyTaskType.StockPicks, "Stock Picks" },
		{ DailyTaskType.GoBacks, "Go Backs" },
		{ DailyTaskType.AsmTask, "ASM Note" },
		{ DailyTaskType.SalesFloorTask, "Misc." },
		{ DailyTaskType.Watering, "Water & Cull" },
		{ DailyTaskType.Register, "Register" },
		{ DailyTaskType.RegisterInitial, "Register" },
		{ DailyTaskType.ProcessCVP, "Process CVP" },
		{ DailyTaskType.PlantDelivery, "Plants Delivery" },
		{ DailyTaskType.StockPlants, "Stock Plants" },
		{ DailyTaskType.EnsureElectronics, "Check Electronics" }
	};

	/// <summary>
	/// N1 gives one decimal with group separators; for example, 1234.56 becomes 1,234.6 in an
	/// English culture.
	/// </summary>
	public const string ScoreFormat = "N1";
	/// <summary>
	/// Has positive, negative and zero sections: 2.5 becomes +2.5, -1.2 stays -1.2, 0 becomes 0,
	/// and 0.5 becomes +.5 because # drops the leading zero.
	/// </summary>
	public const string SalesScoreFormat = "+#.0;-#.0;0";
}
