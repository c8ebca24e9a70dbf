/*
 * Drives one store associate in the scene from its saved AssociateData. Setup binds the data and
 * either hides the character or builds its body, restores its placement and listens for time
 * updates; one frame later it resumes a saved task or checks the register assignment. Each Assign
 * method records a task on the data and usually calls DoTask, which either starts
 * AssociateTaskHandler work at once or walks to the task's target and calls PerformTask on
 * arrival. OnCheckTime calls FinishTask only for task types that IsHandledFinishTask does not
 * list. FinishTask applies the task's effects and, one frame later, may queue a register task.
 * Register assignments are tied into the start, arrival and finish hooks, and an idle associate
 * roams to random points every idleTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;
using Newtonsoft.Json;

public class AssociateCharacter : WorkingCharacter
{
    /// <summary>
    /// Receives the finished task's skill in FinishTask, and also handles DoTraining and the editor
    /// skill advance.
    /// </summary>
    [SerializeField]
    private TrainingHandler trainingHandler;
    /// <summary>
    /// Seconds of real time an idle associate waits before roaming. With idleTime 5 and Time.time
    /// 100, ResetRoamTime sets the next roam to 105.
    /// </summary>
    [SerializeField]
    private float idleTime;

    /// <summary>
    /// Saved state this character reads and writes. It is null before Setup and after OnDestroy,
    /// which is why most properties check it before use.
    /// </summary>
    private AssociateData associateData;
    private AssociateTaskHandler associateTaskHandler;

    /// <summary>
    /// Time.time deadline for the next roam. Roaming stays true while a roam move is under way,
    /// which keeps LateUpdate from starting another one until OnRoamMove or ResetRoamTime clears
    /// it.
    /// </summary>
    private float nextRoamTime = 0f;
    private bool roaming = false;

    /// <summary>
    /// Animator trigger hash fired by SkillLevelUp.
    /// </summary>
    private static readonly int LevleUpTrigger = Animator.StringToHash("LevelUp");

    /// <summary>
    /// DoTask and PerformTask neither move nor play an interaction for these types, and FinishTask
    /// gives them no completion effects. AssignLargeItem starts its task without DoTask, and
    /// ForceStartTask handles Lunch separately.
    /// </summary>
    private static readonly List<DailyTaskType> IgnoreTasks = new List<DailyTaskType>()
    {
        DailyTaskType.LargeItem,
        DailyTaskType.Lunch,
        DailyTaskType.PlantDelivery
    };
    /// <summary>
    /// Task types that finish without posting the finished-task message.
    /// </summary>
    private static readonly List<DailyTaskType> IgnoreReportTasks = new List<DailyTaskType>()
    {
        DailyTaskType.PlantDelivery
    };

    public AssociateData AssociateData { get => associateData; }

    /// <summary>
    /// These views return false, null or INVALID when there is no data, so they can be read before
    /// Setup or after destruction.
    /// </summary>
    public bool HasTask => null != associateData ? associateData.HasTask : false;

    public bool IsWorking => null != associateData ? associateData.isWorking : false;

    public bool AvailableForTask => null != associateData ? associateData.AvailableForTask : false;

    public TrainingHandler TrainingHandler => trainingHandler;

    public override string ID => null != associateData ? associateData.guid : null;

    public override BaseTaskHandler TaskHandler => associateTaskHandler;

    public override DailyTaskType CurrentTask => null != associateData ? associateData.CurrentTaskType : DailyTaskType.INVALID;

    public override DailyAssignment CurrentAssigment => associateData.assignment;

    public override string CharacterName => null != associateData ? associateData.name : null;

    /// <summary>
    /// Left empty; the character is initialized by Setup once its data is known.
    /// </summary>
    protected override void OnStart()
    {
        
    }

    /// <summary>
    /// Must be called before the character is used. associateData must not be null, because it is
    /// read at once.
    /// </summary>
    public void Setup(AssociateData associateData)
    {
        this.associateData = associateData;
        gameController = Singleton<GameController>.Instance;
        gameSceneManager = Singleton<GameSceneManager>.Instance;
        // AssociateTaskHandler is taken from the same GameObject, and its Init runs further down,
        // before any task starts.
        associateTaskHandler = GetComponent<AssociateTaskHandler>();

        // An associate not working this shift is hidden and gets no body, time listener or tasks.
        if (!associateData.isWorking)
        {
            DisableCharacter();
            return;
        }

        // Read once so the same lunch state governs both the teleport and the hiding at the end of
        // Setup.
        bool inLunch = associateData.OnLunch;

        characterBody.CreateBody(associateData.bodyData);
        // A first spawn keeps the placed transform and clears initSpawn, so later loads restore
        // the saved spot. A reloaded associate, or one at lunch, is teleported to the stored
        // position and facing.
        if (!associateData.initSpawn || inLunch)
        {
            Teleport(associateData.position);
            transform.forward = associateData.forward;
        }
        else
        {
            associateData.initSpawn = false;
        }

        // Back-reference from the data to this character; OnDestroy clears it again.
        associateData.associateCharacter = this;
        SetEquipmentState(EquipmentState.None);
        gameObject.name = "Associate-" + associateData.name;

        associateTaskHandler.Init();

        // Task start is deferred one frame by the coroutine, after the rest of Setup has run.
        StartCoroutine(WaitToStartTasks());
        // OnCheckTime then runs on every game time update and completes timed tasks.
        gameSceneManager.EventManager.AddListener("timeUpdated", OnCheckTime);

        // A slip saved in the data is replayed and re-linked to the slip curve ball, so that
        // assistance can still reach this character.
        if (associateData.slipped)
        {
            Slip();
            gameController.CurveBallController.AssociateSlipCurveBall.ReconnectCharacter(this);
        }

        // A lunching associate is set up fully but stays hidden until LunchFinished reactivates
        // it.
        if (inLunch)
        {
            gameObject.SetActive(false);
        }

        ready = true;
    }

    /// <summary>
    /// Shows the associate in the HUD entry only when data exists and the associate is working;
    /// otherwise the entry is hidden.
    /// </summary>
    public void SetHudAssociateDisplay(HudAssociateDisplay hudAssociateDisplay)
    {
        if (null != associateData && associateData.isWorking)
        {
            hudAssociateDisplay.Set(associateData);
        }
        else
        {
            hudAssociateDisplay.Hide();
        }
    }

    /// <summary>
    /// After one frame, resumes a saved task through DoTask. With no task, it checks for a register
    /// assignment and starts the roam timer.
    /// </summary>
    private IEnumerator WaitToStartTasks()
    {
        yield return null;

        if (associateData.HasTask)
        {
            DoTask();
        }
        else
        {
            CheckAssignment();
            ResetRoamTime();
        }
    }
    
    public void DisableCharacter()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs after the frame's updates, so the saved position and facing match where the character
    /// ended up this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (null != associateData)
        {
            associateData.position = cachedTransform.position;
            associateData.forward = cachedTransform.forward;

            // Roaming logic
            if (null == associateData.taskData && !roaming && Time.time >= nextRoamTime)
            {
                // Roaming starts only with no task data, no roam under way and Time.time at or
                // past nextRoamTime. The flag is set before Move so that later frames don't start
                // a second roam while walking.
                roaming = true;

                Vector3 pos = gameSceneManager.AssociateGetRandomRoamLocation();
                Move(pos, OnRoamMove);
            }
        }
    }

    /// <summary>
    /// Breaks the link in both directions so the data no longer points at a destroyed character.
    /// </summary>
    private void OnDestroy()
    {
        if (null != associateData)
        {
            associateData.associateCharacter = null;
            associateData = null;
        }
    }

    /// <summary>
    /// Finishes a timed task once GameTime.Time reaches its completionTime. For example, a task
    /// added at time 480 with 30 completion minutes finishes on the first update at or past 510.
    /// Types listed by IsHandledFinishTask are skipped here.
    /// </summary>
    private void OnCheckTime()
    {
        if (HasTask && !IsHandledFinishTask(associateData.taskData.taskType) && associateData.taskData.completionTime <= GameTime.Time)
        {
            FinishTask();
        }
    }

    /// <summary>
    /// Lists the task types OnCheckTime leaves alone: every type DoTask hands straight to
    /// AssociateTaskHandler, plus Register and the IgnoreTasks types.
    /// </summary>
    private bool IsHandledFinishTask(DailyTaskType taskType)
    {
        return DailyTaskType.Fillouts == taskType
            || DailyTaskType.Watering == taskType
            || DailyTaskType.AssistCurveBall == taskType
            || DailyTaskType.Register == taskType
            || DailyTaskType.GoBacks == taskType
            || DailyTaskType.StockPlants == taskType
            || DailyTaskType.EnsureElectronics == taskType
            || IgnoreTasks.Contains(taskType);
    }
    
    /// <summary>
    /// Restarts a task that exists but never started while the character stands still. LargeItem
    /// tasks are resumed through the large item coordinator rather than DoTask, matching
    /// AssignLargeItem, which never calls DoTask.
    /// </summary>
    public override void CheckIdleError()
    {
        if(HasTask)
        {
            TaskData taskData = associateData.taskData;
            if (!taskData.started && !Moving)
            {
                if(DailyTaskType.LargeItem == taskData.taskType)
                {
                    gameSceneManager.Coordinator.LargeItemCoordinator.ContinueProcess();
                }
                else
                {
                    DoTask();
                }
                Debug.Log($"CheckIdle-DoTask - associate:{associateData.name}, task:{associateData.taskData.taskType}", this);
            }
        }
    }

    /// <summary>
    /// Stock picks get their times from the section's ID; other types get them from the task type.
    /// Both use the associate's skill level for that task, and only the minutes feed the task, so
    /// it completes at GameTime.Time plus completionMinutes.
    /// </summary>
    public void AssignTask(StoreSection storeSection, DailyTaskType taskType)
    {
        int completionMinutes = 0;
        float completionTime = 0;

        if (DailyTaskType.StockPicks == taskType)
        {
            gameController.GetStockPickTimes(associateData.GetSkillLevel(DailyTaskType.StockPicks), storeSection.ID, out completionMinutes, out completionTime);
        }
        else
        {
            gameController.GetTaskTimes(taskType, associateData.GetSkillLevel(taskType), out completionMinutes, out completionTime);
        }
        
        associateData.AddTask(taskType, storeSection, GameTime.Time + completionMinutes);
        DoTask();
    }

    /// <summary>
    /// Timed like AssignTask, using the fill-out skill, but the target is a storefront aisle.
    /// </summary>
    public void AssignFillOut(StoreFrontAisle aisle)
    {
        int completionMinutes = 0;
        float completionTime = 0;

        gameController.GetFillOutsTimes(associateData.GetSkillLevel(DailyTaskType.Fillouts), out completionMinutes, out completionTime);
        associateData.AddTask(DailyTaskType.Fillouts, aisle, GameTime.Time + completionMinutes);
        DoTask();
    }

    /// <summary>
    /// The duration comes from the ASM task's details rather than from skill.
    /// </summary>
    public void AssignAsmTask(StoreSection storeSection, AsmTask asmTask)
    {
        associateData.AddTask(DailyTaskType.AsmTask, storeSection, GameTime.Time + asmTask.details.time);
        DoTask();
    }

    /// <summary>
    /// The three overloads differ only in the kind of target passed to AddTask.
    /// </summary>
    public void AssignSalesFloorTask(StoreSection section, SalesFloorTask salesFloorTask)
    {
        associateData.AddTask(section, salesFloorTask);
        DoTask();
    }

    public void AssignSalesFloorTask(BackStockSection bin, SalesFloorTask salesFloorTask)
    {
        associateData.AddTask(bin, salesFloorTask);
        DoTask();
    }

    public void AssignSalesFloorTask(StoreFrontAisle aisle, SalesFloorTask salesFloorTask)
    {
        associateData.AddTask(aisle, salesFloorTask);
        DoTask();
    }

    public void AssignWatering(WateringScheduledData scheduledData)
    {
        associateData.AddTask(scheduledData);
        DoTask();
    }

    /// <summary>
    /// Adds the task and runs only the start hook, so a register associate leaves the register but
    /// does not move. CheckIdleError later resumes the task through the coordinator.
    /// </summary>
    public void AssignLargeItem()
    {
        associateData.AddLargeItemTask();
        OnStartingTask(associateData.taskData.taskType);
    }

    public void AssignAssist(Character character)
    {
        associateData.AddAssistTask(character);
        DoTask();
    }

    /// <summary>
    /// Timing depends on whether this is the initial staffing and on the register skill. A finished
    /// RegisterInitial task lets _CheckAssignmentOnFinishTask queue a regular Register task, but a
    /// finished Register task does not.
    /// </summary>
    public void AddRegisterTask(RegisterHandler register, bool initial)
    {
        int completionMinutes = 0;
        float completionTime = 0;
        gameController.GetRegisterTimes(initial, associateData.GetSkillLevel(SkillType.Register), out completionMinutes, out completionTime);
        associateData.AddRegisterTask(register, GameTime.Time + completionMinutes, initial ? DailyTaskType.RegisterInitial : DailyTaskType.Register);
        DoTask();
        Debug.Log("Added register task", this);
    }

    /// <summary>
    /// When no register is assigned, the error is logged and no register task is added.
    /// </summary>
    private void AutoAssignRegisterTask()
    {
        bool lunchAssigment = DailyAssignment.RegisterLunch == associateData.assignment;
        RegisterHandler register = gameSceneManager.GetAssignedRegister(associateData.guid);
        if (null == register)
        {
            Debug.LogError("Missing register.", this);
            return;
        }
        // With a lunch assignment, only add the task while the assigned employee is on lunch.
        if (!lunchAssigment || register.IsAssignedEmployeeOnLunch())
        {
            AddRegisterTask(register, false);
        }
    }

    /// <summary>
    /// Completes at GameTime.Time plus the department's go-backs clock time, regardless of skill.
    /// </summary>
    public void AssignGoBacks(GoBacksHandler goBacksHandler)
    {
        associateData.AddGoBacksTask(GameTime.Time + gameController.DepartmentProperties.departmentTaskTimes.goBacksClockTime);
        DoTask();
    }

    /// <summary>
    /// Stock plants and ensure-electronics tasks use fixed durations from GameProperties, not
    /// skill.
    /// </summary>
    public void AssignStockPlants()
    {
        associateData.AddStockPlants(GameTime.Time + GameProperties.Instance.stockPlantsTaskTime);
        DoTask();
    }

    public void AssignEnsureElectronics()
    {
        associateData.AddEnsureElectronicsTask(GameTime.Time + GameProperties.Instance.ensureElectronicsClockTime);
        DoTask();
    }

    /// <summary>
    /// Called at the end of DoTask and by AssignLargeItem. It acts only for associates with a
    /// register assignment.
    /// </summary>
    private void OnStartingTask(DailyTaskType taskType)
    {
        // Leave the register when starting a task that is not a register task.
        if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment))
        {
            if (DailyTaskType.Register != taskType && DailyTaskType.RegisterInitial != taskType)
            {
                LeaveRegister();
            }
        }
    }

    /// <summary>
    /// Called from PerformTask on arrival. A register task hands the assigned register to this
    /// associate through ArrivedAtRegister.
    /// </summary>
    private void OnPerformingTask(DailyTaskType taskType)
    {        
        if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment))
        {
            if(DailyTaskType.Register == taskType || DailyTaskType.RegisterInitial == taskType)
            {
                ArrivedAtRegister();
            }
        }
    }

    /// <summary>
    /// Called from FinishTask and StopTask. Associates without a register assignment restart their
    /// roam timer here instead, so they wait idleTime seconds before roaming again.
    /// </summary>
    private void OnFinishedTask(DailyTaskType taskType)
    {
        // Leave the register once a register task is finished.
        if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment))
        {
            if (DailyTaskType.Register == taskType || DailyTaskType.RegisterInitial == taskType)
            {
                LeaveRegister();
            }
        }
        else
        {
            ResetRoamTime();
        }
    }

    /// <summary>
    /// Places the associate straight at the task target and marks the task started, without walking
    /// or interacting. AssistCurveBall is left untouched, while LargeItem and PlantDelivery have no
    /// target and are just marked started where they stand.
    /// </summary>
    public void ForceStartTask()
    {
        if (null != associateData && associateData.HasTask && !associateData.taskData.started)
        {
            DailyTaskType taskType = associateData.taskData.taskType;
            IInteractable interactable = null;

            if (DailyTaskType.AssistCurveBall == taskType)
            {
                return;
            }
            else if (DailyTaskType.GoBacks == taskType)
            {
                interactable = gameSceneManager.GoBacksHandler.InteractableObject;
            }
            else if (DailyTaskType.Lunch == taskType)
            {
                interactable = gameSceneManager.GetLunchSpawner().InteractableObject;
            }
            else if (!IgnoreTasks.Contains(taskType))
            {
                interactable = GetTaskTarget(associateData.taskData);
            }

            if (null != interactable)
            {
                // Facing is the normalized direction from the walk point to the look point. It is
                // written to both the transform and the saved data.
                associateData.position = cachedTransform.position = interactable.WalkTransform.position;
                associateData.forward = cachedTransform.forward = (interactable.LookTransform.position - interactable.WalkTransform.position).normalized;
            }
            associateData.taskData.started = true;
        }        
    }

    /// <summary>
    /// Does nothing without task data. Otherwise it cancels any running interaction and the idle
    /// check. Handler-driven types start at once; other types not in IgnoreTasks walk to the target
    /// and call PerformTask on arrival. Every type then runs the start hook.
    /// </summary>
    public void DoTask()
    {
        if (null == associateData.taskData)
        {
            return;
        }

        CancelInteraction();
        ResetIdleCheck();
        // Cleared again by FinishTask and StopTask.
        isPerformingAction = true;
        DailyTaskType taskType = associateData.taskData.taskType;
        
        if (DailyTaskType.Fillouts == taskType)
        {
            associateTaskHandler.BeginFillouts();
        }
        else if (DailyTaskType.Watering == taskType)
        {
            associateTaskHandler.DoWatering();
        }
        else if(DailyTaskType.AssistCurveBall == taskType)
        {
            associateTaskHandler.AssistFallen(gameSceneManager.GetAssociateOrPlayer(associateData.taskData.targetId));
        }
        else if(DailyTaskType.GoBacks == taskType)
        {
            associateTaskHandler.BeginGoBacks();
        }
        else if(DailyTaskType.StockPlants == taskType)
        {
            associateTaskHandler.DoStockPlants();
        }
        else if (DailyTaskType.EnsureElectronics == taskType)
        {
            associateTaskHandler.DoEnsureElectronics();
        }
        else if(!IgnoreTasks.Contains(taskType))
        {

            Move(GetTaskTarget(associateData.taskData), PerformTask);
        }

        OnStartingTask(associateData.taskData.taskType);
    }

    /// <summary>
    /// Resolves the target id according to the target type; AssistCurveBall resolves to the
    /// assisted character. Returns null and logs when no lookup finds a target, and returns null
    /// without logging when taskData is null.
    /// </summary>
    private IInteractable GetTaskTarget(TaskData taskData)
    {
        if (null != taskData)
        {
            if(DailyTaskType.AssistCurveBall == taskData.taskType)
            {
                Character assisted = gameSceneManager.GetAssociateOrPlayer(taskData.targetId);
                return assisted;
            }

            switch (taskData.targetType)
            {
                case StoreTargetType.EndCap:
                case StoreTargetType.Section:
                case StoreTargetType.Feature:
                    StoreSection section = gameSceneManager.GetStoreSection(taskData.targetId);
                    if (null != section)
                    {
                        return section.InteractableObject;
                    }
                    break;

                case StoreTargetType.Aisle:
                    StoreFrontAisle aisle = gameSceneManager.GetStoreFrontAisle(taskData.targetId);
                    if (null != aisle)
                    {
                        return aisle.InteractableArea;
                    }
                    break;

                case StoreTargetType.WaterArea:
                    WaterArea waterArea;
                    // An empty target id selects the first water area in the scene.
                    if (string.IsNullOrEmpty(taskData.targetId))
                    {
                        waterArea = gameSceneManager.WaterAreas[0];
                    }
                    else 
                    {
                        waterArea = gameSceneManager.GetWaterArea(taskData.targetId);
                    }
                    if (null != waterArea)
                    {
                        return waterArea.InteractableArea;
                    }
                    break;

                case StoreTargetType.Register:
                    RegisterHandler register = gameSceneManager.GetRegister(taskData.targetId);
                    if (null != register)
                    {
                        return register.AssociateInteractable;
                    }
                    break;
            }

            
            Debug.Log($"Issued finding target - taskType:{taskData.taskType}, targetType:{taskData.targetType}, id:{taskData.targetId}", this);
        }
        return null;
    }

    /// <summary>
    /// Arrival callback from DoTask's Move. The handler-driven branches repeat DoTask's calls.
    /// Other types are marked started, pass their completion time to the interaction brain and play
    /// their interaction, if the library has one, on the resolved target.
    /// </summary>
    private void PerformTask()
    {
        DailyTaskType taskType = associateData.taskData.taskType;
        if (DailyTaskType.Fillouts == taskType)
        {
            associateTaskHandler.BeginFillouts();
        }
        else if (DailyTaskType.Watering == taskType)
        {
            associateTaskHandler.DoWatering();
        }
        else if (DailyTaskType.AssistCurveBall == taskType)
        {
            associateTaskHandler.AssistFallen(gameSceneManager.GetAssociateOrPlayer(associateData.taskData.targetId));
        }
        else if (DailyTaskType.GoBacks == taskType)
        {
            associateTaskHandler.BeginGoBacks();
        }
        else if (DailyTaskType.StockPlants == taskType)
        {
            associateTaskHandler.DoStockPlants();
        }
        else if (DailyTaskType.EnsureElectronics == taskType)
        {
            associateTaskHandler.DoEnsureElectronics();
        }
        else if (!IgnoreTasks.Contains(taskType))
        {
            associateData.taskData.started = true;

            InteractionBrain.taskCompletionTime = associateData.taskData.completionTime;

            var interaction = Library<TaskInteractionList>.Instance.GetInteraction(associateData.taskData.taskType);

            if (null != interaction)
            {
                interactionHandler = Singleton<InteractionHandlerMaster>.Instance.Play(interaction, this, GetTaskTarget(associateData.taskData), OnInteractionFinished);
            }
        }

        OnPerformingTask(associateData.taskData.taskType);
    }
    
    /// <summary>
    /// Drops the stored handle once the played interaction ends.
    /// </summary>
    private void OnInteractionFinished()
    {
        interactionHandler = null;
    }

    /// <summary>
    /// Removes the task first, then works from the saved copy. It applies type-specific effects,
    /// credits the skill to training, posts the finished message unless the type is excluded, runs
    /// the finish hook, schedules the delayed register check and finally raises an event.
    /// </summary>
    public void FinishTask()
    {
        TaskData taskData = associateData.taskData;
        associateData.RemoveTask();
        // The skill is looked up before branching, so training is credited for every task type.
        SkillType skill = SkillResource.GetSkill(taskData.taskType);

        if (DailyTaskType.AsmTask == taskData.taskType)
        {
            StoreSection section = gameSceneManager.GetStoreSection(taskData.targetId);
            AsmTask asmTask = null;
            // Effects apply only if the section still has an active ASM task; then its additional
            // task and indicator are updated.
            if (section.StoreSectionInfo.GetActiveAsmTask(out asmTask))
            {
                gameController.FinishedAsmTask(asmTask);
                section.HandleAdditionalTask(asmTask.details.additionalTask);
                section.CheckIndicator();
            }
        }
        else if (DailyTaskType.SalesFloorTask == taskData.taskType)
        {
            switch (taskData.targetType)
            {
                case StoreTargetType.EndCap:
                case StoreTargetType.Section:
                case StoreTargetType.Feature:
                    StoreSection endCap = gameSceneManager.GetStoreSection(taskData.targetId);
                    endCap.FinishedSalesFloorTask();
                    break;
                default:
                    Debug.LogError("Sales floor task target not setup: " + taskData.targetType, this);
                    break;
            }
        }
        else if (DailyTaskType.Watering == taskData.taskType)
        {
            gameController.FinishedWatering(false);
        }
        else if (DailyTaskType.AssistCurveBall == taskData.taskType)
        {
        }
        else if (DailyTaskType.StockPlants == taskData.taskType)
        {
            gameController.FinishedStockPlants(false);
            gameSceneManager.PatioHandler.RefreshState();
        }
        else if (DailyTaskType.EnsureElectronics == taskData.taskType)
        {
            gameController.FinishedEnsureElectronics(false);
        }
        else if (!IgnoreTasks.Contains(taskData.taskType))
        {
            // Stays true for every type except stock picks, whose value is the result of removing
            // the section's item from the cart. FinishedTask receives it.
            bool inventory = true;
            switch (taskData.taskType)
            {
                // Each case clears the section flag that the finished work satisfied.
                case DailyTaskType.StockPicks:
                    StoreSection stockPicksSection = gameSceneManager.GetStoreSection(taskData.targetId);
                    inventory = gameController.CartData.RemoveItem(stockPicksSection.ID);
                    stockPicksSection.NeedsStock = false;
                    gameController.EventManager.SendEvent("ctc");
                    break;
                case DailyTaskType.SectionWork:
                    StoreSection sectionWorkSection = gameSceneManager.GetStoreSection(taskData.targetId);
                    sectionWorkSection.NeedsSectionWork = false;
                    break;
                case DailyTaskType.ScanFeatures:
                    StoreSection scanSection = gameSceneManager.GetStoreSection(taskData.targetId);
                    scanSection.NeedsFeaturesScanned = false;
                    break;
                case DailyTaskType.PriceChanges:
                    StoreSection priceSection = gameSceneManager.GetStoreSection(taskData.targetId);
                    priceSection.NeedsChangePrice = false;
                    break;
                case DailyTaskType.ProcessCVP:
                    StoreSection cvpSection = gameSceneManager.GetStoreSection(taskData.targetId);
                    cvpSection.NeedsProcessCvp = false;
                    break;
            }
            gameController.FinishedTask(taskData.taskType, inventory);
        }

        isPerformingAction = false;
        trainingHandler.FinishTask(skill);

        if (!IgnoreReportTasks.Contains(taskData.taskType))
        {
            // The message template's {name} placeholder is replaced with the associate's name.
            string msg = GameProperties.Instance.associateFinishedTaskMsg;
            msg = msg.Replace("{name}", associateData.name);
            gameSceneManager.AddMessage(msg, MessageUIType.Neutral);
        }

        OnFinishedTask(taskData.taskType);
        // Runs after OnFinishedTask, so the register is left before any new register task is
        // queued.
        CheckAssignmentOnFinishTask(taskData.taskType);

        gameSceneManager.EventManager.SendEvent("tfa");
    }

    private void CheckAssignmentOnFinishTask(DailyTaskType previousTask)
    {
        StartCoroutine(_CheckAssignmentOnFinishTask(previousTask));
    }

    /// <summary>
    /// Only associates with a register assignment whose previous task was not Register get a new
    /// register task; RegisterInitial and Lunch both qualify.
    /// </summary>
    private IEnumerator _CheckAssignmentOnFinishTask(DailyTaskType previousTask)
    {
        yield return null;

        // After the finish event has finished processing, check for new register tasks.
        if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment) && DailyTaskType.Register != previousTask)
        {
            AutoAssignRegisterTask();
        }
    }

    /// <summary>
    /// Cancels the current task with no completion effects, training credit or message. Null task
    /// data makes it a no-op.
    /// </summary>
    public void StopTask()
    {
        TaskData taskData = associateData.taskData;
        if(null == taskData)
        {
            return;
        }
        associateData.RemoveTask();
        isPerformingAction = false;

        CancelInteraction();
        OnFinishedTask(taskData.taskType);
    }

    public void DoTraining(AssociateCharacter trainee)
    {
        trainingHandler.DoTraining(trainee);
    }

    /// <summary>
    /// The slip state is mirrored into the data so that Setup can replay it after a reload;
    /// Assisted clears it again.
    /// </summary>
    public override void Slip()
    {
        associateData.slipped = true;
        base.Slip();
    }

    public override void Assisted()
    {
        associateData.slipped = false;
        base.Assisted();
    }

    /// <summary>
    /// Always returns the current indicator first. A slipped associate gets a new one only while
    /// nobody is already providing assistance, and its callback opens the slip assistance screen.
    /// </summary>
    public override void CheckIndicator()
    {
        string indicatorText = null;
        System.Action callback = null;

        if (associateData.slipped && !gameSceneManager.IsSomeoneProvidingAssistance())
        {
            indicatorText = "slipped";
            callback = OpenNeedSlipAssistanceScreen;
        }

        ReturnIndicator();
        if (null != indicatorText)
        {
            indicator = gameSceneManager.IndicatorLayer.GetIndicator(indicatorText, cachedTransform, indicatorOffset, callback);
        }
    }

    #region Lunches

    /// <summary>
    /// Stores the lunch target on InteractionBrain so LunchFinished can place the associate back at
    /// it, then hides the character on arrival.
    /// </summary>
    public void GoToLunch()
    {
        InteractionBrain.target = gameSceneManager.GetLunchSpawner().InteractableObject;
        Move(InteractionBrain.target, OnLeaveForLunch);
    }

    private void OnLeaveForLunch()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reactivates the associate at the lunch target's walk point and facing, clears the target,
    /// then runs the same delayed register check as after a finished Lunch task.
    /// </summary>
    public void LunchFinished()
    {
        gameObject.SetActive(true);

        if (null != InteractionBrain.target)
        {
            cachedTransform.position = InteractionBrain.target.WalkTransform.position;
            cachedTransform.forward = InteractionBrain.target.WalkTransform.forward;
            InteractionBrain.target = null;
        }

        CheckAssignmentOnFinishTask(DailyTaskType.Lunch);
    }

    private void MoveToRegister()
    {
        RegisterHandler register = gameSceneManager.GetAssignedRegister(associateData.guid);
        if (null != register)
        {
            Move(register.AssociateInteractable, ArrivedAtRegister);
        }
    }

    /// <summary>
    /// Like ArrivedAtRegister below, looks the register up by guid and does nothing when none is
    /// assigned.
    /// </summary>
    private void LeaveRegister()
    {
        RegisterHandler register = gameSceneManager.GetAssignedRegister(associateData.guid);
        if (null != register)
        {
            register.LeaveStaff(this);
        }
    }

    private void ArrivedAtRegister()
    {
        RegisterHandler register = gameSceneManager.GetAssignedRegister(associateData.guid);
        if (null != register)
        {
            register.SetStaff(this);
        }
    }

    /// <summary>
    /// Starts register cover only when the associate has no task; AutoAssignRegisterTask decides
    /// whether the lunch condition holds.
    /// </summary>
    public void StartRegisterLunchWork()
    {
        if (!HasTask)
        {
            AutoAssignRegisterTask();
        }
    }

    /// <summary>
    /// Acts only on a running Register task. After stopping it, the associate walks to the
    /// register's wait spot with no arrival callback.
    /// </summary>
    public void StopRegisterLunchWork()
    {
        if (null != associateData.taskData && DailyTaskType.Register == associateData.taskData.taskType)
        {
            RegisterHandler register = gameSceneManager.GetAssignedRegister(associateData.guid);
            StopTask();
            Move(register.WaitInteractable, null);
        }
    }

    #endregion

    #region Assigments

    public void CheckAssignment()
    {
        if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment))
        {
            AutoAssignRegisterTask();
        }
    }

    #endregion

    #region Skills

    public void SkillLevelUp()
    {
        Animator.SetTrigger(LevleUpTrigger);
    }

    // Debugging methods

    [ContextMenu("SkillUp-SalesFloor")]
    private void SkillUpSalesFloor()
    {
        // Reached from the component's context menu in the editor.
        trainingHandler.ForceAdvancement(SkillType.SalesFloor);
    }

    #endregion

    /// <summary>
    /// Times come from GameProperties. Because PlantDelivery is in IgnoreTasks, DoTask only runs
    /// the start hook for it.
    /// </summary>
    public override void StartPlantDelivery()
    {
        GameProperties gameProperties = GameProperties.Instance;
        associateData.AddPlantDelivery(gameProperties.plantDeliveryTime, gameProperties.PlantsDeliveryFinishTime);
        DoTask();
    }

    /// <summary>
    /// Stops the handler's delivery work before removing the task. Unlike FinishTask, it runs no
    /// completion effects, training or message.
    /// </summary>
    public override void FinishPlantDelivery()
    {
        TaskHandler.StopPlantDelivery();        
        associateData.RemoveTask();
    }

    private void OnRoamMove()
    {
        ResetRoamTime();
    }

    /// <summary>
    /// Called when a roam move ends, when a finished or stopped task leaves a non-register
    /// associate idle, and when Setup finds no task.
    /// </summary>
    private void ResetRoamTime()
    {
        nextRoamTime = Time.time + idleTime;
        roaming = false;
    }
}
