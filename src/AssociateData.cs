/*
 * Holds one associate's saved state, such as identity, look, skills, position, lunch status and
 * current task, plus the rules that read and change it. Skills live in a dictionary keyed by skill
 * type, and each task method replaces taskData with a new TaskData whose end time may be stretched
 * by the skill's extra time from GameProperties. Lunch runs as a task: GoToLunch starts it and
 * CheckLunchFinished ends it once game time reaches its end, telling the linked AssociateCharacter
 * when there is one. NewDay clears the daily flags and the task.
 */
using ObleDor.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssociateData
{
	public string             guid;
	public string             name;
	public BodyData           bodyData;
	public string             iconId;
	public int                lunchTime;

	public Gender             gender;

	public Vector3            position = Vector3.zero;
	public Vector3            forward  = Vector3.zero;

	public GameScene location;

	public Dictionary<SkillType, SkillData> skills = new Dictionary<SkillType, SkillData>();

	public bool               slipped;
	public bool               hadLunch;
	public TaskData           taskData;
	public DailyAssignment assignment;
	public string             traineeId;
	public List<int>          daysWorking;

	/// <summary>
	/// Link to the scene character; it is not serialized, so it stays null until something assigns
	/// it.
	/// </summary>
	[NonSerialized] public AssociateCharacter associateCharacter;
	public                 bool               initSpawn  = true;
	public                 bool               isWorking  = true;

	public AssociateData() { }

	/// <summary>
	/// Copies another associate under a fresh 32-character guid with dashes removed, building new
	/// body data, a new SkillData for each skill and a new working-days list, while task,
	/// assignment, trainee, location, slip and lunch flags keep their defaults. other.daysWorking
	/// must not be null, since the List constructor throws on a null source.
	/// </summary>
	public AssociateData(AssociateData other)
	{
		guid        = Guid.NewGuid().ToString().Replace("-", string.Empty);
		name        = other.name;
		bodyData    = new BodyData(other.bodyData);
		gender      = other.gender;

		// create a new skills for each skill in the other
		foreach (var skillPair in other.skills)
			skills.Add(skillPair.Key, new SkillData(skillPair.Value));
		
		position    = other.position;
		forward     = other.forward;

		daysWorking = new List<int>(other.daysWorking);

		iconId      = other.iconId;
		lunchTime   = other.lunchTime;
	}

	[JsonIgnore]
	public bool HasTask { get { return (null != taskData); } }

	[JsonIgnore]
	public bool IsTaskInterruptable
	{
		get
		{
			// No task counts as interruptable.
			if (null == taskData) return true;

			return taskData.IsInterruptable;
		}
	}

	[JsonIgnore]
	public bool AvailableForTask
	{
		get
		{
			// Check if the associate is available for calling away
			bool available = (null == taskData || taskData.IsInterruptable) &&
			                 string.IsNullOrEmpty(traineeId) &&
			                 !slipped;

			bool associateIsWorking = true;

			// With associateIsWorking fixed at true, this also needs isWorking true; so the
			// associate is free only with no task or an interruptable one, no trainee, no slip,
			// and while working.
			return available && (associateIsWorking == isWorking);
		}
	}

	[JsonIgnore] public bool NeedsLunch  { get { return ( ! hadLunch); } }
	[JsonIgnore] public bool OnLunch     { get { return (null != taskData) && (DailyTaskType.Lunch == taskData.taskType); } }
	[JsonIgnore] public DailyTaskType CurrentTaskType
	{
		get
		{
			return (null == taskData) ? DailyTaskType.INVALID : taskData.taskType;
		}
	}

	public void NewDay()
	{
		initSpawn  = true;
		assignment = DailyAssignment.None;
		hadLunch   = false;

		RemoveTask();
	}

	public bool GetSkill(SkillType skillType, out SkillData retSkillData)
	{
		return skills.TryGetValue(skillType, out retSkillData);
	}

	public void AddSkill(SkillData skillData)
	{
		// INVALID skills are dropped silently; Dictionary.Add throws if the skill type is already
		// present.
		if (skillData.SkillType != SkillType.INVALID)
			skills.Add(skillData.SkillType, skillData);
	}

	public void AddSkill(SkillType skillType, int level, int xp)
	{
		if (skillType != SkillType.INVALID)
			skills.Add(skillType, new SkillData(skillType, level, xp));
	}

	public int GetSkillLevel(SkillType skillType)
	{
		if (GetSkill(skillType, out SkillData skillData))
			return skillData.Level;

		// A missing skill is treated as level 1 after a warning, so callers always get a usable
		// level.
		Debug.LogWarning($"Associate \"{name}\" does not have skill \"{skillType.ToString()}.\"");
		return 1;
	}

	public int GetSkillLevel(DailyTaskType taskType)
	{
		// The task is mapped to its skill first, so a task whose skill the associate lacks also
		// yields 1.
		return GetSkillLevel(SkillResource.GetSkill(taskType));
	}

	public int GetAdditionalTime(DailyTaskType taskType)
	{
		SkillType skillType = SkillResource.GetSkill(taskType);

		if (GetSkill(skillType, out SkillData skillData))
			return GameProperties.Instance.skillLevelAdditionalTime[skillData.Level - 1];

		// Without the skill there is no extra time.
		return 0;
	}

	public int GetAdditionalTime(SkillType skillType)
	{
		if (GetSkill(skillType, out SkillData skillData))
			return GameProperties.Instance.skillLevelAdditionalTime[skillData.Level - 1];

		return 0;
	}

	public void AddTask(DailyTaskType taskType, StoreSection section, int completionTime)
	{
		// completionTime is passed through as the end time, with only the skill's extra time
		// added.
		taskData = new TaskData(section.ID, StoreTargetType.Section,
		                        GameTime.Time, completionTime + GetAdditionalTime(taskType),
		                        taskType);
	}

	public void AddTask(DailyTaskType taskType, StoreFrontAisle aisle, int completionTime)
	{
		taskData = new TaskData(aisle.ID, StoreTargetType.Aisle,
		                        GameTime.Time, completionTime + GetAdditionalTime(taskType),
		                        taskType);
	}

	public void AddTask(StoreSection section, SalesFloorTask salesFloorTask)
	{
		// The end time is built from now: at time 100 with a 30-unit task and 5 extra, completion
		// is 135.
		taskData = new TaskData(section.ID, StoreTargetType.Section,
		                        GameTime.Time, GameTime.Time + salesFloorTask.time + GetAdditionalTime(DailyTaskType.SalesFloorTask),
		                        DailyTaskType.SalesFloorTask);
	}

	public void AddTask(BackStockSection bin, SalesFloorTask salesFloorTask)
	{
		taskData = new TaskData(bin.ID, StoreTargetType.Bin,
		                        GameTime.Time, GameTime.Time + salesFloorTask.time + GetAdditionalTime(DailyTaskType.SalesFloorTask),
		                        DailyTaskType.SalesFloorTask);
	}

	public void AddTask(StoreFrontAisle aisle, SalesFloorTask salesFloorTask)
	{
		taskData = new TaskData(aisle.ID, StoreTargetType.Aisle,
		                        GameTime.Time, GameTime.Time + salesFloorTask.time + GetAdditionalTime(DailyTaskType.SalesFloorTask),
		                        DailyTaskType.SalesFloorTask);
	}

	public void AddLargeItemTask()
	{
		// Completion is 0; this method sets no time-based end.
		taskData = new TaskData(null, StoreTargetType.INVALID,
                                GameTime.Time, 0, DailyTaskType.LargeItem);
	}

	public void AddTask(WateringScheduledData scheduleData)
	{
		taskData = new TaskData(null, StoreTargetType.WaterArea,
		                        GameTime.Time, GameTime.Time + scheduleData.ticks,
		                        DailyTaskType.Watering);
	}

	public void AddAssistTask(Character character)
	{
		taskData = new TaskData(character.ID, StoreTargetType.INVALID,
		                        GameTime.Time, 0,
		                        DailyTaskType.AssistCurveBall);
	}

	public void AddRegisterTask(RegisterHandler register, int completionTime, DailyTaskType registerType)
	{
		taskData = new TaskData(register.GUID, StoreTargetType.Register,
		                        GameTime.Time, completionTime,
		                        registerType);
	}

	public void AddGoBacksTask(int completionTime)
	{
		taskData = new TaskData(null, StoreTargetType.INVALID, 
		                        GameTime.Time, completionTime,
		                        DailyTaskType.GoBacks);
	}

	public void AddPlantDelivery(int startTime, int completionTime)
	{
		taskData = new TaskData(null, StoreTargetType.INVALID,
		                        startTime, completionTime,
		                        DailyTaskType.PlantDelivery);
		// Marked started at once, as GoToLunch also does; the other task methods here do not set
		// it.
		taskData.started = true;
	}

	public void AddStockPlants(int completionTime)
	{
		taskData = new TaskData(null, StoreTargetType.WaterArea,
		                        GameTime.Time, completionTime,
		                        DailyTaskType.StockPlants);
	}

	public void AddEnsureElectronicsTask(int completionTime)
	{
		taskData = new TaskData(null, StoreTargetType.INVALID,
		                        GameTime.Time, completionTime,
		                        DailyTaskType.EnsureElectronics);
	}

	public void RemoveTask()
	{
		taskData = null;
	}

	public bool AddXp(SkillType skillType, int xp)
	{
		// An existing skill reports whatever AddXP returns.
		if (GetSkill(skillType, out SkillData skillData))
			return skillData.AddXP(xp);

		//create it at level 1 if it doesn't exist
		AddSkill(skillType, 1, xp);

		// A skill created here starts at level 1 holding the xp and always reports false.
		return false;
	}

	public void TrainSkill(SkillType skillType)
	{
		// A missing skill is ignored, not created.
		if (GetSkill(skillType, out SkillData skillData))
		{
			Debug.Log($"{name} is now trained in {skillType}");
			skillData.Train();
		}
	}

	public Sprite GetIcon()
	{
		return Singleton<CSRIconResource>.Instance.GetIcon(iconId);
	}

	public void GoToLunch()
	{
		// Lunch lasts 60 game time units from now.
		taskData = new TaskData(null, StoreTargetType.INVALID,
		                        GameTime.Time, GameTime.Time + 60,
		                        DailyTaskType.Lunch);
		taskData.started = true;
		AddMessage(GameProperties.Instance.associateGoingToLunch);

		if (null != associateCharacter)
			associateCharacter.GoToLunch();
	}
	
	public bool CheckLunchFinished()
	{
		// The >= check ends lunch on the tick that reaches its completion time.
		if (OnLunch && (GameTime.Time >= taskData.completionTime))
		{
			hadLunch = true;
			AddMessage(GameProperties.Instance.associateBackLunch);
			RemoveTask();

			// With no character linked, initSpawn is set instead of notifying one.
			if (null != associateCharacter)
				associateCharacter.LunchFinished();
			else
				initSpawn = true;
		}

		// True both when lunch just ended and when it ended earlier; false before lunch and while
		// on it.
		return hadLunch;
	}

	public void AddMessage(string message)
	{
		// Messages are dropped when no GameSceneManager is active.
		if (Singleton<GameSceneManager>.IsActive)
			Singleton<GameSceneManager>.Instance.AddMessage(this, message, MessageUIType.Neutral);
	}

	public void TimeUpdated()
	{
		// Forwarded only when a task exists.
		if (null != taskData)
			taskData.TimeUpdated();
	}
}
