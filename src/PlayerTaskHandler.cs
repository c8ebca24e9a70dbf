/*
 * Drives the player character through each daily task. Most Do methods store their target, call
 * MoveToAndAct with a start callback, and record the task in gameSceneManager.CurrentPlayerTask.
 * When the character arrives, the callback starts a timed action through
 * gameSceneManager.DoAction. Its finish callback clears the target's flag, calls TaskFinished and
 * reports to gameController. Multi-pass tasks (fillouts, watering, go-backs, stock plants, ensure
 * electronics) split their real-time length with SetActionTimes and let GetCutActionTime trim the
 * last pass. Tending the register works only through RegisterHandler.SetStaff and LeaveStaff, with
 * no finish callback.
 */
using System;
using UnityEngine;
using ObleDor.Data;

public class PlayerTaskHandler : BaseTaskHandler
{
    private AInteractableSection targetInteractableSection;
    private PlayerCharacter playerCharacter;
    private CharacterObserver characterObserver;
    private StoreSection section;
    private SalesFloorTask salesFloorTask;
    private StoreTaskTarget storeTaskTarget;
    private StoreFrontAisle fillOutAisle;
    /// <summary>
    /// Deadline on the unscaled clock for the current multi-pass task, set by SetActionTimes;
    /// GetCutActionTime measures every pass against it.
    /// </summary>
    protected float actionCompletionTime;
    /// <summary>
    /// Planned length in real seconds of one pass, before GetCutActionTime trims it.
    /// </summary>
    protected float actionTime;
    protected RegisterHandler register;
    private AsmTask asmTask;
    /// <summary>
    /// Game-clock end of go-backs, fixed when the action starts so the passes that begin after the
    /// vanish delay still end at that moment.
    /// </summary>
    private int goBacksFinishTime;
    /// <summary>
    /// Passed to every Move call; switched off for the length of a plant delivery.
    /// </summary>
    private bool cameraFollow = true;
    
    [SerializeField]
    protected float goBacksVanishTime = 1.5f;
    [SerializeField]
    protected float goBacksActionFactor = 0.8f;
    [Header("Ensure Electronics")]
    [SerializeField]
    private float ensureElectronicsActionFactor = 0.9f;

    public override Character Character => playerCharacter;
    public StoreSection Section => section;

    public override void Init()
    {
        base.Init();
        this.playerCharacter = gameSceneManager.PlayerCharacter;
        this.characterObserver = gameSceneManager.Player;
        // The player's brain is flagged for real-time action timing, the same unscaled clock that
        // SetActionTimes and GetCutActionTime read.
        this.playerCharacter.InteractionBrain.actionTimeIsRealtime = true;
    }

    public void AssignPlayerTask(DailyTaskType taskType)
    {
        // Any assignment other than the register releases the register the player staffs; a
        // register assignment does nothing here.
        if (taskType != DailyTaskType.Register)
        {
            OnLeaveRegister();
        }
    }

    public void CheckIdle()
    {
        // Only a player with a register assignment is sent back to the register when idle;
        // AutoAssignRegisterTask decides whether to go now.
        if( DailyTaskUtil.HasRegisterAssignment( gameProfile.playerAssignment ) )
        {
            AutoAssignRegisterTask();
        }
    }

    /// <summary>
    /// Shared end step of the finish callbacks: clears the current task, sends the finished event
    /// and nulls section, so callers must read section before calling it.
    /// </summary>
    private void TaskFinished()
    {
        gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
        gameSceneManager.EventManager.SendEvent("tf");
        section = null;
    }

    /// <summary>
    /// Cancels without running a finish callback or reporting to gameController, and does nothing
    /// when no task is set; unlike TaskFinished it sends the indicator recheck event.
    /// </summary>
    public void StopTask()
    {
        if (DailyTaskType.INVALID != gameSceneManager.CurrentPlayerTask)
        {
            gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
            section = null;
            gameSceneManager.EventManager.SendEvent("recheckIndicators");
        }
    }

    protected override void MoveToAndAct(IInteractable target, Action onMovementComplete)
    {
        // The callback is stored in the shared field before Move runs, because Move is handed
        // OnMovementComplete rather than the callback itself.
        this.onMovementComplete = onMovementComplete;
        moving = characterObserver.Move(target, OnMovementComplete, cameraFollow );
        // The handheld is closed only when Move reports that movement began; on false it stays
        // open.
        if (moving)
        {
            CloseHandheld();
        }
    }

