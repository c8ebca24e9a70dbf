/*
 * Serializable save state for one player's run, written and read as JSON through Newtonsoft, where
 * JsonIgnore keeps constants, derived properties and the log callback out of the file. NewDay
 * resets per-day state and spawns the opening customers. EndDay snapshots scores and task progress
 * into a DayData, and on every fifth entry averages them into a WeekData. PrepSave records the
 * store state and the player's location and should run before serializing. CheckVersion stamps the
 * current version and merges the associate roster. PromoteToDepartment resets nearly everything
 * for a new department, and most methods rely on the GameController, GameProperties and StoreData
 * singletons being available.
 */
using UnityEngine;
using System.Collections.Generic;
using ObleDor.Data;
using Newtonsoft.Json;
using System;

/// <summary>
/// Its only field has the same name as GameProfile.version, so deserializing profile JSON into this
/// type fills in just that field.
/// </summary>
[System.Serializable]
public class GameProfileVersion
{
    public int version;
}

[System.Serializable]
public class GameProfile
{
    /// <summary>
    /// New profiles start at CurrentVersion. A loaded profile keeps the saved value until
    /// CheckVersion overwrites it.
    /// </summary>
    public int version = CurrentVersion;
    public const int CurrentVersion = 10;
    public const int MaxObseleteVersion = 9;
    [JsonIgnore]
    public const int InventoryOverstockTutorialCheck = 3; // actual check at the end of day 2
    /// <summary>
    /// FinishedAsmTask uses this as the cap on completedAsmTasks, dropping the oldest entry once
    /// the list is full.
    /// </summary>
    [JsonIgnore]
    public const int CompletedAsmTasksMax = 10;
    [JsonIgnore]
    public const int LogCount = 20;

    /// <summary>
    /// Both fields start at 1. GameTime.GetTotalDays combines them into TotalDays, which the
    /// criminal and merchandising checks compare against.
    /// </summary>
    public int day = 1;
    public int week = 1;
    public int time;
    public string sequenceStep;
    public bool dayStarted;
    public bool doCheer;
    public bool hadLunch;
    public Department managingDepartment = Department.GroceryDryGoods;
    public DailyAssignment playerAssignment = DailyAssignment.None;
    public bool conversedWithCapSupervisor;

    public CapBinCartData capBinCart = new CapBinCartData();
    public GameScore salesScore = new GameScore(ScoreType.Sales);
    public GameScore oscaScore = new GameScore(ScoreType.Osca);
    public GameScore cffScore = new GameScore(ScoreType.CFF);

    /// <summary>
    /// The values are typed as object, so after a Newtonsoft round trip they may come back as long,
    /// double or JToken instead of their original types, unless the serializer settings record type
    /// names.
    /// </summary>
    public Dictionary<string, object> gameKeys = new Dictionary<string, object>();
    /// <summary>
    /// The 5 is only an initial capacity and places no limit on the number of carts.
    /// </summary>
    public List<OverstockCartData> overstockCarts = new List<OverstockCartData>(5);

    // Daily tasks
    public bool displayPriceChanges;
    public bool displaySectionWork;
    public bool displayScanFeatures;
    public bool completedGoBacks;
    /// <summary>
    /// NewDay replaces this with GameProperties.goBacksDailyCount, and PromoteToDepartment sets it
    /// back to 3.
    /// </summary>
    public int remainingGoBacks = 3;
    /// <summary>
    /// An empty or null value means there is no spill, which is what HasSpill tests.
    /// </summary>
    public string spillLocationId = string.Empty;
    public int spillFailTime;
    public int spillImmunityTime;
    /// <summary>
    /// The literal "Player" marks the player as the one who slipped (see PlayerHasSlipped). Any
    /// other value is compared as an associate id.
    /// </summary>
    public string associateSlipId;
    /// <summary>
    /// A non-empty id means a large item curve ball is active. CleanUpLargeItem sets it to null and
    /// PromoteToDepartment sets it to empty, and both count as inactive.
    /// </summary>
    public string largeItemCustomerId;
    public List<string> largeItemAssociates = new List<string>();
    public string largeItemSectionId;
    public string largeItemRegister;
    /// <summary>
    /// The value -1 marks "not set" for the fail time, the completion time and the step.
    /// CleanUpLargeItem and PromoteToDepartment both restore it.
    /// </summary>
    public int largeItemFailTime = -1;
    public int largeItemCompletionTime = -1;
    public int largeItemWeight;
    public int largeItemStep = -1;
    /// <summary>
    /// FinishedTask increments these counters and GetTaskProgress maps task types onto them. EndDay
    /// copies them into the day's history, and both inventory overstock task types share one
    /// counter.
    /// </summary>
    public DailyTaskProgress filloutsProgress = new DailyTaskProgress();
    public DailyTaskProgress sectionWorkProgress = new DailyTaskProgress();
    public DailyTaskProgress scanFeaturesProgress = new DailyTaskProgress();
    public DailyTaskProgress inventoryOverstockProgress = new DailyTaskProgress();
    public DailyTaskProgress capBinsProgress = new DailyTaskProgress();
    public DailyTaskProgress stockPicksProgress = new DailyTaskProgress();
    public DailyTaskProgress priceChangesProgress = new DailyTaskProgress();
    public DailyTaskProgress processCvpProgress = new DailyTaskProgress();
    public DailyTaskProgress wateringProgress = new DailyTaskProgress();

