/*
 * Drives an associate through multi-step tasks: fillouts, watering, go backs, stocking plants and
 * ensuring electronics. Each one first moves the associate to a target, then on arrival marks the
 * task started and calls the base DoMultipleAction with the task's end time, a pass count, an
 * interaction, a target picker, GetNextActionTime for pacing and per-pass and finish callbacks; go
 * backs first waits hidden. The finish callbacks end the task through
 * AssociateCharacter.FinishTask and clear leftover state. Task data comes from the associate's
 * AssociateData, so Init must run before any task starts.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

[RequireComponent(typeof(AssociateCharacter))]
public class AssociateTaskHandler : BaseTaskHandler
{
	/// <summary>
	/// Game time units the associate stays hidden after reaching the go-backs target before passes
	/// begin.
	/// </summary>
	[SerializeField] protected int goBacksVanishedTime   = 2;
	/// <summary>
	/// Fraction of each computed pass length used as the action time.
	/// </summary>
	[SerializeField]           float actionScaleFactor = 0.8f;

	AssociateCharacter associate;
	AssociateData      associateData;

	public override Character Character { get { return associate; } }
	TaskData TaskData { get { return associateData.taskData; } }

	int   taskTime;
	float taskLength;

	InteractionHandler interactionHandler;
	StoreFrontAisle fillOutAisle;

	/// <summary>
	/// Falls back to the current time when there is no task.
	/// </summary>
	int CompletionTime
	{
		get
		{
			if (null != TaskData)
				return TaskData.completionTime;

			return GameTime.Time;
		}
	}

	public override void Init()
	{
		base.Init();
		associate = GetComponent<AssociateCharacter>();
		associateData = associate.AssociateData;
		associate.InteractionBrain.actionTimeIsRealtime = false;
	}

	protected override void OnAssistFinished()
	{
		base.OnAssistFinished();
		associate.FinishTask();
	}

	/// <summary>
	/// Spreads the time left evenly across the remaining passes: completion 120 at time 100 with
	/// timeRate 2 and 4 passes gives taskLength 20 * 2 / 4 = 10 and returns 8. Both values are
	/// clamped to at least 1, so an overdue task or zero passes neither divides by zero nor goes
	/// negative.
	/// </summary>
	float GetNextActionTime(int remaining)
	{
		remaining = Mathf.Max(remaining, 1);
		int myTime = Mathf.Max(TaskData.completionTime - GameTime.Time, 1);
		taskLength =  myTime * gameProperties.timeRate / remaining;

		return taskLength * actionScaleFactor;
	}

	#region fill outs

	public void BeginFillouts()
	{
		if (null == associateData || null == associateData.taskData)
		{
			Debug.LogError("No associate or task data", associate);
			return;
		}

		// The task's targetId names the aisle to fill out.
		fillOutAisle = gameSceneManager.GetStoreFrontAisle(TaskData.targetId);

		if (null == fillOutAisle)
		{
			Debug.LogError($"Could not find aisle: {TaskData.targetId}");
			return;
		}

		associate.Move(fillOutAisle.InteractableArea, OnStartedFillouts);
		fillOutAisle.CheckIndicator();
	}

	void OnStartedFillouts()
	{
		associateData.taskData.started = true;
		// Sets taskTime and taskLength from the fillouts skill level; GetNextActionTime also
		// writes taskLength when it runs.
		gameController.GetFillOutsTimes(associateData.GetSkillLevel(DailyTaskType.Fillouts), out taskTime, out taskLength);

		DoMultipleAction(associateData.taskData.completionTime, fillOutAisle.AisleData.FilloutCount,
		                 Library<TaskInteractionList>.Instance.AssociateFilloutsInteraction,
		                 GetNextSectionInAisle, GetNextActionTime, OnFilloutPassFinished, OnMultipleInteractionFinished);
	}

	IInteractable GetNextSectionInAisle() { return gameSceneManager.GetRandomSectionByAisle(fillOutAisle.ID).InteractableObject; }

	/// <summary>
	/// Each pass lowers the aisle's remaining fillout count.
	/// </summary>
	void OnFilloutPassFinished()               { fillOutAisle.AisleData.FilloutCount--; }
	void OnMultipleInteractionFinished()
	{
		fillOutAisle.DoFillout();
		associate.FinishTask();
	}
	#endregion

	#region watering
	public void DoWatering()
	{
		// waterArea is read right after this call, so it must run first.
		PrepWatering();
		MoveToAndAct(waterArea.InteractableArea, StartWatering);
	}

	void StartWatering()
	{
		associateData.taskData.started = true;
		int visits = waterArea.WaterAreaData.visits;

		DoMultipleAction(associateData.taskData.completionTime, visits,
		                 Library<TaskInteractionList>.Instance.WateringInteraction,
		                 GetNextSectionInWaterAisle, GetNextActionTime, OnWateringPassFinished, OnWateringFinished);
	}

	void OnWateringFinished()
	{
		associate.FinishTask();
	}

	#endregion

	#region Go Backs
	public void BeginGoBacks()
	{
		if (null == associateData || null == associateData.taskData)
		{
			Debug.LogError("No associate or task data", associate);
			return;
		}

		goBacksHandler = gameSceneManager.GoBacksHandler;

		if (null == goBacksHandler)
		{
			Debug.LogError("Could not find go backs hander.", this);
			return;
		}

		associate.Move(goBacksHandler.InteractableObject, OnStartedGoBacks);
	}

	void OnStartedGoBacks()
	{
		associateData.taskData.started = true;
		// Started on the scene manager because the next step deactivates this associate's own
		// GameObject, and Unity stops coroutines owned by components on an inactive object.
		gameSceneManager.StartCoroutine(HandleGoBacksVanish());
	}

	IEnumerator HandleGoBacksVanish()
	{
		Character.gameObject.SetActive(false);

		// Example: a task starting at 300 keeps the associate hidden until time 302 with the
		// default of 2.
		int targetTime = associateData.taskData.startTime + goBacksVanishedTime;

		// Checked once per frame until game time reaches the target.
		while (GameTime.Time < targetTime)
			yield return null;

		Character.gameObject.SetActive(true);

		// The hidden time is taken off the department's go-backs clock time.
		taskTime   = gameController.DepartmentProperties.departmentTaskTimes.goBacksClockTime - goBacksVanishedTime;
		taskLength = gameProperties.goBacksLength;

		DoMultipleAction(associateData.taskData.completionTime, gameProfile.remainingGoBacks,
		                 Library<TaskInteractionList>.Instance.AssociateGoBacksInteraction,
		                 GetNextTargetForGoBacks, GetNextActionTime, OnGoBacksPassFinished, OnGoBacksFinish);
	}

	void OnGoBacksFinish()
	{
		ClearGoBacks();
		associate.FinishTask();
	}
	#endregion

	public void DoStockPlants()
	{
		// Always uses the first water area, so at least one must exist.
		waterArea = gameSceneManager.WaterAreas[0];
		MoveToAndAct(waterArea.InteractableArea, StartStockPlants);
	}

	void StartStockPlants()
	{
		associateData.taskData.started    = true;
		int visits                        = waterArea.WaterAreaData.stocks;
		taskStartTime                     = associateData.taskData.startTime;
		taskFinishTime                    = associateData.taskData.completionTime;

		DoMultipleAction(associateData.taskData.completionTime, visits,
		                 Library<TaskInteractionList>.Instance.StockPlantsInteraction,
		                 GetNextSectionInWaterAisle, GetNextActionTime, OnStockPlantsPassFinished, OnStockPlantsFinished);

		// UpdatePatioHandler stays subscribed to onUpdate until OnStockPlantsFinished removes it.
		onUpdate += UpdatePatioHandler;
	}

	void OnStockPlantsFinished()
	{
		associate.FinishTask();
		onUpdate -= UpdatePatioHandler;
	}

	#region ensure electronics

	public override void DoEnsureElectronics()
	{
		base.DoEnsureElectronics();
		// Heads to the first target of ensureElectronicsHandler once the base call has run.
		MoveToAndAct(ensureElectronicsHandler.Targets[0].InteractableObject, OnEnsureElectronicsStarted);
	}

	void OnEnsureElectronicsStarted()
	{
		associateData.taskData.started = true;
		taskStartTime             = associateData.taskData.startTime;
		taskFinishTime            = associateData.taskData.completionTime;

		DoMultipleAction(associateData.taskData.completionTime, gameProfile.remainingEnsureElectronics,
		                 Library<TaskInteractionList>.Instance.EnsureElectronicsInteraction, GetNextTargetForEnsureElectronics,
		                 GetNextActionTime, OnEnsureElectronicsPassFinished, OnEnsureElectronicsFinished);
	}

	void OnEnsureElectronicsFinished()
	{
		associate.FinishTask();
		ClearEnsureElectronics();
	}

	#endregion
}