    private void CheckTargetIndicator()
    {
        if( null != section )
        {
            section.CheckIndicator();
        }
    }

    public void DoSalesFloorTask(AInteractableSection targetInteractableSection,
        SalesFloorTask salesFloorTask,
        StoreTaskTarget storeTaskTarget)
    {
        this.targetInteractableSection = targetInteractableSection;
        this.salesFloorTask = salesFloorTask;
        this.storeTaskTarget = storeTaskTarget;

        MoveToAndAct(this.targetInteractableSection.InteractableObject,
            OnSalesFloorTaskStarted);

        gameSceneManager.CurrentPlayerTask = DailyTaskType.SalesFloorTask;
    }

    private void OnSalesFloorTaskStarted()
    {
        gameSceneManager.DoAction( salesFloorTask.length,
            salesFloorTask.time, 
            salesFloorTask.actionText,
            OnSalesFloorTaskFinish,
            Library<TaskInteractionList>.Instance.SalesFloorTask,
            targetInteractableSection.InteractableObject);
    }

    private void OnSalesFloorTaskFinish()
    {
        TaskFinished();
        // TaskFinished does not clear targetInteractableSection, so this sees the value set in
        // DoSalesFloorTask; without a section, completion goes to gameController with the target's
        // data.
        if (null != this.targetInteractableSection)
        {
            this.targetInteractableSection.FinishedSalesFloorTask();
        }
        else
        {
            gameController.FinishedSalesFloorTask(this.storeTaskTarget.TargetData);
        }
    }

    public void DoFillOuts(StoreFrontAisle fillOutAisle)
    {
        // Fillouts start at once with no walk; the aisle is kept so GetNextSectionInAisle can pick
        // a section in it for each pass.
        this.fillOutAisle = fillOutAisle;
        gameSceneManager.CurrentPlayerTask = DailyTaskType.Fillouts;
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetFillOutsTimes(-1, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.fillOutActionText,
            OnFilloutFinished);
        // The real-time length is split evenly over the aisle's fillout count. For example, 12 s
        // over 4 fillouts gives 3 s passes, with the deadline 12 s from now.
        SetActionTimes(totalSeconds, totalSeconds / fillOutAisle.AisleData.FilloutCount);
        // Passes end at the game-clock time given to DoAction; GetNextSectionInAisle supplies each
        // target and GetCutActionTime each duration.
        DoMultipleAction(GameTime.Time + totalGameMinutes, fillOutAisle.AisleData.FilloutCount, Library<TaskInteractionList>.Instance.FilloutsInteraction, GetNextSectionInAisle, GetCutActionTime, OnFilloutPassFinished, null);
        fillOutAisle.DoFillout();
        gameSceneManager.EventManager.SendEvent("CharacterObserver.followCharacterEvent");
    }

    private IInteractable GetNextSectionInAisle()
    {
        // A random section of the fillout aisle is drawn on every call, so passes can revisit a
        // section.
        StoreSection section = gameSceneManager.GetRandomSectionByAisle(fillOutAisle.ID);
        return section.InteractableObject;
    }

    private void OnFilloutPassFinished()
    {

    }

    private void OnFilloutFinished()
    {
        TaskFinished();
        // Fillouts always report success.
        gameController.HandleOutOfSequence(DailyTaskType.Fillouts);
        gameController.FinishedTask(DailyTaskType.Fillouts, true);
    }

    public void DoWatering()
    {
        // PrepWatering runs before the walk; the current task is only set once the player reaches
        // the water area.
        PrepWatering();
        MoveToAndAct(waterArea.InteractableArea,
            StartWatering);
    }

    private void StartWatering()
    {
        gameSceneManager.CurrentPlayerTask = DailyTaskType.Watering;
        waterArea.CheckIndicator();
        gameSceneManager.DoAction(gameProperties.wateringLength,
            wateringScheduledData.ticks,
            gameProperties.wateringActionText,
            OnWateringFinished);
        int visits = waterArea.WaterAreaData.visits;
        // The watering length is split over the area's visit count, e.g. 9 s and 3 visits give 3 s
        // passes.
        SetActionTimes(gameProperties.wateringLength, gameProperties.wateringLength / visits);
        DoMultipleAction(GameTime.Time + wateringScheduledData.ticks,
            visits,
            Library<TaskInteractionList>.Instance.WateringInteraction,
            GetNextSectionInWaterAisle,
            GetCutActionTime,
            OnWateringPassFinished, null);
    }

