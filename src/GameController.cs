/*
 * Runs the store simulation as one persistent singleton that owns the game profile, scene changes,
 * daily flow and task scoring. Init caches the data singletons and builds a table of department
 * jobs from child objects. It then subscribes to the clock events and either starts a fresh
 * profile or loads the saved one. Clock ticks drive associate lunch handling in TimeUpdated, and
 * the end of the clock runs EndDay. Task completions go through the FinishedTask overloads, which
 * add to three scores, advance the sequence step and set a dirty flag. LateUpdate turns that flag
 * into one JSON save, and StartDay and EndDay also advance an optional merchandising activity
 * through its scheduled days.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObleDor.Data;
using ObleDor.Event;
using ObleDor.IO;

public class GameController : Singleton<GameController>
{
    /// <summary>
    /// Every scene change opens this loading screen, so it must be assigned in the inspector.
    /// </summary>
    [Header("Global UI")] [SerializeField] private LoadingScreen loadingScreen;
    [SerializeField] private TaskIconResource taskIconResource;

    [Header("Game")]
    [SerializeField]
    private GameTimeController gameTimeController;
    [SerializeField] private CurveBallController curveBallController;
    [SerializeField] private string mainMenuSceneName = "main_menu";

    /// <summary>
    /// Holds the scene name between LoadScene and _LoadScene, because the loading screen's start
    /// callback takes no arguments.
    /// </summary>
    private string targetScene;

    /// <summary>
    /// The async load handle and the isFinishedLoading flag together decide when FinishedSceneLoad
    /// reports completion.
    /// </summary>
    private AsyncOperation sceneLoading;
    private bool isFinishedLoading;
    private GameProperties gameProperties;
    private ProductList productList;
    private AssociateList associateList;
    private GameProfile gameProfile;
    private StoreData storeData;
    private GameSceneInfoLibrary sceneInfoLibrary;
    private GameSceneInfo currentSceneInfo;
    private MerchandisingActivityData merchandisingActivity;

    /// <summary>
    /// Created with the controller, so listeners can be added in Init before any clock event fires.
    /// </summary>
    private EventManager eventManager = new EventManager();
    /// <summary>
    /// Set by task completion and MarkGameProfileDirty, then cleared by SaveGameProfile. Several
    /// changes within one frame therefore lead to a single file write.
    /// </summary>
    private bool isGameProfileDirty = false;
    /// <summary>
    /// One job per department, filled once in Init. Initial capacity 10 only presizes the
    /// dictionary and does not limit it.
    /// </summary>
    private Dictionary<Department, DepartmentJob> departmentJobs = new Dictionary<Department, DepartmentJob>(10);
    /// <summary>
    /// Chosen in GameProfileConnected from departmentJobs. It stays null when the profile's
    /// department has no job, and StartDay and EndDay then log warnings.
    /// </summary>
    private DepartmentJob activeDepartmentJob;

    /// <summary>
    /// Static cache for the save path, so FileIO.UseApplicationDirectory runs at most once per
    /// session unless the path comes back empty.
    /// </summary>
    private static string gameProfileName;

    public LoadingScreen LoadingScreen => loadingScreen;
    public GameTimeController GameTimeController => gameTimeController;
    public EventManager EventManager => eventManager;
    /// <summary>
    /// Reports day 0 while no profile is loaded, for example in the back room before a game starts.
    /// </summary>
    public int Day => null != gameProfile ? gameProfile.day : 0;
    public GameProfile GameProfile => gameProfile;
    public CapBinCartData CartData => null != gameProfile ? gameProfile.capBinCart : null;

    public float OscaScore => null != gameProfile ? gameProfile.oscaScore.Score : 0f;
    public float SalesScore => null != gameProfile ? gameProfile.salesScore.Score : 0f;
    public float CffScore => null != gameProfile ? gameProfile.cffScore.Score : 0f;
    public GameSceneInfo CurrentSceneInfo => currentSceneInfo;
    public CurveBallController CurveBallController => curveBallController;
    public MerchandisingActivityData MerchandisingActivity => merchandisingActivity;

    public MerchandisingActivityState MerchandisingActivityState => gameProfile.merchandisingActivityState;
    /// <summary>
    /// True only when both data objects exist and the profile's day equals the configured
    /// scan-features day.
    /// </summary>
    public bool IsScanFeaturesDay => null != gameProfile && null != gameProperties && gameProfile.day == gameProperties.scanFeaturesDay;
    /// <summary>
    /// Looks up the settings of the department the player manages. The getter returns null while no
    /// profile is loaded, and callers such as GoToGame dereference it directly.
    /// </summary>
    public GameProperties.DepartmentProperties DepartmentProperties
    {
        get
        {
            if (null != gameProfile)
            {
                return gameProperties.departmentProperties[gameProfile.managingDepartment];
            }
            return null;
        }
    }

    public ProductList ProductList => productList;
    public AssociateList AssociateList => associateList;
    public TaskIconResource TaskIconResource => taskIconResource;
    /// <summary>
    /// True when the current scene lists the player's managing department among its
    /// managingDepartments.
    /// </summary>
    public bool IsManagingScene => null != currentSceneInfo && currentSceneInfo.managingDepartments.Contains(gameProfile.managingDepartment);
    public DepartmentJob DepartmentJob => activeDepartmentJob;

    /// <summary>
    /// Order matters here: the department jobs and the scene info must exist before a profile is
    /// created or loaded. Both StartNewGame and LoadGameProfile call GameProfileConnected and
    /// StartDay-related code that reads them.
    /// </summary>
    protected override void Init()
    {
        Overlord.Validate();
        gameProperties = GameProperties.Instance;
        productList = ProductList.Instance;
        associateList = AssociateList.Instance;
        storeData = StoreData.Instance;
        sceneInfoLibrary = Library<GameSceneInfoLibrary>.Instance;

        // Setup department jobs
        DepartmentJob[] jobs = GetComponentsInChildren<DepartmentJob>(true);
        foreach (DepartmentJob job in jobs)
        {
            departmentJobs.Add(job.Department, job);
            job.Init();
        }

        // These two event names tie the clock to TimeUpdated on every tick and to EndDay when the
        // day's time runs out.
        eventManager.AddListener("timeUpdated", TimeUpdated);
        eventManager.AddListener("timeFinished", TimeFinished);

        // The scene info is resolved from the active scene's name. The result is used immediately
        // below, so the running scene needs an entry in the library.
        sceneInfoLibrary.GetSceneInfo(SceneManager.GetActiveScene().name, out currentSceneInfo);

        curveBallController.Init();

        // The back room scene skips profile setup entirely.
        if (GameScene.BackRoom != currentSceneInfo.gameScene)
        {
            if (false == HasSaveData())
            {
                // With no usable save, a new Grocery Dry Goods game starts with skipLoad true, so
                // the already-open scene is kept rather than reloaded.
                StartNewGame(null, Department.GroceryDryGoods, true);
            }
            else
            {
                LoadGameProfile();
                // The spawn point is used when the opened scene differs from the saved store area.
                // Opening the same area keeps the saved position.
                gameProfile.useSpawnPointPosition = !(currentSceneInfo.gameScene == gameProfile.currentStoreArea);
            }
        }
        
        // Stops the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Saving here, after all Update calls, collects every change made during the frame into one
    /// write.
    /// </summary>
    private void LateUpdate()
    {
        if (isGameProfileDirty)
        {
            SaveGameProfile();
        }
    }

    public void GoToMainMenu()
    {
        LoadScene(mainMenuSceneName);
    }

    public void GoToGame()
    {
        // Enters the start scene configured for the managing department. This needs a loaded
        // profile, because DepartmentProperties is null without one.
        GoToGameScene(DepartmentProperties.startScene);
    }

    /// <summary>
    /// Scenes unknown to the library are logged and ignored, leaving currentSceneInfo and the spawn
    /// flag unchanged.
    /// </summary>
    public void GoToGameScene(GameScene storeSection, bool useSpawnPosition = true)
    {
        if (sceneInfoLibrary.GetSceneInfo(storeSection, out GameSceneInfo sceneInfo))
        {
            currentSceneInfo = sceneInfo;
            gameProfile.useSpawnPointPosition = useSpawnPosition;
            LoadScene(sceneInfo.sceneName);
        }
        else
        {
            Debug.LogError("Unknown scene: " + storeSection.ToString());
        }
    }

    /// <summary>
    /// isFinishedLoading is reset first so that a signal from the previous scene cannot end the new
    /// load. The loading screen receives FinishedSceneLoad as its completion check, _LoadScene as
    /// the action that starts the load, and MarkGameProfileDirty so the profile is saved around the
    /// transition.
    /// </summary>
    private void LoadScene(string scene)
    {
        isFinishedLoading = false;
        targetScene = scene;
        loadingScreen.Open(FinishedSceneLoad, _LoadScene, null, MarkGameProfileDirty);
    }

    private void _LoadScene()
    {
        sceneLoading = SceneManager.LoadSceneAsync(targetScene);
    }

    /// <summary>
    /// Completion needs both the async operation to be done and an explicit FinishedLoading call
    /// from the new scene. Before _LoadScene has run, the null handle gives false.
    /// </summary>
    private bool FinishedSceneLoad()
    {
        if (null == sceneLoading)
        {
            return false;
        }

        return sceneLoading.isDone && isFinishedLoading;
    }

    /// <summary>
    /// Called from outside once the new scene has finished its own setup. Without this call
    /// FinishedSceneLoad stays false.
    /// </summary>
    public void FinishedLoading()
    {
        isFinishedLoading = true;
    }

    /// <summary>
    /// Runs on each clock tick. It copies the clock into the profile, updates each associate's
    /// lunch state, and at the register lunch minute triggers register reassignment.
    /// </summary>
    private void TimeUpdated()
    {
        if (null == gameProfile)
        {
            return;
        }

        int time = GameTime.Time;
        // Storing the time on every tick means a save taken at any moment resumes at that clock
        // time through SetTime in LoadGameProfile.
        gameProfile.time = time;

        List<AssociateData> associates = gameProfile.associates;
        foreach (AssociateData associateData in associates)
        {
            // Each associate's own TimeUpdated runs before the working check, so off-shift
            // associates are still updated.
            associateData.TimeUpdated();
            if (false == associateData.isWorking)
            {
                continue;
            }

            // Lunch can start only when the associate is idle or in an interruptible task, and
            // once the clock reaches their lunchTime.
            if (false == associateData.HasTask || associateData.IsTaskInterruptable)
            {
                // Check for lunch
                if (associateData.NeedsLunch && time >= associateData.lunchTime)
                {
                    bool canGoToLunch = true;

                    // Checkout if any other associates can take this register's lunch
                    if (DailyTaskUtil.HasRegisterAssignment(associateData.assignment))
                    {
                        canGoToLunch = CheckOtherRegisterAssignmentAvailable(associateData.guid);
                    }

                    if (canGoToLunch)
                    {
                        associateData.GoToLunch();
                        if (DailyAssignment.Register == associateData.assignment)
                        {
                            // Register lunch needs replaced
                            GameSceneManager.Instance.StartRegisterLunchWorker(associateData.guid);
                        }
                    }
                }
            }
            else if (associateData.OnLunch)
            {
                bool finished = associateData.CheckLunchFinished();
                if (finished && DailyAssignment.Register == associateData.assignment)
                {
                    GameSceneManager.Instance.StopRegisterLunchWorker(associateData.guid);
                }
            }
        }

        int registerLunchTime = DepartmentProperties.lunchRegisterTime;
        // Exact equality makes this fire on the single tick whose time matches lunchRegisterTime,
        // not on every later tick.
        if (GameTime.Time == registerLunchTime)
        {
            if (gameProfile.playerAssignment == DailyAssignment.Register)
            {
                GameSceneManager.Instance.RegisterLunchReassignmentPlayer();
            }
            else
            {
                // Only the first associate on the Register assignment is reassigned, because the
                // loop breaks after one.
                foreach (AssociateData associateData in associates)
                {
                    if (associateData.assignment == DailyAssignment.Register)
                    {
                        GameSceneManager.Instance.RegisterLunchReassignment(associateData);
                        break;
                    }
                }
            }
        }
    }

    private void TimeFinished()
    {
        EndDay();
    }

    /// <summary>
    /// Finds the register the worker is on and takes the other slot on it: the additional slot if
    /// the worker is the main assignee, otherwise the main slot. It returns true if that other
    /// worker is available. "Player" is the player's id, and the player counts as available unless
    /// their current task is Lunch. An associate is available when not on lunch. Missing data
    /// returns false.
    /// </summary>
    public bool CheckOtherRegisterAssignmentAvailable(string workerGuid)
    {
        StoreData.StoreDepartmentData departmentData = GetDepartmentData();
        if (null == departmentData)
        {
            return false;
        }

        if (departmentData.GetAssignedRegister(workerGuid, out CashRegisterInfo registerInfo))
        {
            string otherWorkerGuid;
            // Example: if assignedId is "a1", additionalAssignedId is "Player" and workerGuid is
            // "a1", then the other worker is "Player".
            if (workerGuid == registerInfo.assignedId)
            {
                otherWorkerGuid = registerInfo.additionalAssignedId;
            }
            else
            {
                otherWorkerGuid = registerInfo.assignedId;
            }

            if ("Player" == otherWorkerGuid)
            {
                if (GameSceneManager.Instance.CurrentPlayerTask != DailyTaskType.Lunch)
                {
                    return true;
                }
            }
            else
            {
                if (gameProfile.GetAssociate(otherWorkerGuid, out AssociateData associateData))
                {
                    if (false == associateData.OnLunch)
                    {
                        return true;
                    }
                }
                else
                {
                    Debug.LogError("Can not find associate: " + otherWorkerGuid);
                }
            }
        }
        else
        {
            Debug.LogError("Can not find register for worker id: " + workerGuid);
        }

        return false;
    }

    /// <summary>
    /// Weeks have five days here. When day 5 advances to 6, week goes up by one and day returns to
    /// 1. StartDay then sees day 1 and starts a new department week.
    /// </summary>
    public void AdvanceDay()
    {
        gameProfile.day++;
        if (6 == gameProfile.day)
        {
            gameProfile.week++;
            gameProfile.day = 1;
        }

        // The day is reset before the scene loads, and the clock is set running at the end so no
        // time passes during setup.
        StartDay(true);
        GoToGame();
        gameTimeController.IsRunning = true;
    }

    /// <summary>
    /// advanceDay is passed through to the profile, and new games call this with false. The curve
    /// balls and the clock reset first, then the merchandising schedule for the new total day, then
    /// the department job.
    /// </summary>
    private void StartDay(bool advanceDay)
    {
        curveBallController.NewDay();
        gameTimeController.ResetTime();
        gameProfile.NewDay(advanceDay);

        MerchandisingActivityStartDay();

        if (null != activeDepartmentJob)
        {
            // StartWeek runs before StartDay on day 1. That covers both the first game day and
            // each day 1 reached by AdvanceDay.
            if (gameProfile.day == 1)
            {
                activeDepartmentJob.StartWeek();
            }

            activeDepartmentJob.StartDay();
        }
        else
        {
            Debug.LogWarning("Start Day - department not set up:" + gameProfile.managingDepartment);
        }

        // The scene manager is told only when one is active, so this also works from scenes
        // without it, such as during StartNewGame in Init.
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.StartDay();
        }
    }

    /// <summary>
    /// The merchandising results are settled before the department job and the profile close the
    /// day. The activity cleanup runs after GameSceneManager.EndDay, and the dirty flag is set last
    /// so the next LateUpdate saves the finished day.
    /// </summary>
    private void EndDay()
    {
        MerchandisingActivityEndDay();

        if (null != activeDepartmentJob)
        {
            activeDepartmentJob.EndDay();
        }
        else
        {
            Debug.LogWarning("End Day - department not set up:" + gameProfile.managingDepartment);
        }

        // The clock is paused first so no tick can arrive while end-of-day state is being written.
        gameTimeController.IsPaused = true;
        curveBallController.EndDay();
        gameProfile.EndDay();

        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EndDay();
        }

        EndDayCleanUp();

        MarkGameProfileDirty();
    }

    private void EndDayCleanUp()
    {
        // Check Merchandising activity
        // On the last day, we need to finish out the activity
        // And clean up the data
        if (null != merchandisingActivity && gameProfile.TotalDays == merchandisingActivity.EndDayTotal)
        {
            Debug.Log("Activity over - " + merchandisingActivity.id);
            CleanUpMerchandisingActivity();
        }
    }

    /// <summary>
    /// A department without its own task scores falls back to the global defaults in
    /// GameProperties.
    /// </summary>
    public GameProperties.DepartmentTaskScores GetTaskScores()
    {
        GameProperties.DepartmentProperties departmentProperties = DepartmentProperties;
        return departmentProperties.departmentTaskScores == null
            ? gameProperties.defaultTaskScores
            : departmentProperties.departmentTaskScores;
    }

    /// <summary>
    /// Each amount is added as given, so a negative configured value lowers the score.
    /// </summary>
    public void AddSalesScore(int amount)
    {
        gameProfile.salesScore.Add(amount, true);
    }

    public void AddOscaScore(int amount)
    {
        gameProfile.oscaScore.Add(amount, true);
    }

    public void AddCffScore(int amount)
    {
        gameProfile.cffScore.Add(amount, true);
    }

    /// <summary>
    /// All three whole scores must reach their department targets. Falling below any one of them
    /// returns false. Example: targets 100/80/50 with scores 120/79/60 fail on OSCA.
    /// </summary>
    public bool CheckCanAdvance()
    {
        GameProperties.DepartmentProperties departmentProperties = DepartmentProperties;
        if (gameProfile.salesScore.WholeScore < departmentProperties.targetSalesScore)
        {
            return false;
        }

        if (gameProfile.oscaScore.WholeScore < departmentProperties.targetOscaScore)
        {
            return false;
        }

        if (gameProfile.cffScore.WholeScore < departmentProperties.targetCffScore)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps a daily task to its sales and OSCA amounts from GetTaskScores, with register scores
    /// coming from GameProperties instead. The profile is then told the task finished, and the
    /// shared string overload applies the scores. With scored false all amounts stay 0 and only the
    /// completion and log are recorded. The CFF amount cs is never set by this overload.
    /// </summary>
    public void FinishedTask(DailyTaskType taskType, bool correctly = true, bool playCelebration = true,
        bool scored = true, bool isAssociate = false)
    {
        int ss = 0;
        int os = 0;
        int cs = 0;
        GameProperties gameProperties = GameProperties.Instance;
        GameProperties.DepartmentTaskScores departmentTaskScores = GetTaskScores();
        // The label gets an "(Associate) " prefix so log lines show who finished the task.
        string taskString = isAssociate ? "(Associate) " : string.Empty;
        if (scored)
        {
            switch (taskType)
            {
                case DailyTaskType.Fillouts:
                    ss = departmentTaskScores.fillOutSalesScore;
                    os = departmentTaskScores.fillOutOscaScore;
                    taskString += "Fill Outs";
                    break;
                case DailyTaskType.SectionWork:
                    os = departmentTaskScores.sectionWorkOscaScore;
                    taskString = "Section Work";
                    break;
                case DailyTaskType.ScanFeatures:
                    os = departmentTaskScores.scanFeaturesOscaScore;
                    taskString += "Scan Features";
                    break;
                case DailyTaskType.PriceChanges:
                    ss = departmentTaskScores.changePriceSalesScore;
                    os = departmentTaskScores.changePriceOscaScore;
                    taskString += "Price Changes";
                    break;
                case DailyTaskType.InventoryOverstock:
                    // For tasks with correct and incorrect outcomes, correctly picks between the
                    // reward fields and the penalty fields. The penalty values are added as they
                    // are, so their sign comes from the data.
                    ss = correctly
                        ? departmentTaskScores.inventoryOverstockSalesScore
                        : departmentTaskScores.inventoryOverstockSalesPenalty;
                    os = correctly
                        ? departmentTaskScores.inventoryOverstockOscaScore
                        : departmentTaskScores.inventoryOverstockOscaPenalty;
                    taskString += correctly ? "Inventory Overstock" : "Inventory Overstock Fail";
                    break;
                case DailyTaskType.InventoryOverstockBack:
                    ss = correctly
                        ? departmentTaskScores.inventoryOverstockSalesScore
                        : departmentTaskScores.inventoryOverstockSalesPenalty;
                    os = correctly
                        ? departmentTaskScores.inventoryOverstockOscaScore
                        : departmentTaskScores.inventoryOverstockOscaPenalty;
                    taskString += correctly ? "Inventory Overstock (Back)" : "Inventory Overstock Fail";
                    break;
                case DailyTaskType.CapBins:
                    ss = correctly
                        ? departmentTaskScores.capBinSalesScore
                        : departmentTaskScores.capBinSalesPenalty;
                    os = correctly
                        ? departmentTaskScores.capBinOscaScore
                        : departmentTaskScores.capBinOscaPenalty;
                    taskString += correctly ? "Cap Bins" : "Cap Bins Fail";
                    break;
                case DailyTaskType.StockPicks:
                    ss = correctly
                        ? departmentTaskScores.stockPicksSalesScore
                        : departmentTaskScores.stockPicksSalesPenalty;
                    os = correctly
                        ? departmentTaskScores.stockPicksOscaScore
                        : departmentTaskScores.stockPicksOscaPenalty;
                    taskString += correctly ? "Stock Picks" : "Stock Picks Fail";
                    break;
                case DailyTaskType.ProcessCVP:
                    ss = departmentTaskScores.processCvpSalesScore;
                    os = departmentTaskScores.processCvpOscaScore;
                    taskString += "Process CVP";
                    break;
                // Both register task types score the same global register values, independent of
                // department.
                case DailyTaskType.Register:
                case DailyTaskType.RegisterInitial:
                    ss = gameProperties.registerSalesScore;
                    os = gameProperties.registerOscaScore;
                    taskString += "Register";
                    break;
                // Go backs return before the profile is told and before any log. Their scoring
                // happens in FinishedGoBacks.
                case DailyTaskType.GoBacks:
                    // Scored seperately
                    return;
                // Unknown types still fall through to the profile and log with zero scores, after
                // an error is logged.
                default:
                    taskString += "Unknown type: " + taskType.ToString();
                    Debug.LogError(taskString);
                    break;
            }
        }

        gameProfile.FinishedTask(taskType);
        FinishedTask(taskString, ss, os, cs, correctly, playCelebration);
    }

    /// <summary>
    /// Scores customer curve balls on the CFF score only, since sales and OSCA stay 0. Unlike the
    /// daily-task overload it does not call gameProfile.FinishedTask.
    /// </summary>
    public void FinishedTask(CustomerCurveBallType taskType, bool correctly = true, bool playCelebration = true)
    {
        int ss = 0;
        int os = 0;
        int cs = 0;
        GameProperties gameProperties = GameProperties.Instance;
        string taskString = string.Empty;
        GameProperties.DepartmentTaskScores departmentTaskScores = GetTaskScores();
        switch (taskType)
        {
            // Code White gives the same CFF amount whether or not it was handled correctly. Only
            // the log label differs.
            case CustomerCurveBallType.CodeWhite:
                cs = departmentTaskScores.codeWhiteCffScore;
                taskString = correctly ? "Code White Assisted" : "Code White Fail";
                break;
            case CustomerCurveBallType.Directions:
                cs = correctly
                    ? departmentTaskScores.customerDirectionsCffScore
                    : departmentTaskScores.customerDirectionsCffPenalty;
                taskString = correctly ? "Customer Directions" : "Customer Directions Fail";
                break;
            case CustomerCurveBallType.PersonalShopper:
                cs = correctly
                    ? departmentTaskScores.customerPersonalShopperCffScore
                    : departmentTaskScores.customerPersonalShopperCffPenalty;
                taskString = correctly ? "Personal Shopper" : "Personal Shopper Fail";
                break;
            case CustomerCurveBallType.TenFoot:
                cs = correctly
                    ? departmentTaskScores.customerInteractCffScore
                    : departmentTaskScores.customerInteractCffPenalty;
                taskString = correctly ? "Ten Foot" : "Ten Foot Fail";
                break;
            default:
                taskString = "Unknown type: " + taskType.ToString();
                Debug.LogError(taskString);
                break;
        }

        FinishedTask(taskString, ss, os, cs, correctly, playCelebration);
    }

    /// <summary>
    /// ASM task scores come from the task's own details rather than the department tables, and they
    /// are always recorded as correct with celebration.
    /// </summary>
    public void FinishedAsmTask(AsmTask asmTask)
    {
        gameProfile.FinishedAsmTask(asmTask);
        AsmTaskDetails asmTaskDetails = asmTask.details;
        FinishedTask("Asm Task", asmTaskDetails.salesScore, asmTaskDetails.oscaScore, asmTaskDetails.cffScore, true, true);
    }

    /// <summary>
    /// The three public overloads detach the sales floor task from its holder before scoring. A
    /// second call on the same holder then finds null and logs an error instead of scoring twice.
    /// </summary>
    public void FinishedSalesFloorTask(StoreSectionInfo sectionInfo)
    {
        if (null == sectionInfo)
        {
            return;
        }

        SalesFloorTask salesFloorTask = sectionInfo.salesFloorTask;
        sectionInfo.salesFloorTask = null;
        FinishedSalesFloorTask(salesFloorTask);
    }

    public void FinishedSalesFloorTask(BackStockSectionInfo sectionInfo)
    {
        if (null == sectionInfo)
        {
            return;
        }

        SalesFloorTask salesFloorTask = sectionInfo.salesFloorTask;
        sectionInfo.salesFloorTask = null;
        FinishedSalesFloorTask(salesFloorTask);
    }

    public void FinishedSalesFloorTask(StoreTaskTargetData targetData)
    {
        if (null == targetData)
        {
            return;
        }

        SalesFloorTask salesFloorTask = targetData.salesFloorTask;
        targetData.salesFloorTask = null;
        FinishedSalesFloorTask(salesFloorTask);
    }

    /// <summary>
    /// All three scores come from the task itself.
    /// </summary>
    private void FinishedSalesFloorTask(SalesFloorTask salesFloorTask)
    {
        if (null == salesFloorTask)
        {
            Debug.LogError("Sales floor task is null", this);
            return;
        }

        FinishedTask("Sales Floor Task", salesFloorTask.salesScore, salesFloorTask.oscaScore, salesFloorTask.cffScore, true, true);
    }

    /// <summary>
    /// The completion flag is set before scoring, so CheckSequence inside FinishedTask already sees
    /// go backs as done.
    /// </summary>
    public void FinishedGoBacks()
    {
        gameProfile.completedGoBacks = true;
        GameProperties.DepartmentTaskScores departmentTaskScores = GetTaskScores();
        FinishedTask("Go Backs", departmentTaskScores.goBacksSalesScore, departmentTaskScores.goBacksOscaScore, 0, true, true);
    }

    /// <summary>
    /// A caught criminal scores criminalSalesScore, celebrating if asked. An escape applies
    /// criminalSalesPenalty through Penalize. In both cases the criminal customer id is cleared so
    /// the curve ball is not handled again.
    /// </summary>
    public void FinishedAssetProtection(bool caught, bool celebrate)
    {
        GameProperties.DepartmentTaskScores departmentTaskScores = GetTaskScores();
        if (caught)
        {
            FinishedTask("Asset Protection", departmentTaskScores.criminalSalesScore, 0, 0,
                caught, celebrate);
        }
        else
        {
            Penalize("Asset Protection", departmentTaskScores.criminalSalesPenalty, 0, 0);
        }

        gameProfile.criminalCustomerId = string.Empty;
    }

    public void FinishedCustomerInteraction()
    {
        FinishedTask(CustomerCurveBallType.TenFoot);
    }

    /// <summary>
    /// A failure uses the TenFoot penalty without a celebration and shows a negative message.
    /// </summary>
    public void FailedCustomerInteraction()
    {
        FinishedTask(CustomerCurveBallType.TenFoot, false, false);
        GameSceneManager.Instance.AddMessage(gameProperties.customerInteractFailMsg, MessageUIType.Negative);
    }

    public void FailedToAssignWatering()
    {
        Penalize("Unassigned Watering", gameProperties.wateringSalesPenalty, 0, 0);
        GameSceneManager.Instance.AddMessage(gameProperties.wateringPenaltyMessage, MessageUIType.Negative);
    }

    /// <summary>
    /// Shared end of every scoring path. Zero amounts are skipped, the optional celebration plays,
    /// and a log line is written. The sequence step is re-evaluated and the profile marked dirty.
    /// Example: ("Stock Picks", 5, 2, 0) adds 5 sales and 2 OSCA and leaves CFF untouched.
    /// </summary>
    public void FinishedTask(string task, int salesScore, int oscaScore, int cffScore, bool correctly,
        bool playCelebration)
    {
        // The int scores are compared to 0f, which behaves the same as comparing to 0.
        if (salesScore != 0f)
        {
            AddSalesScore(salesScore);
        }

        if (oscaScore != 0f)
        {
            AddOscaScore(oscaScore);
        }

        if (cffScore != 0f)
        {
            AddCffScore(cffScore);
        }

        // Celebrating reads GameSceneManager.Instance.PlayerCharacter, so a celebration needs a
        // game scene with a player.
        if (playCelebration)
        {
            GameSceneManager.Instance.PlayerCharacter.Celebrate(correctly);
        }

        gameProfile.AddLog(string.Format("Task Finished - task: {0}, salesScore: {1}, oscaScore: {2}, cffScore: {3}",
            task, salesScore,
            oscaScore, cffScore));
        // Checking the sequence after the scores lets the sequence order move on as soon as this
        // task's effects are recorded.
        CheckSequence();

        isGameProfileDirty = true;
    }

    /// <summary>
    /// Scores first, then drops the water schedule entry in progress and records the daily task.
    /// The seen-message flag is reset so the next watering message can show.
    /// </summary>
    public void FinishedWatering(bool playCelebration)
    {
        FinishedTask("Watering", gameProperties.wateringSalesScore, 0, 0, true, playCelebration);
        gameProfile.RemoveCurrentWaterSchedule();
        gameProfile.FinishedTask(DailyTaskType.Watering);
        gameProfile.wateringSeenMessage = false;
    }

    public void FinishedRegister(bool playCelebration)
    {
        FinishedTask("Register", gameProperties.registerSalesScore, gameProperties.registerOscaScore, 0, true,
            playCelebration);
    }

    /// <summary>
    /// Delivery scores nothing itself. It starts the stock-plants requirement and its penalty
    /// timer.
    /// </summary>
    public void FinishedPlantsDelivery()
    {
        FinishedTask("Plants Delivery", 0, 0, 0, true, true);
        gameProfile.plantDeliveryFinished = true;
        gameProfile.stockPlantsNeeded = true;
        // The first penalty is due one rate interval from now. Example: time 600 with a rate of 30
        // gives 630.
        gameProfile.stockPlantsNextPenaltyTime = GameTime.Time + gameProperties.stockPlantsPenaltyRate;
    }

    /// <summary>
    /// Clears the stock-plants need that FinishedPlantsDelivery set, so no further penalty time
    /// applies.
    /// </summary>
    public void FinishedStockPlants(bool playCelebration)
    {
        FinishedTask("Stock Plants", gameProperties.stockPlantsSalesScore, 0, 0, true, playCelebration);
        gameProfile.stockPlantsNeeded = false;
        gameProfile.FinishedTask(DailyTaskType.StockPlants);
        GameSceneManager.Instance.FinishedStockPlants();
    }

    public void FinishedEnsureElectronics(bool playCelebration)
    {
        FinishedTask("Ensure Electronics", gameProperties.ensureElectronicsSalesScore, 0, 0, true, playCelebration);
        gameProfile.ensureElectronicsNeeded = false;
        gameProfile.FinishedTask(DailyTaskType.EnsureElectronics);
        GameSceneManager.Instance.FinishedEnsureElectronics();
    }

    /// <summary>
    /// Applies the given amounts exactly as passed. Negative configured penalties therefore lower
    /// the scores. Unlike FinishedTask it does not check the sequence or set the dirty flag, and it
    /// writes a "Penalty" log line.
    /// </summary>
    public void Penalize(string reason, int salesPenalty, int oscaPenalty, int cffPenalty)
    {
        if (salesPenalty != 0f)
        {
            AddSalesScore(salesPenalty);
        }

        if (oscaPenalty != 0f)
        {
            AddOscaScore(oscaPenalty);
        }

        if (cffPenalty != 0f)
        {
            AddCffScore(cffPenalty);
        }

        gameProfile.AddLog(string.Format("Penalty - reason: {0}, salesPenalty: {1}, oscaPenalty: {2}, cffPenalty: {3}",
            reason, salesPenalty, oscaPenalty, cffPenalty));
    }

    /// <summary>
    /// Takes positive amounts and subtracts them. Note the parameter order: OSCA comes first, then
    /// sales, then CFF.
    /// </summary>
    public void AddDayStartPenalty(int osca, int sales, int cff)
    {
        gameProfile.salesScore.Add(-sales, false);
        gameProfile.oscaScore.Add(-osca, false);
        gameProfile.cffScore.Add(-cff, false);
    }

    /// <summary>
    /// True when no back-stock bin in the managing department still needs a cap bin. An empty bin
    /// list returns true.
    /// </summary>
    public bool HasCappedAllBins()
    {
        StoreData.StoreDepartmentData storeData = GetDepartmentData();
        foreach (BackStockSectionInfo bin in storeData.bins)
        {
            if (bin.NeedsCapBin)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Overstock is finished when no overstock carts remain.
    /// </summary>
    public bool HasFinishedInventoryOverstock()
    {
        return 0 == gameProfile.overstockCarts.Count;
    }

    /// <summary>
    /// Back-cart overstock counts as handled when every remaining cart has started investigating,
    /// or when no carts remain.
    /// </summary>
    public bool HasFinishedInventoryOverstockBackCarts()
    {
        List<OverstockCartData> overstockCarts = gameProfile.overstockCarts;
        if (0 == overstockCarts.Count)
        {
            return true;
        }

        foreach (OverstockCartData overstockCartData in overstockCarts)
        {
            if (false == overstockCartData.startInvestigating)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True when no front aisle of the department needs a fill out.
    /// </summary>
    public bool HasDoneFillOuts()
    {
        StoreData.StoreDepartmentData storeData = GetDepartmentData();
        foreach (StoreFrontAisleData aisle in storeData.aisles)
        {
            if (aisle.NeedsFillout)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Check if there are sections that we didn't do work on yesterday or earlier
    /// </summary>
    public bool HasCarryOvers()
    {
        StoreData.StoreDepartmentData storeData = GetDepartmentData();

        // Check Front Sections
        if (HasCarryOvers(storeData.frontSections))
        {
            return true;
        }

        // Check Endcaps
        if (HasCarryOvers(storeData.endcaps))
        {
            return true;
        }

        // Check features
        if (HasCarryOvers(storeData.features))
        {
            return true;
        }

        // Check non-category displays
        if (HasCarryOvers(storeData.displays))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A section counts as carried over when any of its price-change day, section-work age or
    /// scan-features age is 1 or more, meaning the work has been waiting since at least the
    /// previous day.
    /// </summary>
    private bool HasCarryOvers(IEnumerable<StoreSectionInfo> sections)
    {
        foreach (StoreSectionInfo sectionInfo in sections)
        {
            if (1 <= sectionInfo.priceChangeDay || 1 <= sectionInfo.sectionWorkAge ||
                1 <= sectionInfo.scanFeaturesAge)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only endcaps and features are checked for scanning, not front sections or displays.
    /// </summary>
    public bool HasScanFeaturesTask()
    {
        StoreData.StoreDepartmentData storeData = GetDepartmentData();

        // Check Endcaps
        List<StoreSectionInfo> endcaps = storeData.endcaps;
        foreach (StoreSectionInfo sectionInfo in endcaps)
        {
            if (sectionInfo.needsFeaturesScanned)
            {
                return true;
            }
        }

        // Check features
        List<StoreSectionInfo> features = storeData.features;
        foreach (StoreSectionInfo sectionInfo in features)
        {
            if (sectionInfo.needsFeaturesScanned)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// "Player" in wateringAssignedId marks the player, matching the id used for register slots.
    /// </summary>
    public void AssignWateringPlayer()
    {
        gameProfile.wateringAssignedId = "Player";
        gameProfile.playerAssignment = DailyAssignment.Watering;
        AddWateringSchedule();
    }

    public void AssignWatering(AssociateData associateData)
    {
        gameProfile.wateringAssignedId = associateData.guid;
        associateData.assignment = DailyAssignment.Watering;
        AddWateringSchedule();
    }

    /// <summary>
    /// Adds one watering entry per time slot in today's weather. The first entry carries no OSCA
    /// penalty and later ones carry wateringPenalty times wateringAdditionalPenaltyTime. Example: a
    /// penalty of 2 and a time of 5 give 10 on the second and later slots. aboveAssignmentTime
    /// records whether watering was assigned at or after the penalty time.
    /// </summary>
    private void AddWateringSchedule()
    {
        WeatherData weatherData = gameProfile.weatherData;
        bool aboveAssignmentTime = GameTime.Time >= gameProperties.wateringAssignmentPenaltyTime;
        int oscaPenalty = gameProfile.wateringPenalty * GameProperties.Instance.wateringAdditionalPenaltyTime;

        bool first = true;
        foreach (WeatherWateringTimeData wateringTimeData in weatherData.timeData)
        {
            gameProfile.wateringSchedule.Add(new WateringScheduledData(wateringTimeData, aboveAssignmentTime,
                first ? 0 : oscaPenalty));
            first = false;
        }
    }

    /// <summary>
    /// Counts who is doing a task type: the player if the current player task matches, plus each
    /// associate whose active task matches.
    /// </summary>
    public int GetWorkingCount(DailyTaskType taskType)
    {
        int count = 0;

        if (taskType == GameSceneManager.Instance.CurrentPlayerTask)
        {
            count++;
        }

        foreach (AssociateData associateData in gameProfile.associates)
        {
            if (associateData.HasTask && taskType == associateData.taskData.taskType)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A lunch assignment fills the register's additional slot, and a regular one fills the main
    /// slot. CheckOtherRegisterAssignmentAvailable relies on these two slots.
    /// </summary>
    public void AssignRegisterPlayer(RegisterHandler register, bool lunchAssignment)
    {
        if (lunchAssignment)
        {
            register.CashRegisterInfo.additionalAssignedId = "Player";
            gameProfile.playerAssignment = DailyAssignment.RegisterLunch;
        }
        else
        {
            register.CashRegisterInfo.assignedId = "Player";
            gameProfile.playerAssignment = DailyAssignment.Register;
        }
    }

    public void AssignRegister(RegisterHandler register, AssociateData associateData, bool lunchAssignment)
    {
        if (lunchAssignment)
        {
            register.CashRegisterInfo.additionalAssignedId = associateData.guid;
            associateData.assignment = DailyAssignment.RegisterLunch;
        }
        else
        {
            register.CashRegisterInfo.assignedId = associateData.guid;
            associateData.assignment = DailyAssignment.Register;
        }
    }

    /// <summary>
    /// Loads the save and then enters its stored store area with useSpawnPosition false, so the
    /// saved player position is kept.
    /// </summary>
    public void ContinueGame()
    {
        LoadGameProfile();
        GoToGameScene(gameProfile.currentStoreArea, false);
    }

    /// <summary>
    /// Builds a fresh profile for the department and resets its scores. The new profile is
    /// connected to the curve balls, and the store and any activity are reset. After the department
    /// job is selected, day 1 of the game starts. skipLoad true, as used from Init, keeps the
    /// current scene instead of loading the department's start scene.
    /// </summary>
    public void StartNewGame(BodyData bodyData, Department department, bool skipLoad = false)
    {
        gameProfile = new GameProfile();
        gameProfile.SetDepartment(department);
        gameProfile.playerBodyData = bodyData;
        gameProfile.salesScore.Reset();
        gameProfile.oscaScore.Reset();
        gameProfile.cffScore.Reset();

        // These steps need the new profile in place: CleanUpMerchandisingActivity writes profile
        // fields and reads department data from the store just rebuilt by NewStore.
        curveBallController.Connect(gameProfile);
        storeData.NewStore();
        CleanUpMerchandisingActivity();

        // Must come before NewGame and StartDay, because it selects activeDepartmentJob and sets
        // the lunch time they depend on.
        GameProfileConnected();

        // Start Day
        if (null != activeDepartmentJob)
        {
            activeDepartmentJob.NewGame();
        }

        StartDay(false);

        if (false == skipLoad)
        {
            GoToGame();
        }
    }

    /// <summary>
    /// Resolved once and cached in a static, so every instance and load uses the same save path.
    /// </summary>
    public static string GameProfileFileName
    {
        get
        {
            if (string.IsNullOrEmpty(gameProfileName))
            {
                gameProfileName = FileIO.UseApplicationDirectory("gameProfile");
            }

            return gameProfileName;
        }
    }

    /// <summary>
    /// Reads only the version field of the save. A file whose version is 9 or lower counts as no
    /// save data, and Init then starts a new game.
    /// </summary>
    public bool HasSaveData()
    {
        if (FileIO.GetTextFromFile(GameProfileFileName, out string saveData))
        {
            GameProfileVersion version = JsonConvert.DeserializeObject<GameProfileVersion>(saveData);
            return version.version > 9;
        }

        return false;
    }

    /// <summary>
    /// Deserializes the whole profile and lets it update its own version. Store data is restored
    /// for the managing department and the clock resumes at the saved time. It then rebuilds
    /// runtime links that JSON does not hold: the department job, active curve balls and the
    /// merchandising activity. If no save file exists, nothing changes.
    /// </summary>
    public void LoadGameProfile()
    {
        if (FileIO.GetTextFromFile(GameProfileFileName, out string profile))
        {
            gameProfile = JsonConvert.DeserializeObject<GameProfile>(profile);
            gameProfile.CheckVersion();
            storeData.Load(gameProfile.storeSaveData, gameProfile.managingDepartment);

            // The clock is set from the profile so TimeUpdated resumes from the saved minute.
            gameTimeController.SetTime(gameProfile.time);
            curveBallController.Connect(gameProfile);

            GameProfileConnected();

            // One Code White curve ball is reconnected even if several customers are in that
            // state, because the loop breaks at the first match.
            foreach (CustomerData customerData in gameProfile.customers)
            {
                if (CustomerCurveBallType.CodeWhite == customerData.currentCurveBall)
                {
                    curveBallController.ReconnectCurveball(curveBallController.CodeWhiteCurveBall);
                    break;
                }
            }

            if (gameProfile.HasSpill)
            {
                curveBallController.ReconnectCurveball(curveBallController.SpillCurveBall);
                // Spill immunity time is held in a static on SpillLocation, so it must be restored
                // here as well as reconnecting the spill.
                SpillLocation.SpillImmunityTime = gameProfile.spillImmunityTime;
            }

            if (gameProfile.HasLargeItemCurveBall)
            {
                curveBallController.ReconnectCurveball(curveBallController.LargeItemCurveBall);
            }

            if (false == string.IsNullOrEmpty(gameProfile.associateSlipId))
            {
                curveBallController.ReconnectCurveball(curveBallController.AssociateSlipCurveBall);
            }

            // The saved activity is matched by id against the department's activity list. A
            // missing id leaves merchandisingActivity null and is cleaned up so the profile does
            // not keep a dangling id.
            if (false == string.IsNullOrEmpty(gameProfile.merchandisingActivityId))
            {
                List<MerchandisingActivityData> activities = DepartmentProperties.merchandisingActivities;
                foreach (MerchandisingActivityData activity in activities)
                {
                    if (gameProfile.merchandisingActivityId == activity.id)
                    {
                        merchandisingActivity = activity;
                        break;
                    }
                }

                if (null == merchandisingActivity)
                {
                    Debug.LogError("Could not reconnect to merchandising activity: " +
                                   gameProfile.merchandisingActivityId);
                    CleanUpMerchandisingActivity();
                }
            }
        }
    }

    /// <summary>
    /// Defers the save to the next LateUpdate instead of writing at once.
    /// </summary>
    public void MarkGameProfileDirty()
    {
        isGameProfileDirty = true;
    }

    /// <summary>
    /// Skipped when no profile exists. PrepSave runs before serialization so the profile can gather
    /// its state into savable fields. The flag clears only after the write call returns.
    /// </summary>
    private void SaveGameProfile()
    {
        if (null == gameProfile)
        {
            return;
        }

        gameProfile.PrepSave();

        string profileString = JsonConvert.SerializeObject(gameProfile, Formatting.Indented);
        FileIO.WriteToFile(GameProfileFileName, profileString);

        isGameProfileDirty = false;
    }

    /// <summary>
    /// Selects the job for the managing department, or null if none is registered. It then sets the
    /// department's lunch time on GameTime. This runs after any change of profile or department.
    /// </summary>
    private void GameProfileConnected()
    {
        departmentJobs.TryGetValue(gameProfile.managingDepartment, out activeDepartmentJob);
        if (null != activeDepartmentJob)
        {
            activeDepartmentJob.GameProfileConnected();
        }
        else
        {
            Debug.LogError("No department job setup for department: " + gameProfile.managingDepartment);
        }

        GameTime.SetLunchTime(DepartmentProperties.lunchTime);
    }

    /// <summary>
    /// Runs as a coroutine because the current scene is unloaded asynchronously before the profile
    /// is switched.
    /// </summary>
    public void PromoteToDepartment(Department department)
    {
        StartCoroutine(_PromoteToDepartment(department));
    }

    /// <summary>
    /// Follows the same order as StartNewGame but keeps the existing profile through
    /// PromoteToDepartment. It also always loads the new department's start scene at the end.
    /// </summary>
    IEnumerator _PromoteToDepartment(Department department)
    {
        if (null != currentSceneInfo)
        {
            yield return SceneManager.UnloadSceneAsync(currentSceneInfo.sceneName);
        }

        gameProfile.PromoteToDepartment(department);
        gameProfile.salesScore.Reset();
        gameProfile.oscaScore.Reset();
        gameProfile.cffScore.Reset();

        curveBallController.Connect(gameProfile);
        storeData.NewStore();
        CleanUpMerchandisingActivity();

        GameProfileConnected();

        // Start Day
        if (null != activeDepartmentJob)
        {
            activeDepartmentJob.NewGame();
        }

        StartDay(false);

        GoToGame();
    }

    /// <summary>
    /// Advances the merchandising activity when a day starts. Without an activity, it starts the
    /// first one whose start day equals today's total day count. With one in progress, it moves to
    /// Stocking on the stock day or reopens underperforming endcaps after the underperforming day.
    /// Nothing changes while still Planning.
    /// </summary>
    private void MerchandisingActivityStartDay()
    {
        int totalDayCount = gameProfile.TotalDays;
        if (null == merchandisingActivity)
        {
            List<MerchandisingActivityData> activities = DepartmentProperties.merchandisingActivities;
            foreach (MerchandisingActivityData activity in activities)
            {
                // Activities start only on the exact total day they name. The schedule days are
                // copied into the profile so they survive a save and can be moved later.
                if (totalDayCount == activity.StartDayTotal)
                {
                    merchandisingActivity = activity;
                    gameProfile.merchandisingActivityState = MerchandisingActivityState.Started;
                    gameProfile.merchandisingActivityId = activity.id;
                    gameProfile.merchandisingStockDay = activity.StockAvailableDayTotal;
                    gameProfile.merchandisingResultsDay = activity.ResultsAvailableTotal;
                    gameProfile.merchandisingUnderperformingDay = activity.UnderperformingAvailableTotal;

                    // Set up endcaps for selection
                    List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
                    // Each endcap named by the activity is reset for it and given new activity
                    // data waiting for product selection. Ids not found among the department's
                    // endcaps are skipped.
                    foreach (MerchandisingEncapData merchandisingEncapData in merchandisingActivity.endcaps)
                    {
                        if (StoreData.GetSectionInfo(merchandisingEncapData.endcapId, endcaps,
                            out StoreSectionInfo sectionInfo))
                        {
                            sectionInfo.SetupForActivity();
                            sectionInfo.activityData = new StoreSectionActivityData();
                            sectionInfo.activityData.activityState = StoreSectionActivityState.NeedsSelection;
                        }
                    }

                    Debug.Log("Activity Starting - " + merchandisingActivity.id);
                    break;
                }
            }
        }
        else
        {
            if (MerchandisingActivityState.Planning == gameProfile.merchandisingActivityState)
            {
                // If still planning, do nothing
                return;
            }

            // On the stock day every endcap taking part in the activity needs stock, whatever its
            // previous state.
            if (totalDayCount == gameProfile.merchandisingStockDay)
            {
                // Stock day!
                gameProfile.merchandisingActivityState = MerchandisingActivityState.Stocking;

                List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
                foreach (StoreSectionInfo sectionInfo in endcaps)
                {
                    if (null != sectionInfo.activityData)
                    {
                        sectionInfo.activityData.activityState = StoreSectionActivityState.NeedsStock;
                    }
                }
            }
            else if (totalDayCount > gameProfile.merchandisingUnderperformingDay)
            {
                // Select again or not!
                List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
                // Only endcaps flagged as underperforming are reopened for reselection.
                foreach (StoreSectionInfo sectionInfo in endcaps)
                {
                    if (null != sectionInfo.activityData && sectionInfo.activityData.underperforming)
                    {
                        sectionInfo.activityData.activityState = StoreSectionActivityState.Reselect;
                    }
                }

                // The results and underperforming days are rebuilt from the stock day using the
                // activity's own gaps. Example: stock day 14 with results 3 days after stock and
                // underperforming 2 days after results gives 17 and 19.
                gameProfile.merchandisingResultsDay = gameProfile.merchandisingStockDay +
                                                      (merchandisingActivity.ResultsAvailableTotal -
                                                       merchandisingActivity.StockAvailableDayTotal);
                gameProfile.merchandisingUnderperformingDay = gameProfile.merchandisingResultsDay +
                                                              (merchandisingActivity
                                                                   .UnderperformingAvailableTotal -
                                                               merchandisingActivity.ResultsAvailableTotal);
            }
        }
    }

    /// <summary>
    /// Once today's total day count reaches the results day, each endcap in the Stocked state gets
    /// a performing or underperforming result. The activity state is then set from whether any of
    /// them underperformed.
    /// </summary>
    private void MerchandisingActivityEndDay()
    {
        if (null != merchandisingActivity)
        {
            int totalDayCount = gameProfile.TotalDays;
            // Only endcaps already Stocked get a result. Endcaps still waiting on selection or
            // stock keep their state. If none are underperforming, the activity is marked
            // Success.
            if (totalDayCount >= gameProfile.merchandisingResultsDay)
            {
                // The activity state below is set even when no endcap was Stocked. In that case
                // hasUnderperforming stays false and the result is Success.
                List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
                bool hasUnderperforming = false;
                foreach (StoreSectionInfo sectionInfo in endcaps)
                {
                    if (null != sectionInfo.activityData &&
                        StoreSectionActivityState.Stocked == sectionInfo.activityData.activityState)
                    {
                        sectionInfo.activityData.activityState = sectionInfo.activityData.underperforming
                            ? StoreSectionActivityState.ResultsUnderperforming
                            : StoreSectionActivityState.ResultsPerforming;

                        if (sectionInfo.activityData.underperforming)
                        {
                            hasUnderperforming = true;
                        }
                    }
                }

                gameProfile.merchandisingActivityState = hasUnderperforming
                    ? MerchandisingActivityState.Underperforming
                    : MerchandisingActivityState.Success;
            }
        }
    }

    /// <summary>
    /// Clears the activity from the controller and every activity field on the profile, then
    /// removes activity data from every endcap of the managing department. It needs a profile and
    /// department data.
    /// </summary>
    private void CleanUpMerchandisingActivity()
    {
        merchandisingActivity = null;
        gameProfile.merchandisingActivityState = MerchandisingActivityState.Invalid;
        gameProfile.merchandisingActivityId = string.Empty;
        gameProfile.merchandisingStockDay = 0;
        gameProfile.merchandisingResultsDay = 0;
        gameProfile.merchandisingUnderperformingDay = 0;

        List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
        foreach (StoreSectionInfo sectionInfo in endcaps)
        {
            sectionInfo.activityData = null;
        }
    }

    /// <summary>
    /// Called after the player changes endcap plans. It may move Planning to WaitForStock, or
    /// settle an Underperforming activity as Success once no endcap is still flagged.
    /// </summary>
    public void CheckMerchandisingState()
    {
        switch (gameProfile.merchandisingActivityState)
        {
            case MerchandisingActivityState.Planning:
                List<StoreSectionInfo> endcaps = GetDepartmentData().endcaps;
                bool foundEmpty = false;
                foreach (StoreSectionInfo sectionInfo in endcaps)
                {
                    // Planning is complete when every participating endcap has the activity's
                    // productCount products selected. Endcaps without activity data are ignored.
                    if (null != sectionInfo.activityData &&
                        false == sectionInfo.activityData.HasProductsSelected(merchandisingActivity.productCount))
                    {
                        foundEmpty = true;
                        break;
                    }
                }

                if (false == foundEmpty)
                {
                    // Can move forward!
                    gameProfile.merchandisingActivityState = MerchandisingActivityState.WaitForStock;

                    // On time, the activity's fixed days are used. Late, the stock day moves to
                    // today plus lateDayDelay and the later days keep their gaps.
                    int totalDayCount = gameProfile.TotalDays;
                    if (totalDayCount < merchandisingActivity.StockAvailableDayTotal)
                    {
                        gameProfile.merchandisingStockDay = merchandisingActivity.StockAvailableDayTotal;
                        gameProfile.merchandisingResultsDay = merchandisingActivity.ResultsAvailableTotal;
                        gameProfile.merchandisingUnderperformingDay = merchandisingActivity.UnderperformingAvailableTotal;
                    }
                    else
                    {
                        // Late :(
                        gameProfile.merchandisingStockDay = totalDayCount + merchandisingActivity.lateDayDelay;
                        // Example for the late case: stock 10, results 13, underperforming 15,
                        // planned on day 12 with a delay of 2. That gives stock 14, results 17 and
                        // underperforming 19.
                        gameProfile.merchandisingResultsDay = gameProfile.merchandisingStockDay +
                                                              (merchandisingActivity.ResultsAvailableTotal -
                                                               merchandisingActivity.StockAvailableDayTotal);
                        gameProfile.merchandisingUnderperformingDay = gameProfile.merchandisingResultsDay +
                                                                      (merchandisingActivity
                                                                           .UnderperformingAvailableTotal -
                                                                       merchandisingActivity.ResultsAvailableTotal);
                    }
                }

                break;
            case MerchandisingActivityState.Underperforming:
                List<StoreSectionInfo> underPerformingEndcaps = GetDepartmentData().endcaps;
                bool hasUnderPerforming = false;
                foreach (StoreSectionInfo sectionInfo in underPerformingEndcaps)
                {
                    if (null != sectionInfo.activityData && sectionInfo.activityData.underperforming)
                    {
                        hasUnderPerforming = true;
                        break;
                    }
                }

                gameProfile.merchandisingActivityState = hasUnderPerforming
                    ? MerchandisingActivityState.Underperforming
                    : MerchandisingActivityState.Success;
                break;
        }
    }

    /// <summary>
    /// A department without its own sequence order falls back to the global default.
    /// </summary>
    public SequenceOrder GetSequenceOrder()
    {
        GameProperties.DepartmentProperties departmentProperties = DepartmentProperties;
        return departmentProperties.sequenceOrder == null
            ? gameProperties.defaultSequenceOrder
            : departmentProperties.sequenceOrder;
    }

    /// <summary>
    /// Asks the sequence order for the step that follows the current one and stores it if it
    /// changed. An empty result is logged as "Everything". Because the check is skipped on an empty
    /// step, the step stays empty from then on.
    /// </summary>
    public void CheckSequence()
    {
        SequenceOrder sequenceOrder = GetSequenceOrder();
        if (false == string.IsNullOrEmpty(gameProfile.sequenceStep))
        {
            string newStep = sequenceOrder.CheckSequence(this, gameProfile.sequenceStep);
            if (newStep != gameProfile.sequenceStep)
            {
                Debug.Log(string.Format("Sequence Step changed from \"{0}\" to \"{1}\"", gameProfile.sequenceStep,
                    string.IsNullOrEmpty(newStep) ? "Everything" : newStep), this);
                gameProfile.sequenceStep = newStep;
            }
        }
    }

    /// <summary>
    /// These private CheckActive helpers back CheckIfTasked. Each returns true when the task needs
    /// no more workers, either because nothing is left or because enough people are already on it.
    /// </summary>
    private bool CheckActiveInventoryOverstock()
    {
        return HasFinishedInventoryOverstock();
    }

    private bool CheckActiveInventoryOverstockBack()
    {
        return HasFinishedInventoryOverstockBackCarts();
    }

    private bool CheckActiveCapBins()
    {
        return HasCappedAllBins();
    }

    /// <summary>
    /// Compares the number of cap bin cart entries with the number of people on stock picks.
    /// Example: 3 entries and 2 workers give false.
    /// </summary>
    private bool CheckActiveStockPickTasks()
    {
        int cartCount = gameProfile.capBinCart.Count;
        int workingCount = GetWorkingCount(DailyTaskType.StockPicks);
        return workingCount >= cartCount;
    }

    /// <summary>
    /// Counts endcaps and features that still need scanning and compares that with the people
    /// scanning. Zero outstanding returns true.
    /// </summary>
    private bool CheckActiveScanFeatures()
    {
        StoreData.StoreDepartmentData data = GetDepartmentData();
        List<StoreSectionInfo> endcaps = data.endcaps;
        int checkCount = 0;
        foreach (StoreSectionInfo storeSectionInfo in endcaps)
        {
            if (storeSectionInfo.needsFeaturesScanned)
            {
                checkCount++;
            }
        }

        endcaps = data.features;
        foreach (StoreSectionInfo storeSectionInfo in data.features)
        {
            if (storeSectionInfo.needsFeaturesScanned)
            {
                checkCount++;
            }
        }

        int workingCount = GetWorkingCount(DailyTaskType.ScanFeatures);
        return workingCount >= checkCount;
    }

    /// <summary>
    /// One worker per aisle needing a fill out is treated as enough.
    /// </summary>
    private bool CheckActiveFillOuts()
    {
        StoreData.StoreDepartmentData data = GetDepartmentData();
        StoreFrontAisleData[] aisles = data.aisles;
        int checkCount = 0;
        foreach (StoreFrontAisleData storeSectionInfo in aisles)
        {
            if (storeSectionInfo.NeedsFillout)
            {
                checkCount++;
            }
        }

        int workingCount = GetWorkingCount(DailyTaskType.Fillouts);
        return workingCount >= checkCount;
    }

    private bool CheckActiveSectionWork()
    {
        StoreData.StoreDepartmentData data = GetDepartmentData();
        List<StoreSectionInfo> frontSections = data.frontSections;
        int checkCount = 0;
        foreach (StoreSectionInfo storeSectionInfo in frontSections)
        {
            if (storeSectionInfo.needsSectionReview)
            {
                checkCount++;
            }
        }

        int workingCount = GetWorkingCount(DailyTaskType.SectionWork);
        return workingCount >= checkCount;
    }

    private bool CheckActivePriceChanges()
    {
        StoreData.StoreDepartmentData data = GetDepartmentData();
        List<StoreSectionInfo> frontSections = data.frontSections;
        int checkCount = 0;
        foreach (StoreSectionInfo storeSectionInfo in frontSections)
        {
            if (storeSectionInfo.needsChangePrice)
            {
                checkCount++;
            }
        }

        int workingCount = GetWorkingCount(DailyTaskType.PriceChanges);
        return workingCount >= checkCount;
    }

    /// <summary>
    /// Types without a check here are logged and reported as tasked, so callers treat them as
    /// needing no more workers.
    /// </summary>
    public bool CheckIfTasked(DailyTaskType taskType)
    {
        switch (taskType)
        {
            case DailyTaskType.InventoryOverstockBack:
                return CheckActiveInventoryOverstockBack();
            case DailyTaskType.InventoryOverstock:
                return CheckActiveInventoryOverstock();
            case DailyTaskType.CapBins:
                return CheckActiveCapBins();
            case DailyTaskType.StockPicks:
                return CheckActiveStockPickTasks();
            case DailyTaskType.ScanFeatures:
                return CheckActiveScanFeatures();
            case DailyTaskType.Fillouts:
                return CheckActiveFillOuts();
            case DailyTaskType.SectionWork:
                return CheckActiveSectionWork();
            case DailyTaskType.PriceChanges:
                return CheckActivePriceChanges();
        }

        Debug.Log(string.Format("Task \"{0}\" isn't checked by CheckIfTasked", taskType), this);
        return true;
    }

    /// <summary>
    /// Unlike CheckIfTasked, this ignores who is working and asks only whether any work remains.
    /// Unchecked types are logged and reported finished.
    /// </summary>
    public bool CheckTasksAreFinished(DailyTaskType taskType)
    {
        StoreData.StoreDepartmentData data = GetDepartmentData();
        switch (taskType)
        {
            case DailyTaskType.InventoryOverstockBack:
                return HasFinishedInventoryOverstockBackCarts();
            case DailyTaskType.InventoryOverstock:
                return HasFinishedInventoryOverstock();
            case DailyTaskType.CapBins:
                return HasCappedAllBins();
            case DailyTaskType.StockPicks:
                // Stock picks are finished once the cap bin cart is empty.
                return 0 == gameProfile.capBinCart.Count;
            case DailyTaskType.ScanFeatures:
                return !HasScanFeaturesTask();
            case DailyTaskType.Fillouts:
                return HasDoneFillOuts();
            case DailyTaskType.SectionWork:
                bool sectionWorkFinished = true;
                List<StoreSectionInfo> frontSections = data.frontSections;
                foreach (StoreSectionInfo storeSectionInfo in frontSections)
                {
                    if (storeSectionInfo.needsSectionReview)
                    {
                        sectionWorkFinished = false;
                        break;
                    }
                }

                return sectionWorkFinished;
            case DailyTaskType.PriceChanges:
                bool pricingFinished = true;
                frontSections = data.frontSections;
                foreach (StoreSectionInfo storeSectionInfo in frontSections)
                {
                    if (storeSectionInfo.needsChangePrice)
                    {
                        pricingFinished = false;
                        break;
                    }
                }

                return pricingFinished;
        }

        Debug.Log(string.Format("Task \"{0}\" isn't checked by CheckTasksAreFinished", taskType), this);
        return true;
    }

    /// <summary>
    /// The cheat flag makes every task count as in sequence. Tasks that the sequence order does not
    /// track are also in sequence.
    /// </summary>
    public bool InSequence(DailyTaskType taskType)
    {
        if(Cheats.IgnoreSequencePenalties)
            return true;
        
        SequenceOrder sequenceOrder = GetSequenceOrder();
        if (sequenceOrder.IsTaskSequenced(taskType))
        {
            return sequenceOrder.IsTaskInSequence(this, taskType, gameProfile.sequenceStep);
        }

        return true;
    }

    public string GetOutOfSequenceFeedback()
    {
        SequenceOrder sequenceOrder = GetSequenceOrder();
        return sequenceOrder.GetOutOfSequenceFeedback(this, gameProfile.sequenceStep);
    }

    /// <summary>
    /// Does nothing for tasks in sequence. Otherwise the check runs in a coroutine so that it can
    /// wait.
    /// </summary>
    public void HandleOutOfSequence(DailyTaskType taskType)
    {
        if (false == InSequence(taskType))
        {
            StartCoroutine(_OutOfSequence(taskType));
        }
    }

    /// <summary>
    /// Gives the tutorial one second to react. The player's feedback chat is shown only if no
    /// tutorial played and the task is still out of sequence after the wait.
    /// </summary>
    IEnumerator _OutOfSequence(DailyTaskType taskType)
    {
        bool playedTutorial =
            GameSceneManager.Instance.TutorialController.CheckOutOfSequence(taskType, gameProfile.sequenceStep);

        // Wait a split second to let the tutorial resolve and see if we're still out of sequence
        yield return new WaitForSeconds(1f);

        if (false == playedTutorial && false == InSequence(taskType))
        {
            // Even after the wait, we're still out of sequence
            string message = GetOutOfSequenceFeedback();
            if (false == string.IsNullOrEmpty(message))
            {
                GameSceneManager.Instance.PlayerCharacter.Chat(GetOutOfSequenceFeedback(),
                    gameProperties.outOfSequenceFeedbackTime);
            }
        }
    }

    /// <summary>
    /// Sends each task type to its own timing method. Time is game clock time and length is a float
    /// duration, both set for every branch. Unknown types get 0 and 0 with a warning.
    /// </summary>
    public void GetTaskTimes(DailyTaskType taskType, int sparkLevel, out int time, out float length)
    {
        switch (taskType)
        {
            case DailyTaskType.Fillouts:
                GetFillOutsTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.SectionWork:
                GetSectionWorkTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.ScanFeatures:
                GetScanFeaturesTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.PriceChanges:
                GetPriceChangesTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.InventoryOverstock:
            case DailyTaskType.InventoryOverstockBack:
                GetInventoryOverstockFixTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.CapBins:
                GetCapBinLeaveTimes(out time, out length);
                break;
            // Without a section id this path assumes the item did not need binning, so the normal
            // stock-pick time applies.
            case DailyTaskType.StockPicks:
                GetStockPickTimes(sparkLevel, false, out time, out length);
                break;
            case DailyTaskType.GoBacks:
                GetGoBacksTimes(sparkLevel, out time, out length);
                break;
            case DailyTaskType.ProcessCVP:
                GetProcessCVPTimes(sparkLevel, out time, out length);
                break;
            // Only the initial register task takes time. Later register tasks return zero time and
            // length.
            case DailyTaskType.Register:
                GetRegisterTimes(false, sparkLevel, out time, out length);
                break;
            case DailyTaskType.RegisterInitial:
                GetRegisterTimes(true, sparkLevel, out time, out length);
                break;
            default:
                time = 0;
                length = 0f;
                Debug.LogWarning("Missing type: " + taskType.ToString());
                break;
        }
    }

    /// <summary>
    /// Both overstock variants are checked against the InventoryOverstock sequence entry. The
    /// penalty is built the same way as in ApplyPenaltyMod but with that fixed task type.
    /// </summary>
    public void GetInventoryOverstockFixTimes(int sparkLevel, out int time, out float length)
    {
        time = DepartmentProperties.departmentTaskTimes.inventoryOverstockFixClockTime;
        length = gameProperties.inventoryOverstockFixLength;

        float penalty = 0f;
        if (false == InSequence(DailyTaskType.InventoryOverstock))
        {
            penalty += gameProperties.outOfSequencePenaltyMod;
        }

        penalty += GetSparkLevelPenalty(sparkLevel);
        time = ApplyPenaltyMod(penalty, time);
    }

    /// <summary>
    /// Out of sequence, cap bin moves use the separate out-of-sequence clock time and length
    /// instead of adding a penalty multiplier.
    /// </summary>
    public void GetCapBinMoveTimes(out int time, out float length)
    {
        if (false == InSequence(DailyTaskType.CapBins))
        {
            time = DepartmentProperties.departmentTaskTimes.capBinOutOfSequenceMoveTime;
            length = gameProperties.capBinOutOfSequenceMoveLenth;
        }
        else
        {
            time = DepartmentProperties.departmentTaskTimes.capBinMoveTime;
            length = gameProperties.capBinMoveLenth;
        }
    }

    /// <summary>
    /// Leaving a cap bin costs time only when cap bins are done out of sequence. In sequence it is
    /// free.
    /// </summary>
    public void GetCapBinLeaveTimes(out int time, out float length)
    {
        if (false == InSequence(DailyTaskType.CapBins))
        {
            time = DepartmentProperties.departmentTaskTimes.capBinOutOfSequenceLeaveTime;
            length = gameProperties.capBinOutOfSequenceLeaveLenth;
        }
        else
        {
            time = 0;
            length = 0f;
        }
    }

    /// <summary>
    /// Asks the cart whether the item for this section should have been binned, and uses the longer
    /// penalty timing if so.
    /// </summary>
    public void GetStockPickTimes(int sparkLevel, string sectionId, out int time, out float length)
    {
        bool shouldHaveBeenBinned = CartData.ShouldItemHaveBeenBinned(sectionId);
        GetStockPickTimes(sparkLevel, shouldHaveBeenBinned, out time, out length);
    }

    public void GetStockPickTimes(int sparkLevel, bool shouldHaveBeenBinned, out int time, out float length)
    {
        if (shouldHaveBeenBinned)
        {
            time = DepartmentProperties.departmentTaskTimes.stockPicksStockPenaltyTime;
            length = gameProperties.stockPicksStockPenaltyLength;
        }
        else
        {
            time = DepartmentProperties.departmentTaskTimes.stockPicksStockTime;
            length = gameProperties.stockPicksStockLength;
        }

        // Both branches then go through the sequence and spark level multiplier.
        time = ApplyPenaltyMod(DailyTaskType.StockPicks, sparkLevel, time);
    }

    public void GetFillOutsTimes(int sparkLevel, out int time, out float length)
    {
        time = DepartmentProperties.departmentTaskTimes.fillOutClockTime;
        length = gameProperties.fillOutLength;
        time = ApplyPenaltyMod(DailyTaskType.Fillouts, sparkLevel, time);
    }

    public void GetSectionWorkTimes(int sparkLevel, out int time, out float length)
    {
        time = DepartmentProperties.departmentTaskTimes.sectionWorkClockTime;
        length = gameProperties.sectionWorkLength;
        time = ApplyPenaltyMod(DailyTaskType.SectionWork, sparkLevel, time);
    }

    public void GetScanFeaturesTimes(int sparkLevel, out int time, out float length)
    {
        time = DepartmentProperties.departmentTaskTimes.scanFeaturesClockTime;
        length = gameProperties.scanFeaturesLength;
        time = ApplyPenaltyMod(DailyTaskType.ScanFeatures, sparkLevel, time);
    }

    public void GetPriceChangesTimes(int sparkLevel, out int time, out float length)
    {
        time = DepartmentProperties.departmentTaskTimes.changePriceClockTime;
        length = gameProperties.changePriceLength;
        time = ApplyPenaltyMod(DailyTaskType.PriceChanges, sparkLevel, time);
    }

    public void GetGoBacksTimes(int sparkLevel, out int time, out float length)
    {
        length = gameProperties.goBacksLength;
        time = DepartmentProperties.departmentTaskTimes.goBacksClockTime;
        time = ApplyPenaltyMod(DailyTaskType.GoBacks, sparkLevel, time);
    }

    public void GetProcessCVPTimes(int sparkLevel, out int time, out float length)
    {
        length = gameProperties.processCvpLength;
        time = gameProperties.processCvpClockTime;
        time = ApplyPenaltyMod(DailyTaskType.ProcessCVP, sparkLevel, time);
    }

    public void GetRegisterTimes(bool initial, int sparkLevel, out int time, out float length)
    {
        if (false == initial)
        {
            length = 0f;
            time = 0;
        }
        else
        {
            length = gameProperties.registerInitialTaskLength;
            time = gameProperties.registerInitialTaskTime;
        }
    }

    /// <summary>
    /// Spark levels 1 to 3 map to configured modifiers. Any other level, including 0, adds nothing.
    /// </summary>
    private float GetSparkLevelPenalty(int sparkLevel)
    {
        switch (sparkLevel)
        {
            case 1:
                return gameProperties.sparkLevel1Mod;
            case 2:
                return gameProperties.sparkLevel2Mod;
            case 3:
                return gameProperties.sparkLevel3Mod;
        }

        return 0f;
    }

    /// <summary>
    /// Adds the out-of-sequence modifier when the task is out of sequence, and then the spark level
    /// modifier. The sum scales the base time.
    /// </summary>
    private int ApplyPenaltyMod(DailyTaskType taskType, int sparkLevel, int time)
    {
        float penalty = 0f;
        bool inSeq = InSequence(taskType);
        if (false == inSeq)
        {
            penalty += gameProperties.outOfSequencePenaltyMod;
        }

        penalty += GetSparkLevelPenalty(sparkLevel);

        return ApplyPenaltyMod(penalty, time);
    }

    private int ApplyPenaltyMod(float penaltyMod, int time)
    {
        // Rounds up after scaling. Example: time 10 with a modifier of 0.25 gives CeilToInt(12.5)
        // = 13. A negative modifier shortens the time.
        time = Mathf.CeilToInt(time + (penaltyMod * time));
        return time;
    }

    /// <summary>
    /// Logging is skipped quietly when no profile is loaded.
    /// </summary>
    public void AddGameLog(string log)
    {
        if (null != gameProfile)
        {
            gameProfile.AddLog(log);
        }
    }

    /// <summary>
    /// Moves a bin's cap bin data onto the cart only if the bin needs it. It then clears the bin's
    /// data and box count so the bin no longer reports NeedsCapBin.
    /// </summary>
    public void TransferToCart(BackStockSectionInfo info)
    {
        if (info.NeedsCapBin)
        {
            CartData.AddItem(info.capBinData);
            info.RemoveCapBinData();
            info.boxes = 0f;
        }
    }

    /// <summary>
    /// Department data is keyed by the profile's managing department, so this needs a loaded
    /// profile.
    /// </summary>
    public StoreData.StoreDepartmentData GetDepartmentData()
    {
        return storeData.GetDepartmentData(gameProfile.managingDepartment);
    }

    /// <summary>
    /// Scene data is keyed by the current scene's GameScene, so this needs currentSceneInfo to be
    /// set.
    /// </summary>
    public StoreData.StoreSceneData GetStoreSceneData()
    {
        return storeData.GetStoreSceneData(currentSceneInfo.gameScene);
    }

    /// <summary>
    /// Creates a customer in the player's current store area and marks it as wanting a large item.
    /// The caller gets it back to place in the scene.
    /// </summary>
    public CustomerData SpawnCustomerForLargeItem()
    {
        CustomerData largeItemWantCustomerData =
            gameProfile.CreateCustomer(gameProfile.currentStoreArea, true, false, false);
        largeItemWantCustomerData.SetWantsLargeItem();
        return largeItemWantCustomerData;
    }
}