    // Active customers
    public List<CustomerData> customers = new List<CustomerData>();
    public int nextCustomerSpawnTime;
    public int nextCriminalAvailableTime;
    public int criminalSkinIdx;
    /// <summary>
    /// A non-empty id blocks CreateCriminal and stops CreateCustomer(bool) from allowing a
    /// criminal. CreateCustomer sets it, and NewDay and PromoteToDepartment clear it.
    /// </summary>
    public string criminalCustomerId = string.Empty;

    // ASM Tasks
    public List<AsmTask> activeAsmTasks = new List<AsmTask>();
    public List<AsmTask> completedAsmTasks = new List<AsmTask>(CompletedAsmTasksMax);

    public StoreSaveData storeSaveData = new StoreSaveData();
    public BodyData playerBodyData;
    /// <summary>
    /// When this is true, playerPosition and playerRotation are not used as the saved location.
    /// PrepSave decides the value.
    /// </summary>
    public bool useSpawnPointPosition = true;
    public GameScene currentStoreArea;
    public Vector3 playerPosition;
    /// <summary>
    /// PrepSave stores the rotation as Euler angles taken from the transform's rotation.
    /// </summary>
    public Vector3 playerRotation;

    public CurveBallController.SaveData curveBallSaveData;

    public List<DayData> dayDatas = new List<DayData>();
    public List<WeekData> weekDatas = new List<WeekData>();
    public bool playedIntro;

    public bool tutorialControls;
    public bool tutorialChildTask;
    public bool tutorialCriminalRevealed;
    public bool tutorialCriminalInteracted;
    public bool tutorialInitialHandheld;
    public bool tutorialSpill;
    public bool tutorialCarryOverTask;
    public bool tutorialResults;
    public bool tutorialGroceryDayOver;
    // tutorial for inventory task requires the information from the first run
    // however it cannot be determined at the end of first run and needs to be checked at the day's start
    public int inventoryOverstockTutorial = 1;
    public List<string> outOfSequenceTutorials = new List<string>(); // text bubble friendly notes

    public List<EmployeeData> employees = new List<EmployeeData>();
    public List<AssociateData> associates = new List<AssociateData>();
    public string traineeId;
    public MerchandisingActivityState merchandisingActivityState;
    public string merchandisingActivityId = string.Empty;
    public int merchandisingStockDay;
    public int merchandisingResultsDay;
    public int merchandisingUnderperformingDay;

    //watering
    public WeatherData weatherData;
    public List<WateringScheduledData> wateringSchedule = new List<WateringScheduledData>();
    public string wateringAssignedId;
    public int wateringPenalty;
    public int nextWateringPenaltyTime = -1;
    public bool wateringSeenMessage;

    //plants
    public int[] plantDeliveryDays;
    public bool plantDeliveryTodayPopup;
    public bool plantDeliveryFinished;
    public bool stockPlantsNeeded;
    public int stockPlantsNextPenaltyTime;

    //electronics
    public bool ensureElectronicsNeeded;
    public int remainingEnsureElectronics;

    //debug only
    public List<string> logs = new List<string>(LogCount);
    [JsonIgnore]
    public Action onLogChanged;

    [JsonIgnore]
    public bool IsWateringScheduled { get { return wateringSchedule != null && 0 != wateringSchedule.Count; } }

    [JsonIgnore]
    public bool HasSpill { get { return !string.IsNullOrEmpty(spillLocationId); } }

    [JsonIgnore]
    public int TotalDays { get { return GameTime.GetTotalDays(week, day); } }

    [JsonIgnore]
    public bool HasLargeItemCurveBall { get { return !string.IsNullOrEmpty(largeItemCustomerId); } }

    [JsonIgnore]
    public bool HasLargeItemAssingment { get { return largeItemAssociates != null && largeItemAssociates.Count > 0; } }

    /// <summary>
    /// This reads true only when the slip id is exactly "Player", not for any associate id.
    /// </summary>
    [JsonIgnore]
    public bool PlayerHasSlipped { get { return "Player" == associateSlipId; } }