    private void OnWateringFinished()
    {
        TaskFinished();
        gameController.FinishedWatering(true);
    }

    /// <summary>
    /// Starts a multi-pass deadline totalTime real seconds from now on the unscaled clock, with
    /// actionTime as the planned pass length; each multi-pass task calls it next to
    /// DoMultipleAction.
    /// </summary>
    public void SetActionTimes(float totalTime, float actionTime)
    {
        this.actionCompletionTime = Time.unscaledTime + totalTime;
        this.actionTime = actionTime;
    }

    /// <summary>
    /// Returns the planned actionTime while it still fits before actionCompletionTime. Otherwise it
    /// returns the time left, at least 0.01 s, after setting currentInteraction equal to
    /// totalInteractions. For example, with deadline 20.0, now 18.5 and actionTime 3, the end 21.5
    /// overruns, so it returns 1.5; at now 20.5 it returns 0.01.
    /// </summary>
    protected float GetCutActionTime(int remaining)
    {
        float currentAbsoluteTime = Time.unscaledTime;
        if( currentAbsoluteTime + this.actionTime > this.actionCompletionTime )
        {
            this.currentInteraction = this.totalInteractions;
            return Mathf.Max(this.actionCompletionTime - currentAbsoluteTime, 0.01f);
        }
        return this.actionTime;
    }
    
