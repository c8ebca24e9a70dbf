/*
 * Looks up which skill and which minimum skill level each daily task type needs. Both tables are
 * public, static and not readonly, so other code can replace or edit them at run time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SkillResource
{
	public const int PlayerSkillLevel = -1;

	/// <summary>
	/// Types missing here, such as Lunch or AssistCurveBall, make GetSkill log a warning and return
	/// SkillType.INVALID.
	/// </summary>
	public static Dictionary<DailyTaskType, SkillType> TaskRequiredSkill = new Dictionary<DailyTaskType, SkillType> {
		{ DailyTaskType.CapBins, SkillType.BackRoom },
		{ DailyTaskType.Fillouts, SkillType.SalesFloor },
		{ DailyTaskType.GoBacks, SkillType.SalesFloor },
		{ DailyTaskType.InventoryOverstockBack, SkillType.BackRoom },
		{ DailyTaskType.InventoryOverstock, SkillType.BackRoom },
		{ DailyTaskType.PriceChanges, SkillType.SalesFloor },
		{ DailyTaskType.ScanFeatures, SkillType.SalesFloor },
		{ DailyTaskType.SectionWork, SkillType.SalesFloor },
		{ DailyTaskType.StockPicks, SkillType.SalesFloor },
		{ DailyTaskType.AsmTask, SkillType.SalesFloor },
		{ DailyTaskType.SalesFloorTask, SkillType.SalesFloor },
		{ DailyTaskType.Watering, SkillType.SalesFloor },
		{ DailyTaskType.Register, SkillType.Register },
		{ DailyTaskType.RegisterInitial, SkillType.Register },
		{ DailyTaskType.LargeItem, SkillType.SalesFloor },
		{ DailyTaskType.ProcessCVP, SkillType.SalesFloor },
		{ DailyTaskType.PlantDelivery, SkillType.SalesFloor },
		{ DailyTaskType.StockPlants, SkillType.SalesFloor },
		{ DailyTaskType.EnsureElectronics, SkillType.SalesFloor }
	};

	/// <summary>
	/// Only listed types override the default: Register needs 3, EnsureElectronics needs 1, and
	/// every other type, RegisterInitial included, needs 2.
	/// </summary>
	public const int DefaultRequiredSkillLevel = 2;
	public static Dictionary<DailyTaskType, int> TaskRequiredSkillLevel = new Dictionary<DailyTaskType, int> { 
		// Level 3
		{ DailyTaskType.Register, 3 },
		
		// Level 1
		{ DailyTaskType.EnsureElectronics, 1} 
	};

	/// <summary>
	/// TryGetValue makes an unknown type yield INVALID instead of throwing.
	/// </summary>
	public static SkillType GetSkill(DailyTaskType taskType) {
		SkillType skillType;

		if(TaskRequiredSkill.TryGetValue(taskType, out skillType)){
			return skillType;
		} else {
			Debug.LogWarning("Invalid task type: " + taskType);
			return SkillType.INVALID;
		}
	}

	/// <summary>
	/// Unlike GetSkill, an unlisted type logs nothing and simply gets the default.
	/// </summary>
	public static int GetSkillLevel(DailyTaskType taskType) {
		if(!TaskRequiredSkillLevel.ContainsKey(taskType)) {
			return DefaultRequiredSkillLevel;
		} else {
			return TaskRequiredSkillLevel[taskType];
		}
	}
}