    [JsonIgnore]
    public bool IsPlantDeliveryDay
    {
        get
        {
            if (plantDeliveryDays != null)
            {
                foreach (var deliveryDay in plantDeliveryDays)
                {
                    if (day == deliveryDay)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// tutorialControls becomes true for every department except GroceryDryGoods, and false for
    /// that one.
    /// </summary>
    public void SetDepartment(Department department)
    {
        this.managingDepartment = department;
        this.tutorialControls = department != Department.GroceryDryGoods;
    }

    /// <summary>
    /// Resets per-day state and spawns the opening customers; requires the GameController,
    /// GameProperties and StoreData instances. advanceDay only decides doCheer, and every other
    /// reset runs either way.
    /// </summary>
    public void NewDay(bool advanceDay)
    {
        this.capBinCart.Empty();
        this.conversedWithCapSupervisor = false;
        this.displayPriceChanges = false;
        this.displaySectionWork = false;
        this.displayScanFeatures = false;
        this.completedGoBacks = false;

        GameController controller = Singleton<GameController>.Instance;
        GameProperties.DepartmentProperties deptProps = controller.DepartmentProperties;
        SequenceOrder seqOrder = controller.GetSequenceOrder();
        // The day's sequence restarts at the first step of the controller's sequence order.
        sequenceStep = seqOrder.GetFirst;
        playerAssignment = DailyAssignment.None;

        this.customers.Clear();
        this.criminalCustomerId = string.Empty;
        GameProperties properties = GameProperties.Instance;
        GameProperties.CustomerHourData hourData = properties.GetCustomerHourData();

        // Scenes with no spawners in StoreData are skipped with a warning, so they start the day
        // with no customers.
        List<GameScene> customerScenes = new List<GameScene>(GameSceneInfoLibrary.DefaultCustomerScenes);
        foreach (GameScene scene in customerScenes)
        {
            if (!StoreData.Instance.HasSpawners(scene))
            {
                Debug.LogWarning("Ignore customer spawn, no spawners: " + scene.ToString());
                continue;
            }

            // Unity's integer Random.Range excludes its upper bound, hence the +1. For example,
            // min 2 and max 4 yields 2, 3 or 4 customers per scene.
            int numInitialCustomers = UnityEngine.Random.Range(hourData.minCustomers, hourData.maxCustomers + 1);
            for (int i = numInitialCustomers; i > 0; i--)
            {
                // allowCriminal is false, so none of the opening customers can be a criminal.
                CustomerData customerData = CreateCustomer(scene, false, false);

                // Each parent rolls independently. For example, a chance of 0.25 gives roughly one
                // kid for every four opening customers.
                if (UnityEngine.Random.value <= properties.customerKidSpawnChance)
                {
                    CreateKid(customerData);
                }
            }
        }

        // Both timers count from the same base of 420 plus their configured offsets. For example,
        // a spawn rate of 15 puts the first new customer at 435.
        this.nextCustomerSpawnTime = 420 + hourData.newCustomerSpawnRate;
        this.nextCriminalAvailableTime = 420 + properties.criminalDayDelay;

        // Age existing ASM tasks.
        foreach (AsmTask asmTask in this.activeAsmTasks)
        {
            // Ages go up on every NewDay call, whatever the value of advanceDay.
            asmTask.age++;
        }

        this.dayStarted = true;
        this.doCheer = advanceDay ? true : false;
        this.hadLunch = false;

        // Each associate resets its own per-day state.
        foreach (var associate in this.associates)
        {
            associate.NewDay();
        }

        // Randomize day's weather.
        this.weatherData = properties.GetRandomWeatherData();

        // Watering
        if (this.wateringSchedule == null)
        {
            this.wateringSchedule = new List<WateringScheduledData>();
        }
        this.wateringSchedule.Clear();
        this.wateringAssignedId = null;
        this.wateringPenalty = 0;
        this.nextWateringPenaltyTime = -1;
        this.wateringSeenMessage = false;

        //goback
        this.remainingGoBacks = properties.goBacksDailyCount;

        // plants
        this.plantDeliveryTodayPopup = false;
        this.plantDeliveryFinished = false;
        this.stockPlantsNeeded = false;
        this.stockPlantsNextPenaltyTime = 0;

        // electronics
        this.ensureElectronicsNeeded = (Department.Electronics == this.managingDepartment);
    }

    /// <summary>
    /// Live scores and task progress are not reset here. The caller's day rollover and NewDay
    /// handle that.
    /// </summary>
    public void EndDay()
    {
        DayData dayData = new DayData();
        // DayData's float properties divide these whole scores by 100, so a stored 8750 reads as
        // 87.5.
        dayData.oscaScore = oscaScore.WholeScore;
        dayData.salesScore = salesScore.WholeScore;
        dayData.cffScore = cffScore.WholeScore;
        // The copy constructor snapshots each counter, so later changes to the live progress
        // objects leave the history unchanged.
        dayData.inventoryOverstockProgress = new DailyTaskProgress(this.inventoryOverstockProgress);
        dayData.capBinsProgress = new DailyTaskProgress(this.capBinsProgress);
        dayData.stockPicksProgress = new DailyTaskProgress(this.stockPicksProgress);
        dayData.filloutsProgress = new DailyTaskProgress(this.filloutsProgress);
        dayData.sectionWorkProgress = new DailyTaskProgress(this.sectionWorkProgress);
        dayData.scanFeaturesProgress = new DailyTaskProgress(this.scanFeaturesProgress);
        dayData.priceChangesProgress = new DailyTaskProgress(this.priceChangesProgress);
        dayData.wateringProgress = new DailyTaskProgress(this.wateringProgress);
        dayData.processCvpProgress = new DailyTaskProgress(this.processCvpProgress);

        GameController contoller = Singleton<GameController>.Instance;
        // Determine if bonuses for merchandising should be awarded.
        bool significant = true;
        if (this.TotalDays >= this.merchandisingResultsDay)
        {
            if (contoller.MerchandisingActivityState == MerchandisingActivityState.Underperforming ||
                contoller.MerchandisingActivityState == MerchandisingActivityState.Success)
            {
                var endcaps = contoller.GetDepartmentData().endcaps;
                foreach (StoreSectionInfo info in endcaps)
                {
                    if (info.activityData != null && (info.activityData.score > 0))
                    {
                        string text = string.Format("End Cap - Sales Bonus {0}%", info.activityData.score);
                        if (significant)
                        {
                            dayData.bonus01 = text;
                        }
                        else
                        {
                            dayData.bonus02 = text;
                        }
                    }
                }
            }
        }
        // clear out values so QA doesn't get confused
        dayData.bonus01 = null;
        dayData.bonus02 = null;

        dayData.day = day;
        dayData.week = week;

        dayDatas.Add(dayData);

        // This counts stored entries, not the day field. For example, after the tenth entry the
        // week averages entries six to ten, and a list whose length is not a multiple of five adds
        // no week.
        if (this.dayDatas.Count % 5 == 0)
        {
            // Calculate week.
            WeekData weekData = new WeekData();
            int totalOsca = 0;
            int totalSales = 0;
            int totalCff = 0;
            for (int i = 1; i <= 5; i++)
            {
                DayData data = dayDatas[dayDatas.Count - i];
                totalOsca += data.oscaScore;
                totalCff += data.cffScore;
                totalSales += data.salesScore;
            }
            // Dividing by 5f gives a float average. For example, totals of 437 give 87.4.
            weekData.oscaAverage = totalOsca / 5f;
            weekData.salesAverage = totalSales / 5f;
            weekData.cffAverage = totalCff / 5f;
            // The week is taken from the current week field, which has to be set before EndDay
            // runs.
            weekData.week = week;
            this.weekDatas.Add(weekData);
        }
    }

    /// <summary>
    /// Create a customer that is a criminal.
    /// Criminal will be null if one already exists.
    /// </summary>
    public CustomerData CreateCriminal()
    {
        // Only one criminal is tracked at a time. While an id is recorded this returns null and
        // creates no customer.
        if (!string.IsNullOrEmpty(criminalCustomerId))
        {
            return null;
        }

        return CreateCustomer(currentStoreArea, true, true, true);
    }

    public CustomerData CreateCustomer(bool entranceExitOnly)
    {
        // Criminals are allowed only while no criminal id is recorded.
        return CreateCustomer(currentStoreArea, entranceExitOnly, string.IsNullOrEmpty(criminalCustomerId));
    }

    public CustomerData CreateCustomer(GameScene location, bool entranceExitOnly, bool allowCriminal, bool forceCriminal = false)
    {
        CustomerData customerData = new CustomerData();

        // Both conditions must hold. For example, if nextCriminalAvailableTime is 480, a customer
        // created at time 470 cannot be a criminal even on an eligible day.
        bool isDayReady = (TotalDays >= GameProperties.Instance.customerCriminalStartDay) &&
            !(GameTime.Time < this.nextCriminalAvailableTime);

        customerData.NewCustomer(location, entranceExitOnly, allowCriminal && isDayReady, forceCriminal);
        this.customers.Add(customerData);

        // The id is recorded only when NewCustomer actually made this customer a criminal.
        if (customerData.isCriminal)
        {
            criminalCustomerId = customerData.id;
        }

        return customerData;
    }

    public CustomerData CreateKid(CustomerData parentData)
    {
        CustomerData kidData = new CustomerData();
        // The kid joins the same customers list as its parent and never sets criminalCustomerId.
        kidData.NewKid(parentData);
        customers.Add(kidData);
        return kidData;
    }

    /// <summary>
    /// This is a linear search that returns the first match. When no customer matches, it returns
    /// false and sets the out value to null.
    /// </summary>
    public bool GetCustomerData(string id, out CustomerData retCustomerData)
    {
        foreach (var customerData in this.customers)
        {
            if (customerData.id == id)
            {
                retCustomerData = customerData;
                return true;
            }
        }

        retCustomerData = null;
        return false;
    }

    public void CustomerLeft(CustomerData customerData)
    {
        this.customers.Remove(customerData);

        // The criminal cooldown starts when the customer leaves. For example, with the time at 600
        // and a cooldown of 90, the next criminal is available at 690.
        if (customerData.isCriminal)
        {
            // Set next delay time.
            this.nextCriminalAvailableTime = GameTime.Time + GameProperties.Instance.criminalCooldown;
        }
    }

    public bool GetAssociate(string associateId, out AssociateData retAssociate)
    {
        foreach (var associate in this.associates)
        {
            if (associate.guid == associateId)
            {
                retAssociate = associate;
                return true;
            }
        }

        retAssociate = null;
        return false;
    }

    public bool HasOverstockCart(string sectionId)
    {
        OverstockCartData cartData;
        // The cart found is thrown away, and only whether one exists is returned.
        return GetOverstockCart(sectionId, out cartData);
    }

    public bool GetOverstockCart(string sectionId, out OverstockCartData retCart)
    {
        foreach (var cart in this.overstockCarts)
        {
            if (cart.sectionId == sectionId)
            {
                retCart = cart;
                return true;
            }
        }

        retCart = null;
        return false;
    }

    /// <summary>
    /// Matches on backRoomId instead of sectionId, and returns null when no cart matches.
    /// </summary>
    public OverstockCartData GetCartByBackroomId(string id)
    {
        foreach (var cart in this.overstockCarts)
        {
            if (cart.backRoomId == id)
            {
                return cart;
            }
        }

        return null;
    }

    /// <summary>
    /// Increments the matching counter, but never past max. For example, 2/3 becomes 3/3, and
    /// further calls stay at 3/3, while a max of 0 never moves. Tracked types with no counter
    /// return silently, and any other type is logged as an error.
    /// </summary>
    public void FinishedTask(DailyTaskType taskType)
    {
        DailyTaskProgress progress = null;
        switch (taskType)
        {
            case DailyTaskType.Fillouts:
                progress = this.filloutsProgress;
                break;

            case DailyTaskType.SectionWork:
                progress = this.sectionWorkProgress;
                break;

            case DailyTaskType.PriceChanges:
                progress = this.priceChangesProgress;
                break;

            case DailyTaskType.InventoryOverstockBack:
            case DailyTaskType.InventoryOverstock:
                progress = this.inventoryOverstockProgress;
                break;

            case DailyTaskType.CapBins:
                progress = this.capBinsProgress;
                break;

            case DailyTaskType.ScanFeatures:
                progress = this.scanFeaturesProgress;
                break;

            case DailyTaskType.StockPicks:
                progress = this.stockPicksProgress;
                break;

            case DailyTaskType.ProcessCVP:
                progress = this.processCvpProgress;
                break;

            case DailyTaskType.Watering:
                progress = this.wateringProgress;
                break;
            case DailyTaskType.GoBacks:
            case DailyTaskType.Register:
            case DailyTaskType.RegisterInitial:
            case DailyTaskType.LargeItem:
            case DailyTaskType.AssistCurveBall:
            case DailyTaskType.Lunch:
            case DailyTaskType.StockMerchandising:
            case DailyTaskType.StockPlants:
            case DailyTaskType.EnsureElectronics:
                return;
            default:
                Debug.LogError("Unknown type: " + taskType.ToString());
                return;
        }

        if (progress.current < progress.max)
        {
            progress.current++;
        }
    }

    /// <summary>
    /// Returns null for every task type without a counter, so callers must check before using the
    /// result.
    /// </summary>
    public DailyTaskProgress GetTaskProgress(DailyTaskType taskType)
    {
        switch (taskType)
        {
            case DailyTaskType.Fillouts:
                return this.filloutsProgress;

            case DailyTaskType.SectionWork:
                return this.sectionWorkProgress;

            case DailyTaskType.PriceChanges:
                return this.priceChangesProgress;

            case DailyTaskType.InventoryOverstockBack:
            case DailyTaskType.InventoryOverstock:
                return this.inventoryOverstockProgress;

            case DailyTaskType.CapBins:
                return this.capBinsProgress;

            case DailyTaskType.ScanFeatures:
                return this.scanFeaturesProgress;

            case DailyTaskType.StockPicks:
                return this.stockPicksProgress;

            case DailyTaskType.ProcessCVP:
                return this.processCvpProgress;

            case DailyTaskType.Watering:
                return this.wateringProgress;
        }

        return null;
    }

    public bool HasAsmTask(string id)
    {
        AsmTask task;
        return GetAsmTask(id, out task);
    }

    public bool GetAsmTask(string id, out AsmTask asmTask)
    {
        foreach (var task in this.activeAsmTasks)
        {
            if (task.target == id)
            {
                asmTask = task;
                return true;
            }
        }

        asmTask = null;
        return false;
    }

    /// <summary>
    /// Removes the task from the active list, which does nothing if it is not there. Only a
    /// completed task goes into the history, which is capped: with ten stored, the oldest is
    /// dropped before the new one is appended.
    /// </summary>
    public void FinishedAsmTask(AsmTask asmTask, bool completed = true)
    {
        this.activeAsmTasks.Remove(asmTask);

        if (completed)
        {
            if (this.completedAsmTasks.Count == CompletedAsmTasksMax)
            {
                this.completedAsmTasks.RemoveAt(0);
            }
            this.completedAsmTasks.Add(asmTask);
        }
    }

    /// <summary>
    /// Call this before serializing. It refreshes the store snapshot for the managing department
    /// and decides where the player will reappear on load.
    /// </summary>
    public void PrepSave()
    {
        if (null == this.storeSaveData)
        {
            this.storeSaveData = new StoreSaveData();
        }

        this.storeSaveData.Save(StoreData.Instance, managingDepartment);

        GameController controller = Singleton<GameController>.Instance;
        bool inMainMenu = (controller.CurrentSceneInfo.gameScene == GameScene.MainMenu);
        // From the main menu the department's start scene is saved, and the player will appear at
        // its spawn point.
        if (inMainMenu)
        {
            // Save the idle area as the appropriate start location.
            this.currentStoreArea = controller.DepartmentProperties.startScene;
            this.useSpawnPointPosition = true;
        }
        else
        {
            // Save in game, retrieve current store area.
            this.currentStoreArea = controller.CurrentSceneInfo.gameScene;

            // In a scene with an active scene manager, the player's exact transform is saved.
            // Without one, the game falls back to the spawn point.
            if (Singleton<GameSceneManager>.IsActive)
            {
                this.useSpawnPointPosition = false;
                Transform playerTransform = Singleton<GameSceneManager>.Instance.PlayerCharacter.transform;
                this.playerPosition = playerTransform.position;
                this.playerRotation = playerTransform.rotation.eulerAngles;
            }
            else
            {
                this.useSpawnPointPosition = true;
            }
        }
    }

    /// <summary>
    /// Checks for old game profile versions.
    /// Should there be a need to add any mitigation data.
    /// </summary>
    public void CheckVersion()
    {
        version = CurrentVersion;

        UpdateAssociateDataProperties();
    }

    /// <summary>
    /// Returns null when no employee has the id.
    /// </summary>
    public EmployeeData GetEmployeeData(string id)
    {
        foreach (var data in this.employees)
        {
            if (data.id == id)
            {
                return data;
            }
        }
        return null;
    }

    public void AddLog(string log)
    {
        // Recreates the list when it is null, for example when a loaded profile carries no logs.
        if (null == this.logs)
        {
            this.logs = new List<string>(LogCount);
        }

        // Only one entry is trimmed per call, which keeps the list at LogCount lines as long as
        // every line is added through this method.
        if (this.logs.Count == LogCount)
        {
            logs.RemoveAt(0);
        }

        this.logs.Add(string.Format("{0}: {1}", GameTime.TimeString, log));

        if (this.onLogChanged != null)
        {
            this.onLogChanged();
        }
    }

    /// <summary>
    /// Cleanup the large item data.
    /// </summary>
    public void CleanUpLargeItem()
    {
        //check if myself
        CustomerData customerData;
        if (GetCustomerData(largeItemCustomerId, out customerData))
        {
            //leave the store
            CustomerLeft(customerData);
        }
        largeItemCustomerId = null;
        //associates
        if (largeItemAssociates != null)
        {
            largeItemAssociates.Clear();
        }
        //location info
        largeItemSectionId = null;
        largeItemRegister = null;

        largeItemFailTime = -1;
        largeItemCompletionTime = -1;
        largeItemWeight = 0;
        largeItemStep = -1;

        //clean up associate's tasks
        foreach (var associate in associates)
        {
            if (associate.taskData != null && associate.taskData.taskType == DailyTaskType.LargeItem)
            {
                associate.RemoveTask();
            }
        }
    }

    /// <summary>
    /// Update newly added store status to current associate data.
    /// </summary>
    public void UpdateAssociateDataProperties()
    {
        // Associates are matched by name against the roster for the managing department. Existing
        // entries get only bodyData, daysWorking and iconId overwritten, new names are copied in
        // and appended, and saved associates missing from the roster are kept. If the roster
        // lookup fails, nothing changes.
        AssociateData[] associateArray;
        AssociateData existing = null;
        if (AssociateList.Instance.GetAssociates(this.managingDepartment, out associateArray))
        {
            foreach (var associateData in associateArray)
            {
                if (GetAssociateByName(associateData.name, out existing))
                {
                    // reset assigned data
                    existing.bodyData = associateData.bodyData;
                    existing.daysWorking = associateData.daysWorking;
                    existing.iconId = associateData.iconId;
                }
                else
                {
                    // add to list
                    existing = new AssociateData(associateData);
                    this.associates.Add(existing);
                }
            }
        }
    }

    public bool GetAssociateByName(string name, out AssociateData associate)
    {
        foreach (var data in this.associates)
        {
            if (data.name == name)
            {
                associate = data;
                return true;
            }
        }

        associate = null;
        return false;
    }

    /// <summary>
    /// Behaves the same as GetAssociate: both match on guid and return the first hit.
    /// </summary>
    public bool GetAssociateById(string guid, out AssociateData associate)
    {
        foreach (var data in this.associates)
        {
            if (data.guid == guid)
            {
                associate = data;
                return true;
            }
        }

        associate = null;
        return false;
    }

    /// <summary>
    /// The entry at the front of the list is the current one. A null or empty list returns false
    /// with a null out value.
    /// </summary>
    public bool GetNextWateringSchedule(out WateringScheduledData retData)
    {
        if (null == this.wateringSchedule || this.wateringSchedule.Count == 0)
        {
            retData = null;
            return false;
        }

        retData = this.wateringSchedule[0];
        return true;
    }

    /// <summary>
    /// Callers should check GetNextWateringSchedule first. On an empty list RemoveAt(0) throws
    /// ArgumentOutOfRangeException, and on a null list this throws NullReferenceException.
    /// </summary>
    public void RemoveCurrentWaterSchedule()
    {
        this.wateringSchedule.RemoveAt(0);
    }

    /// <summary>
    /// Resets the run to fresh-profile values for the new department, clearing customers,
    /// associates, employees, history and task state. playerBodyData, the tutorial flags, the logs
    /// and version are kept. SetDepartment is not called, so tutorialControls is left unchanged.
    /// </summary>
    public void PromoteToDepartment(Department department)
    {
        day = 1;
        week = 1;
        time = 0;
        sequenceStep = string.Empty;
        dayStarted = false;
        doCheer = false;
        hadLunch = false;
        managingDepartment = department;
        playerAssignment = DailyAssignment.None;
        conversedWithCapSupervisor = false;

        capBinCart = new CapBinCartData();
        // The score objects are reset in place rather than replaced.
        salesScore.Reset();
        oscaScore.Reset();
        cffScore.Reset();

        gameKeys = new Dictionary<string, object>();
        overstockCarts = new List<OverstockCartData>(5);

        // A max of 0 makes Percent report 1 (complete) until a new max is set.
        filloutsProgress.Reset(0);
        sectionWorkProgress.Reset(0);
        scanFeaturesProgress.Reset(0);
        inventoryOverstockProgress.Reset(0);
        capBinsProgress.Reset(0);
        stockPicksProgress.Reset(0);
        priceChangesProgress.Reset(0);
        processCvpProgress.Reset(0);
        wateringProgress.Reset(0);

        displayPriceChanges = false;
        displaySectionWork = false;
        displayScanFeatures = false;

        completedGoBacks = false;
        remainingGoBacks = 3;
        spillLocationId = string.Empty;
        spillFailTime = 0;
        spillImmunityTime = 0;
        associateSlipId = string.Empty;

        largeItemCustomerId = string.Empty;
        largeItemAssociates.Clear();
        largeItemSectionId = string.Empty;
        largeItemRegister = string.Empty;
        largeItemFailTime = -1;
        largeItemCompletionTime = -1;
        largeItemWeight = 0;
        largeItemStep = -1;

        customers.Clear();
        nextCustomerSpawnTime = 0;
        nextCriminalAvailableTime = 0;
        criminalCustomerId = string.Empty;

        activeAsmTasks.Clear();
        completedAsmTasks.Clear();

        storeSaveData = new StoreSaveData();
        useSpawnPointPosition = true;
        curveBallSaveData = null;

        dayDatas.Clear();
        weekDatas.Clear();
        playedIntro = false;

        employees.Clear();
        associates.Clear();
        traineeId = string.Empty;
        merchandisingActivityState = MerchandisingActivityState.Invalid;
        merchandisingActivityId = string.Empty;
        merchandisingStockDay = 0;
        merchandisingResultsDay = 0;
        merchandisingUnderperformingDay = 0;

        weatherData = null;
        wateringSchedule.Clear();
        wateringAssignedId = string.Empty;
        wateringPenalty = 0;
        nextWateringPenaltyTime = -1;
        wateringSeenMessage = false;

        plantDeliveryDays = null;
        plantDeliveryTodayPopup = false;
        plantDeliveryFinished = false;
        stockPlantsNeeded = false;
        stockPlantsNextPenaltyTime = 0;

        ensureElectronicsNeeded = false;
        remainingEnsureElectronics = 0;

        AddLog("Promoted to department: " + department.ToString());
    }

    /// <summary>
    /// A pair of counters for one daily task; current is expected to stay within 0..max.
    /// </summary>
    [System.Serializable]
    public class DailyTaskProgress
    {
        public int current;
        public int max;

        public DailyTaskProgress()
        {
            this.current = 0;
            this.max = 0;
        }

        /// <summary>
        /// Deep Copy constructor.
        /// </summary>
        public DailyTaskProgress(DailyTaskProgress other)
        {
            current = other.current;
            max = other.max;
        }

        [JsonIgnore]
        public float Percent
        {
            get
            {
                // A task with a max of 0 counts as fully complete. Otherwise the ratio is clamped:
                // 3/4 gives 0.75 and 5/4 gives 1.
                if (max == 0)
                {
                    return 1f;
                }
                return Mathf.Clamp01((current * 1f) / max);
            }
        }

        /// <summary>
        /// Sets a new target and starts the count again from zero.
        /// </summary>
        public void Reset(int max)
        {
            this.max = max;
            this.current = 0;
        }
    }

    /// <summary>
    /// EndDay adds one of these per call, holding the whole scores and copies of each task counter
    /// for that day.
    /// </summary>
    [System.Serializable]
    public class DayData
    {
        public int oscaScore;
        public int salesScore;
        public int cffScore;
        public DailyTaskProgress filloutsProgress = new DailyTaskProgress();
        public DailyTaskProgress sectionWorkProgress = new DailyTaskProgress();
        public DailyTaskProgress scanFeaturesProgress = new DailyTaskProgress();
        public DailyTaskProgress inventoryOverstockProgress = new DailyTaskProgress();
        public DailyTaskProgress capBinsProgress = new DailyTaskProgress();
        public DailyTaskProgress stockPicksProgress = new DailyTaskProgress();
        public DailyTaskProgress priceChangesProgress = new DailyTaskProgress();
        public DailyTaskProgress processCvpProgress = new DailyTaskProgress();
        public DailyTaskProgress wateringProgress = new DailyTaskProgress();
        public int day;
        public int week;

        public string bonus01;
        public string bonus02;

        [JsonIgnore]
        public int TotalDays { get { return GameTime.GetTotalDays(this.week, this.day); } }

        public DailyTaskProgress GetTaskProgress(DailyTaskType taskType)
        {
            switch (taskType)
            {
                case DailyTaskType.Fillouts:
                    return this.filloutsProgress;

                case DailyTaskType.SectionWork:
                    return this.sectionWorkProgress;

                case DailyTaskType.PriceChanges:
                    return this.priceChangesProgress;

                case DailyTaskType.InventoryOverstockBack:
                case DailyTaskType.InventoryOverstock:
                    return this.inventoryOverstockProgress;

                case DailyTaskType.CapBins:
                    return this.capBinsProgress;

                case DailyTaskType.ScanFeatures:
                    return this.scanFeaturesProgress;

                case DailyTaskType.StockPicks:
                    return this.stockPicksProgress;

                case DailyTaskType.ProcessCVP:
                    return this.processCvpProgress;

                case DailyTaskType.Watering:
                    return this.wateringProgress;
            }

            return null;
        }

        [JsonIgnore]
        public float OscaScore { get { return oscaScore / 100f; } }

        [JsonIgnore]
        public float SalesScore { get { return salesScore / 100f; } }

        [JsonIgnore]
        public float CffScore { get { return cffScore / 100f; } }
    }

    /// <summary>
    /// EndDay fills one of these from the five most recent DayData entries.
    /// </summary>
    [System.Serializable]
    public class WeekData
    {
        public float oscaAverage;
        public float salesAverage;
        public float cffAverage;
        public int week;
    }
}