    public void DoRegister()
    {
        // The register is looked up by the "Player" id on each call; when none is found an error
        // is logged and no task is set.
        register = gameSceneManager.GetAssignedRegister("Player");
        if( null == register )
        {
            Debug.LogError("Could not find register for player.");
            return;
        }
        MoveToAndAct(register.AssociateInteractable, OnRegisterTaskStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.Register;
        // While walking, a move action with the register move text is shown through the
        // two-argument DoAction overload.
        gameSceneManager.DoAction( gameProperties.registerMoveText, 10f);
    }

    private void OnRegisterTaskStarted()
    {
        gameSceneManager.DoAction( gameProperties.registerInitialTaskLength,
            gameProperties.registerInitialTaskTime, 
            gameProperties.registerActionText,
            OnRegisterTaskFinish,
            Library<TaskInteractionList>.Instance.RegisterInteraction,
            register.AssociateInteractable );
        // Staffing is set on arrival, so the register forwards CustomerAtRegister to the player
        // only once they are there.
        register.SetStaff(playerCharacter);
    }

    private void OnRegisterTaskFinish()
    {
        TaskFinished();
        gameController.FinishedRegister(true);
        // LeaveStaff clears the register's staff only while the player is still the one recorded.
        register.LeaveStaff(playerCharacter);
    }
    
    /// <summary>
    /// Puts the player on the register with no timed action and no finish callback; they stay staff
    /// until OnLeaveRegister or StopRegisterLunchAssignment.
    /// </summary>
    public void TendToRegister()
    {
        register = gameSceneManager.GetAssignedRegister("Player");
        if( null == register )
        {
            Debug.LogError("Could not find register for player.");
            return;
        }
        MoveToAndAct(register.AssociateInteractable, OnTendRegisterStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.Register;
    }

    private void OnTendRegisterStarted()
    {
        register.SetStaff(playerCharacter);
    }

    private void OnLeaveRegister()
    {
        // register holds the last register fetched by DoRegister or TendToRegister and is not
        // cleared here.
        if( null != register )
        {
            register.LeaveStaff(playerCharacter);
        }
    }
    
    public void StartRegisterLunchAssignment()
    {
        // Lunch coverage starts only when the player is idle; a running task is not interrupted.
        if( DailyTaskType.INVALID == gameSceneManager.CurrentPlayerTask )
        {
            TendToRegister();
        }
    }
    public void StopRegisterLunchAssignment()
    {
        // register is non-null here, because DoRegister and TendToRegister set the Register task
        // only after finding one; the player then walks to its wait spot with no callback.
        if( DailyTaskType.Register == gameSceneManager.CurrentPlayerTask )
        {
            OnLeaveRegister();
            gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
            playerCharacter.Move(register.WaitInteractable, null);
        }
    }

    private void AutoAssignRegisterTask()
    {
        // Already on the register: return. Plain register assignment: tend now. Lunch assignment:
        // tend only while the register's assigned employee is on lunch. The local register only
        // serves this check; TendToRegister fetches and stores its own.
        if (DailyTaskType.Register == gameSceneManager.CurrentPlayerTask)
        {
            return;
        }
        bool onLunch = DailyAssignment.RegisterLunch == gameProfile.playerAssignment;
        RegisterHandler register = gameSceneManager.GetAssignedRegister("Player");
        if (null == register)
        {
            Debug.LogError("Missing register.", this);
            return;
        }
        if (!onLunch || register.IsAssignedEmployeeOnLunch())
        {
            TendToRegister();
        }
    }
    
    /// <summary>
    /// Section tasks share one shape: store the section, walk to it, record the task; the start and
    /// finish callbacks read section again.
    /// </summary>
    public void DoChangePrices(StoreSection section)
    {
        this.section = section;
        MoveToAndAct(section.InteractableObject,
            OnChangePricesStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.PriceChanges;
    }
    private void OnChangePricesStarted()
    {
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetPriceChangesTimes(-1, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.changePriceActionText,
            OnChangePricesFinished,
            Library<TaskInteractionList>.Instance.ChangePricesInteraction,
            section.InteractableObject);
        // The section's indicator is rechecked after the action starts, while section is still
        // set.
        CheckTargetIndicator();
    }
    private void OnChangePricesFinished()
    {
        // The flag is cleared before TaskFinished, which nulls section.
        section.NeedsChangePrice = false;
        TaskFinished();
        gameController.HandleOutOfSequence(DailyTaskType.PriceChanges);
        gameController.FinishedTask(DailyTaskType.PriceChanges, true);
    }
    
    public void DoStockPicks(StoreSection section)
    {
        this.section = section;
        MoveToAndAct(section.InteractableObject,
            OnStockPicksStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.StockPicks;
    }
    
    private void OnStockPicksStarted()
    {
        // Whether the section's item should already have been binned changes the pick times.
        bool hasInventory = gameController.CartData.ShouldItemHaveBeenBinned(section.ID);
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetStockPickTimes(-1, hasInventory, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.stockPicksStockActionText,
            OnStockPicksFinish,
            Library<TaskInteractionList>.Instance.StockPicksInteraction,
            section.InteractableObject);
        CheckTargetIndicator();
    }

    private void OnStockPicksFinish()
    {
        // NeedsStock is cleared even when removal fails. section.ID is read for RemoveItem before
        // TaskFinished nulls section. Failure only adds delayed chat feedback, skips
        // HandleOutOfSequence and reports false to FinishedTask.
        section.NeedsStock = false;
        
        bool success = gameController.CartData.RemoveItem(section.ID);
        gameController.EventManager.SendEvent("ctc");
        TaskFinished();
        if (!success)
        {
            gameSceneManager.PlayerCharacter.ChatDelayed(3, gameProperties.stockPicksStockFailFeedback, gameProperties.capBinFeedbackLength);
        }
        else
        {
            gameController.HandleOutOfSequence(DailyTaskType.StockPicks);
        }
        gameController.FinishedTask(DailyTaskType.StockPicks, success);
    }
    
    public void DoSectionWork(StoreSection section)
    {
        this.section = section;
        MoveToAndAct(section.InteractableObject,
            OnSectionWorkStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.SectionWork;
    }
    private void OnSectionWorkStarted()
    {
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetSectionWorkTimes(-1, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.sectionWorkActionText,
            OnSectionWorkFinish,
            Library<TaskInteractionList>.Instance.SectionWorkInteraction,
            section.InteractableObject);
        CheckTargetIndicator();
    }
    private void OnSectionWorkFinish()
    {
        section.NeedsSectionWork = false;
        TaskFinished();
        gameController.HandleOutOfSequence(DailyTaskType.SectionWork);
        gameController.FinishedTask(DailyTaskType.SectionWork, true);
    }
    
    public void DoScanFeatures(StoreSection section)
    {
        this.section = section;
        MoveToAndAct(section.InteractableObject,
            OnScanFeaturesStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.ScanFeatures;
    }
    
    private void OnScanFeaturesStarted()
    {
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetScanFeaturesTimes(-1, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.scanFeaturesActionText,
            OnScanFeaturesFinish,
            Library<TaskInteractionList>.Instance.ScanFeaturesInteraction,
            section.InteractableObject);
        CheckTargetIndicator();
    }
    
    private void OnScanFeaturesFinish()
    {
        section.NeedsFeaturesScanned = false;
        TaskFinished();
        gameController.HandleOutOfSequence(DailyTaskType.ScanFeatures);
        gameController.FinishedTask(DailyTaskType.ScanFeatures, true);
    }
    
    public void DoAsmTask(StoreSection section, AsmTask asmTask)
    {
        this.section = section;
        this.asmTask = asmTask;
        MoveToAndAct(section.InteractableObject,
            OnAsmTaskStarted);
        gameSceneManager.CurrentPlayerTask = DailyTaskType.AsmTask;
    }
    
    private void OnAsmTaskStarted()
    {
        gameSceneManager.DoAction(asmTask.details.length,
            asmTask.details.time,
            asmTask.details.actionText,
            OnAsmTaskFinish,
            Library<TaskInteractionList>.Instance.AsmTaskInteraction,
            section.InteractableObject);
        CheckTargetIndicator();
    }

    private void OnAsmTaskFinish()
    {
        // Section is copied to a local because TaskFinished nulls the field, and
        // HandleAdditionalTask must still run on it with the asm task's additional task.
        StoreSection storeSection = section;
        gameController.FinishedAsmTask(asmTask);
        TaskFinished();
        storeSection.HandleAdditionalTask(asmTask.details.additionalTask );
    }
    
    public void DoProcessCvp(StoreSection section)
    {
        this.section = section;
        MoveToAndAct(section.InteractableObject,
            OnProcessCvpStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.ProcessCVP;
    }
    
    private void OnProcessCvpStarted()
    {
        int totalGameMinutes;
        float totalSeconds;
        gameController.GetProcessCVPTimes(-1, out totalGameMinutes, out totalSeconds);
        gameSceneManager.DoAction(totalSeconds,
            totalGameMinutes,
            gameProperties.processCvpActionText,
            OnProcessCvpFinish,
            Library<TaskInteractionList>.Instance.ProcessCvpInteraction, 
            section.InteractableObject);
        CheckTargetIndicator();
    }
    private void OnProcessCvpFinish()
    {
        section.NeedsProcessCvp = false;
        TaskFinished();
        // Unlike the other section tasks, process CVP reports without calling HandleOutOfSequence.
        gameController.FinishedTask(DailyTaskType.ProcessCVP, true);
    }
    
    public void DoGoBacks(GoBacksHandler goBacksHandler)
    {
        this.goBacksHandler = goBacksHandler;
        MoveToAndAct(goBacksHandler.InteractableObject,
            OnGoBacksStarted );
        gameSceneManager.CurrentPlayerTask = DailyTaskType.GoBacks;
    }

    private void OnGoBacksStarted()
    {
        // Go-backs take their game-clock length from the department's task times and their
        // real-time length from gameProperties.
        int totalGameMinutes = gameController.DepartmentProperties.departmentTaskTimes.goBacksClockTime;
        float totalSeconds = gameProperties.goBacksLength;
        this.goBacksFinishTime = GameTime.Time + totalGameMinutes;
        gameSceneManager.DoAction( totalSeconds, 
            totalGameMinutes, 
            gameProperties.goBacksActionText, 
            OnGoBacksFinish);
        // The player is hidden and shown again by OnGoBacksReturn, which
        // CoroutineUtil.InvokeRealtime calls after goBacksVanishTime.
        playerCharacter.gameObject.SetActive(false);
        StartCoroutine(CoroutineUtil.InvokeRealtime(OnGoBacksReturn, goBacksVanishTime));
    }

    private void OnGoBacksReturn()
    {
        playerCharacter.gameObject.SetActive(true);
        
        float goBacksTime = gameProperties.goBacksLength - goBacksVanishTime;
        // Passes fill the time left after the vanish delay and are scaled by goBacksActionFactor.
        // For example, length 10 and vanish 1.5 leave 8.5 s; with 5 remaining go-backs, each pass
        // is 8.5 / 5 * 0.8 = 1.36 s. The game-clock end stays goBacksFinishTime.
        SetActionTimes(goBacksTime, goBacksTime / gameProfile.remainingGoBacks * goBacksActionFactor);
        DoMultipleAction(goBacksFinishTime, 
            gameProfile.remainingGoBacks, 
            Library<TaskInteractionList>.Instance.GoBacksInteraction, 
            GetNextTargetForGoBacks, 
            GetCutActionTime, 
            OnGoBacksPassFinished, null);
        gameSceneManager.EventManager.SendEvent("CharacterObserver.followCharacterEvent");
    }

    private void OnGoBacksFinish()
    {
        TaskFinished();
        ClearGoBacks();
    }

    public void DoStockPlants()
    {
        // Stock plants always work in the first water area.
        waterArea = gameSceneManager.WaterAreas[0];
        MoveToAndAct(waterArea.InteractableArea,
            StartStockPlants);
    }
    private void StartStockPlants()
    {
        gameSceneManager.CurrentPlayerTask = DailyTaskType.StockPlants;
        gameSceneManager.PatioHandler.RefreshState();
        this.taskStartTime = GameTime.Time;
        // Start and finish are recorded on the game clock, the finish stockPlantsTaskTime game
        // minutes after the start.
        this.taskFinishTime = taskStartTime + gameProperties.stockPlantsTaskTime;
        gameSceneManager.DoAction( gameProperties.stockPlantsTaskLength,
            gameProperties.stockPlantsTaskTime,
            gameProperties.stockPlantsActionText, 
            OnStockPlantsFinished);
        int stocks = waterArea.WaterAreaData.stocks;
        SetActionTimes(gameProperties.stockPlantsTaskLength, gameProperties.stockPlantsTaskLength / stocks);
        DoMultipleAction(GameTime.Time + gameProperties.stockPlantsTaskTime, 
            stocks,
            Library<TaskInteractionList>.Instance.StockPlantsInteraction, 
            GetNextSectionInWaterAisle, 
            GetCutActionTime, 
            OnStockPlantsPassFinished, null);
        // UpdatePatioHandler joins onUpdate for the task and is removed in OnStockPlantsFinished;
        // each start adds one subscription.
        onUpdate += UpdatePatioHandler;
    }

    private void OnStockPlantsFinished()
    {
        TaskFinished();
        gameController.FinishedStockPlants(true);
        gameSceneManager.PatioHandler.RefreshState();
        onUpdate -= UpdatePatioHandler;
    }

    public override void DoPlantDelivery()
    {
        // Camera follow stays off for the whole delivery, so any MoveToAndAct in between moves
        // without following; StopPlantDelivery restores it.
        cameraFollow = false;
        base.DoPlantDelivery();
    }

    protected override float RandomPlantDeliveryTime()
    {
        float baseTime = base.RandomPlantDeliveryTime();
        // With Time.timeScale above 1 the base time is divided by the scale, e.g. 6 s at scale 3
        // gives 2 s; at scale 1 or below the delay is a fixed 0.1.
        bool fastSleepTime = Time.timeScale > 1f;
        return fastSleepTime ? baseTime / Time.timeScale : 0.1f;
    }

    public override void StopPlantDelivery()
    {
        base.StopPlantDelivery();
        cameraFollow = true;
    }

    public override void DoEnsureElectronics()
    {
        base.DoEnsureElectronics();
        // The walk goes to the first ensure-electronics target after the base call has run.
        MoveToAndAct(ensureElectronicsHandler.Targets[0].InteractableObject, OnEnsureElectronicsStarted);
    }

    private void OnEnsureElectronicsStarted()
    {
        gameSceneManager.CurrentPlayerTask = DailyTaskType.EnsureElectronics;
        ensureElectronicsHandler.RefreshState();
        
        int totalGameMinutes = gameProperties.ensureElectronicsClockTime;
        // The real-time length comes from goBacksLength and the game-clock length from
        // ensureElectronicsClockTime.
        float totalSeconds = gameProperties.goBacksLength;

        // Same split as go-backs: total over remaining items, scaled by
        // ensureElectronicsActionFactor.
        SetActionTimes(totalSeconds, totalSeconds / gameProfile.remainingEnsureElectronics * ensureElectronicsActionFactor);
        
        // Here the passes are queued before DoAction is called, the reverse of the other
        // multi-pass tasks.
        DoMultipleAction(GameTime.Time + totalGameMinutes,
            gameProfile.remainingEnsureElectronics,
            Library<TaskInteractionList>.Instance.EnsureElectronicsInteraction,
            GetNextTargetForEnsureElectronics,
            GetCutActionTime,
            OnEnsureElectronicsPassFinished, null);
        
        gameSceneManager.DoAction( totalSeconds, 
            totalGameMinutes, 
            gameProperties.ensureElectronicsActionText, 
            OnEnsureElectronicsFinished);
    }

    private void OnEnsureElectronicsFinished()
    {
        TaskFinished();
        
        gameController.FinishedEnsureElectronics(true);
        // ClearEnsureElectronics runs after the success report.
        ClearEnsureElectronics();
    }
}
