/*
 * Holds the game's tunable settings as one object read from a JSON text asset in Resources and
 * reached through a lazily loaded static instance. Plain public fields map to JSON keys, while the
 * [JsonIgnore] properties derive values such as fractions of whole-number percentages and are
 * never read from or written to JSON. Nested types group the customer-hour schedule,
 * per-department task times, scores, targets and associate feedback text. A few helper methods
 * pick values at runtime: the customer schedule row for the current game clock, random counts
 * between configured bounds, and a weighted random weather entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using ObleDor.Data;

[System.Serializable]
public class GameProperties
{
    /// <summary>
    /// Resource path without extension, as Resources.Load expects, so the JSON asset must sit in a
    /// Resources folder under this name.
    /// </summary>
    public const string Path = "gameProperties";
    /// <summary>
    /// Cached result of Load; it stays null until the Instance getter first runs.
    /// </summary>
    private static GameProperties instance;
    public static GameProperties Instance
    {
        get
        {
            // The asset is parsed only on first access; later reads return the same object, so a
            // field changed at runtime is seen by every caller that goes through Instance.
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    /// <summary>
    /// Score bounds are whole numbers where 100 stands for 1.0; GameScore clamps its stored value
    /// between the min and max that match its score type.
    /// </summary>
    public int salesScoreMin;
    public int salesScoreMax;
    public int oscaMin;
    public int oscaMax;
    public int cffMin;
    public int cffMax;

    [JsonIgnore] // Percentage value of OSCA Min as a whole integer (100 = 1)
    public float OscaMinPercent
    {
        // Example: oscaMin 75 gives 0.75, the same scale as GameScore.Score.
        get { return oscaMin / 100f; }
    }
    [JsonIgnore] // Percentage value of OSCA Max as a whole integer (100 = 1)
    public float OscaMaxPercent
    {
        get { return oscaMax / 100f; }
    }

    [JsonIgnore] // Percentage value of SALES Min as a whole integer (100 = 1)
    public float SalesMinPercent
    {
        get { return salesScoreMin / 100f; }
    }
    [JsonIgnore] // Percentage value of SALES Max as a whole integer (100 = 1)
    public float SalesMaxPercent
    {
        get { return salesScoreMax / 100f; }
    }

    [JsonIgnore] // Percentage value of CFF Min as a whole integer (100 = 1)
    public float CffMinPercent
    {
        get { return cffMin / 100f; }
    }
    [JsonIgnore] // Percentage value of CFF Max as a whole integer (100 = 1)
    public float CffMaxPercent
    {
        get { return cffMax / 100f; }
    }

    public float outOfSequencePenaltyMod;

    // Sparks
    public float sparkLevel1Mod;
    public float sparkLevel2Mod;
    public float sparkLevel3Mod;

    // Time
    public float timeRate = 1f;
    public float carryOverMinuteMod;

    // Day Start
    public float dayStartOscaPenaltyMod;
    public float dayStartOscaCarryOverPenaltyMod;
    public int dayStartOscaPenalty;

    public float dayStartSalesPenaltyMod;
    public float dayStartSalesCarryOverPenaltyMod;
    public int dayStartSalesPenalty;

    public float dayStartCffPenaltyMod;
    public float dayStartCffCarryOverPenaltyMod;
    public int dayStartCffPenalty;

    // Customers
    public float customerCartChance;
    public float customerBasketChance;

    public float customerCriminalChance;
    public int customerCriminalStartDay;

    /// <summary>
    /// Schedule rows read by GetCustomerHourData, which needs at least one row and expects them
    /// sorted by ascending time.
    /// </summary>
    public CustomerHourData[] customerHourData;

    [JsonIgnore]
    public int PlantsDeliveryFinishTime
    {
        // Derived from two JSON fields, so it is marked [JsonIgnore]; example: plantDeliveryTime
        // 600 and plantDeliveryTaskTime 45 give 645.
        get { return plantDeliveryTime + plantDeliveryTaskTime; }
    }

    /// <summary>
    /// One row of the customer schedule; its time is compared against GameTime.Time, the game clock
    /// in minutes since midnight, to decide which row is active.
    /// </summary>
    public class CustomerHourData
    {
        public int time;
        public int minCustomers;
        public int maxCustomers;
        public int newCustomerSpawnRate;
        public float newCustomerSpawnChance;
    }
    public float customerCurveballNoneChance;
    public int customerMinItems;
    public int customerMaxItems;
    public float customerInteractPenaltyTime;
    public string customerInteractFailMsg;
    public float customerAnnoyTime;
    public float customerKidSpawnChance;

    public int criminalItems;
    public int criminalDayDelay;
    public int criminalCooldown;
    public string criminalLeftMsg;

    public float customerDirectionsChance;
    public float customerDirectionsWalkingAccel;

    public string walkToProductButtonText;
    public string pointToAisleButtonText;
    public string customerDirectionsWalkActionText;
    public string customerDirectionChat;

    public float customerPersonalShopperChance;
    public int customerPersonalShopperMinLocations;
    public int customerPersonalShopperMaxLocations;
    public float customerPersonalAccel;
    /// <summary>
    /// Json.NET creates the object through the default constructor and then fills in only the keys
    /// present in the JSON, so fields with initializers like this keep their value when the key is
    /// missing.
    /// </summary>
    public float customerPersonalShopperCustomerInteractTime = 3f;
    public string customerPersonalShopperAgreeButtonText;
    public string customerPersonalShopperDisagreeButtonText;
    public string customerPersonalShopperWalkActionText;
    public string customerPersonalShopperChat;

    // Sales Floor
    public float outOfSequenceFeedbackTime;

    public string capBinOutOfSequenceFeedback;

    public string inventoryOverstockBackOutOfSequenceFeedback;
    public string inventoryOverstockFrontOutOfSequenceFeedback;

    public string stockPicksOutOfSequenceFeedback;

    public string fillOutsOutOfSequenceFeedback;

    public string sectionWorkOutOfSequenceFeedback;

    public string scanFeaturesOutOfSequenceFeedback;

    public string changePriceOutOfSequenceFeedback;

    // Task Properties
    public float fillOutsFeedbackLength;
    public int fillOutsMin;
    public int fillOutsMax;
    public float fillOutLength = 1f;
    public string fillOutButtonText = string.Empty;
    public string fillOutActionText = string.Empty;
    public float fillOutsOutOfSequenceLength = 1f;

    public string scanButtonText;
    public string scanActionText;
    public float scanLength;

    public float changePriceLength = 1f;
    public string changePriceButtonText = string.Empty;
    public string changePriceActionText = string.Empty;
    public float changePriceOutOfSequenceLength = 1f;
    public float changePriceFeedbackLength = 1f;

    public float capBinNoneChance;
    public float capBinLeaveInBinChance;
    public string capBinMoveButtonText;
    public string capBinMoveActionText;
    public string capBinLeaveInBinButtonText;
    public string capBinLeaveInBinActionText;
    public float capBinMoveLenth;
    public float capBinOutOfSequenceMoveLenth;
    public float capBinOutOfSequenceLeaveLenth;
    public string capBinLeaveInBinFailFeedback;
    public float capBinFeedbackLength;	

    public string capSupervisorName = string.Empty;
    public string capSupervisorNoCapBinsText;
    public string capSupervisorBinsToCapText;
    public float capSupervisorChatTime;

    public float sectionWorkLength = 1f;
    public string sectionWorkButtonText = string.Empty;
    public string sectionWorkActionText = string.Empty;
    public float sectionWorkOutOfSequenceLength = 1f;
    public float sectionWorkFeedbackLength = 1f;

    public float scanFeaturesLength = 1f;
    public string scanFeaturesButtonText = string.Empty;
    public string scanFeaturesActionText = string.Empty;
    public float scanFeaturesOutOfSequenceLength = 1f;
    public float scanFeaturesFeedbackLength = 1f;

    // Inventory OverStock PlaceInBin
    public string inventoryOverstockPlaceInBinText = string.Empty;
    public string inventoryOverstockInvestigateNow = string.Empty;
    public string inventoryOverstockInvestigateLater = string.Empty;
    // Inventory Overstock Investigate
    public string inventoryOverstockInvestigateButtonText = string.Empty;
    // Inventory Overstock Unplug Shelf
    public string inventoryOverstockUnplugShelf = string.Empty;
    public string inventoryOverstockUnplugShelfAction = string.Empty;
    public string inventoryOverstockUnplugFeedback = string.Empty;
    // Inventory Overstock Make Label
    public string inventoryOverstockMakeLabel = string.Empty;
    public string inventoryOverstockMakeLabelAction = string.Empty;
    public string inventoryOverstockMakeLabelFeedback = string.Empty;
    // Investigate feedback
    public string inventoryOverstockShouldBinFeedback = string.Empty;
    public string inventoryOverstockShouldNotBinFeedback = string.Empty;
    // Stock Picks
    public string stockPicksStockButtonText;
    public string stockPicksStockActionText;
    public float stockPicksStockLength;
    public float stockPicksStockPenaltyLength;
    public string stockPicksStockFailFeedback;
    public float stockPicksOutOfSequencePenaltyLength;
    public float stockPicksFeedbackLength;
    // Inventory/Overstock
    public float inventoryOverstockFixLength = 1f;
    public float inventoryOverstockFixOutOfSequenceLength = 1f;
    public float inventoryOverstockPlaceBinLength = 1f;
    public string inventoryOverstockPlaceAction = string.Empty;
    public string inventoryOverstockReturnToBinButtonText = string.Empty;
    public string inventoryOverstockReturnToBinActionText = string.Empty;
    public float inventoryOverstockReturnToBinLength = 1f;
    public string overstockPlaceCartText = string.Empty;
    public float overstockPlaceCartLength = 1f;
    // Go-Backs/CVPs
    public string goBacksButtonText = string.Empty;
    public string goBacksActionText = string.Empty;
    // Go-backs Properties
    public int scanFeaturesDay;
    public float goBacksLength;
    public int goBacksDailyCount;
    // Process CVPs
    public string processCvpButtonText = string.Empty;
    public string processCvpActionText = string.Empty;
    public int processCvpClockTime;
    public float processCvpLength;
    // Spills
    public string spillGuardButtonText = string.Empty;
    public string spillGuardActionText = string.Empty;
    public string spillCleanButtonText = string.Empty;
    public string spillCleanActionText = string.Empty;
    public float spillGuardAccel = 1f;
    public float spillCleanLength = 1f;
    // Code Whites
    public string codeWhiteAssistButtonText = string.Empty;
    public string codeWhiteAssistActionText = string.Empty;
    public float codeWhiteLength = 1f;
    // Large Items
    public float largeItemLength = 1f;
    // Curveballs
    public int curveBallNewDayDelay;
    public int curveBallCheckTimeRate;
    public int curveBallCooldown;
    public float curveBallNoneChance;
    public int curveBallLunchEndTime;
    public int curveBallLunchDelay;
    // Spillls
    public float spillChance;
    public int spillGuardClockTime;
    public int spillCleanClockTime;
    public int spillImmunityTime;
    public int spillAutoFailTime;
    public int spillTimerRate;
    public int spillTimerCffPenalty;
    public string spillFailCodeWhiteMsg;

    public float codeWhiteChance;
    public int codeWhiteClockTime;
    public int codeWhiteTimerRate;

    public float largeItemChance;
    public float largeItemUnder50Chance;
    public int largeItemWaitTime;
    public int largeItemMinWeight;
    public int largeItemMaxWeight;
    public int largeItemTime;
    public string largeItemAssistText;
    public string largeItemActionText;
    public float largeItemAccel;
    public string largeItemHeavyItemText;
    public string largeItemTvText;

    // Sales Floor Associate Assists
    public int associateSlipCffPenalty;
    public int associateSlipSalesPenalty;
    // Associate Assignments
    public List<SalesFloorTask> salesFloorTasks;


    // Watering
    public int wateringAssignmentPenaltyTime;
    public float wateringLength;
    public int wateringSalesScore;
    public int wateringSalesPenalty;
    public string wateringButtonText = string.Empty;
    public string wateringActionText = string.Empty;
    public int wateringNextPenaltyTime;
    public int wateringAdditionalPenaltyTime;
    public int wateringVisitsMin;
    public int wateringVisitsMax;
    /// <summary>
    /// Candidates for GetRandomWeatherData; each entry's weight sets its share of the draw, so an
    /// entry with weight 0 is never picked.
    /// </summary>
    public WeatherData[] weatherData;
    public string wateringPopupTitle = string.Empty;
    public string wateringPopupText = string.Empty;

    // Register
    public int registerInitialTaskTime;
    public float registerInitialTaskLength;
    public int registerSalesScore;
    public int registerOscaScore;
    public int registerSalesPenalty;
    public int registerCffPenalty;
    public int registerPenaltyTime;
    public string registerButtonText = string.Empty;
    public string registerActionText = string.Empty;
    public string registerMoveText = string.Empty;
    public string registerLunchBreakText;
    public string registerLunchBreakPlayerText;

    // Plant Delivery
    public int plantDeliveryTime;
    public int plantDeliveryWarningTime;
    public int plantDeliveryTaskTime;
    public float plantDeliveryTaskLength;
    /// <summary>
    /// Jagged array, so each inner array may have its own length.
    /// </summary>
    public int[][] plantDeliveryDays;
    
    public string plantDeliveryWarning = string.Empty;
    public string plantDeliveryActionText = string.Empty;
    public string plantDeliveryPopupTitle = string.Empty;
    public string plantDeliveryPopupText = string.Empty;
    public string plantDeliveryPopupConfirmText = string.Empty;
    public string plantDeliveryTodayTitle = string.Empty;
    public string plantDeliveryTodayText = string.Empty;
    public string plantDeliveryTodayConfirmText = string.Empty;

    // Plant Stocking
    public int stockPlantsTaskTime;
    public float stockPlantsTaskLength;
    public int stockPlantsSalesScore;
    public int stockPlantsPenaltyRate;
    public int stockPlantsCffPenalty;
    public int stockPlantsStocksMin;
    public int stockPlantsStocksMax;

    public string stockPlantsPopupTitle = string.Empty;
    public string stockPlantsPopupText = string.Empty;
    public string stockPlantsActionText = string.Empty;
    public string stockPlantsPenaltyMsg = string.Empty;

    // Merchandising
    public int merchandisingStockClockTime;
    public float merchandisingStockLength = 1f;
    public string merchandisingStockButtonText = string.Empty;
    public string merchandisingStockActionText = string.Empty;
    public string merchandisingSelectOptionsButtonText = string.Empty;
    public string merchandisingOpportunityHeader = string.Empty;
    public string merchandisingStockHeader = string.Empty;
    public string merchandisingSelectProductsHeader = string.Empty;
    public string merchandisingUndperformingHeader = string.Empty;

    // Electronics
    public int ensureElectronicsClockTime;
    public float ensureElectronicsLength = 1f;
    public int ensureElectronicsSalesScore;
    public int ensureElectronicsSalesPenalty;
    public int ensureElectronicsPenaltyRate;
    public string ensureElectronicsButtonText = string.Empty;
    public string ensureElectronicsActionText = string.Empty;
    public string ensureElectronicsPenaltyMsg = string.Empty;

    // Containers
    public string binDisplayNameGrocery;
    public string binDisplayNameLawn;
    public string binDisplayNameElectronics;
    public string binDisplayNameApparel;

    public List<OutOfSequenceTutorialData> outOfSequenceTutorials;

    /// <summary>
    /// Skill arrays come from JSON; MaxSkillLevel below is a compile-time constant, so Json.NET
    /// neither reads nor writes it and changing it needs a rebuild.
    /// </summary>
    public int[] skillLevelXP;
    public int[] skillLevelAdditionalTime;

    [JsonIgnore] public const int MaxSkillLevel = 3;

    /// <summary>
    /// Starts as an empty dictionary, so it is not null when the JSON lacks this key; when the key
    /// is present, each JSON key is read into a Department value.
    /// </summary>
    public Dictionary<Department, DepartmentProperties> departmentProperties = new Dictionary<Department, DepartmentProperties>();

    /// <summary>
    /// Good and bad feedback text pairs for three kinds of associate work, held per department
    /// through DepartmentProperties.associateFeedback.
    /// </summary>
    [System.Serializable]
    public class AssociateFeedbackProperties
    {
        public AssociateFeedback stockPicks;
        public AssociateFeedback customer;
        public AssociateFeedback goBacks;
    }
    /// <summary>
    /// A struct, so reading one of these from AssociateFeedbackProperties gives a copy, and edits
    /// to that copy do not change the stored value.
    /// </summary>
    [System.Serializable]
    public struct AssociateFeedback
    {
        public string good;
        public string bad;
    }

    public string asmName = "Sam";
    public string associateFinishedTaskMsg;

    public string associateGoingToLunch;
    public string associateBackLunch;
    public int lunchWarningTime;
    public string lunchWarning;

    public int wateringWarningTime;
    public string wateringWarningPlayer;
    public string wateringWarningAssociate;

    public string wateringStartedMessage;
    public string wateringPenaltyMessage;

    public string spillPenaltyMessage;

    /// <summary>
    /// Timing, chance and count settings for notes, kept per department through
    /// DepartmentProperties.asmNoteProperties.
    /// </summary>
    [System.Serializable]
    public class AsmNoteProperties
    {
        public int asmNoteNewDayDelay;
        public int asmNoteLunchDelay;
        public int asmNoteCheckTimeRate;
        public float asmNoteChance;
        public float asmNoteChanceAfterLunch;
        public int asmNoteNewNoteDelay;
        public int asmNoteCutoutTime;
        public int asmNoteMaxCount;
        public List<AsmTaskDetails> asmNoteTaskDetails;
    }
    /// <summary>
    /// Top-level values of the same types that DepartmentProperties also holds per department in
    /// sequenceOrder and departmentTaskScores.
    /// </summary>
    public SequenceOrder defaultSequenceOrder;
    public DepartmentTaskScores defaultTaskScores;

    /// <summary>
    /// Whole-number clock-time settings for task steps, kept separately for each department.
    /// </summary>
    [System.Serializable]
    public class DepartmentTaskTimes
    {
        public int fillOutClockTime;

        public int changePriceClockTime;

        public int stockPicksStockTime;
        public int stockPicksStockPenaltyTime;

        public int capBinMoveTime;
        public int capBinOutOfSequenceMoveTime;
        public int capBinOutOfSequenceLeaveTime;

        public int sectionWorkClockTime;
        public int scanFeaturesClockTime;

        public int inventoryOverstockFixClockTime;
        public int inventoryOverstockFixOutOfSequenceClockTime;
        public int inventoryOverstockPlaceBinClockTime;
        public int inventoryOverstockReturnToBinClockTime;
        public int overstockPlaceCartTime;

        public int goBacksClockTime;
    }

    /// <summary>
    /// Score and penalty amounts per task, used both for defaultTaskScores and inside each
    /// DepartmentProperties.
    /// </summary>
    [System.Serializable]
    public class DepartmentTaskScores
    {
        public int customerInteractCffScore;
        public int customerInteractCffPenalty;
        public int criminalSalesScore;
        public int criminalSalesPenalty;

        public int customerDirectionsCffScore;
        public int customerDirectionsCffPenalty;

        public int customerPersonalShopperCffScore;
        public int customerPersonalShopperCffPenalty;

        public int fillOutOscaScore;
        public int fillOutSalesScore;

        public int changePriceOscaScore;
        public int changePriceSalesScore;

        public int capBinOscaScore;
        public int capBinSalesScore;
        public int capBinOscaPenalty;
        public int capBinSalesPenalty;

        public int stockPicksOscaScore;
        public int stockPicksSalesScore;
        public int stockPicksOscaPenalty;
        public int stockPicksSalesPenalty;

        public int sectionWorkOscaScore;

        public int scanFeaturesOscaScore;

        public int inventoryOverstockOscaScore;
        public int inventoryOverstockSalesScore;
        public int inventoryOverstockOscaPenalty;
        public int inventoryOverstockSalesPenalty;

        public int goBacksOscaScore;
        public int goBacksSalesScore;

        public int processCvpOscaScore;
        public int processCvpSalesScore;

        public int spillCffScore;
        public int spillCffPenalty;

        public int codeWhiteCffScore;
        public int codeWhiteTimerCffPenalty;

        public int largeItemCffScore;
        public int largeItemCffPenalty;
    }

    /// <summary>
    /// Settings for one department, stored as values of departmentProperties under their Department
    /// key.
    /// </summary>
    [System.Serializable]
    public class DepartmentProperties
    {
        public string displayName;
        public int[] workDays;
        public DailyDepartmentTasks[] dailyTasks;
        public DepartmentTaskTimes departmentTaskTimes;
        public DepartmentTaskScores departmentTaskScores;
        public DailyRoutineData[] dailyRoutines;
        public SequenceOrder sequenceOrder;
        public List<StoreTargetType> storeTaskTargets;
        public List<StoreTargetType> asmTaskTargets;
        public List<MerchandisingActivityData> merchandisingActivities;
        public AsmNoteProperties asmNoteProperties;
        public int asmNoteStartDay;
        public int lunchTime;
        public int lunchRegisterTime;
        public GameScene startScene;
        public LargeItemType largeItemType;
        public int targetOscaScore;

        [JsonIgnore] public float TargetOscaScore
        {
            get
            {
                // Example: targetOscaScore 80 gives 0.8, the same scale as GameScore.Score, so
                // targets and current scores compare directly.
                return targetOscaScore / 100f;
            }
        }

        public int targetSalesScore;

        [JsonIgnore] public float TargetSalesScore
        {
            get
            {
                return targetSalesScore / 100f;
            }
        }

        public int targetCffScore;

        [JsonIgnore] public float TargetCffScore
        {
            get
            {
                return targetCffScore / 100f;
            }
        }

        public Department promoteDepartment;
        public bool allowAssociateFeedback;
        public AssociateFeedbackProperties associateFeedback;
    }

    public static GameProperties Load()
    {
        // Resources.Load returns null when no TextAsset exists at Path, so reading .text here
        // needs the asset to be present; [JsonIgnore] members are skipped while the object is
        // filled.
        return JsonConvert.DeserializeObject<GameProperties>(Resources.Load<TextAsset>(Path).text);
    }

    public string ToJson()
    {
        // Writes the public fields with Json.NET; [JsonIgnore] properties and constants are left
        // out, so the output has the same shape Load reads.
        return JsonConvert.SerializeObject(this);
    }

    public CustomerHourData GetCustomerHourData()
    {
        // Current game clock in minutes since midnight, for example 540 for 9:00 AM.
        var ev = GameTime.Time;
        // The first row is the fallback when the clock is earlier than every row's time; an empty
        // array throws an index error here.
        CustomerHourData cHD = customerHourData[0];
        foreach (var c in customerHourData)
        {
            // Keeps the last row whose time has been reached and stops at the first later one,
            // which is why the rows must be in ascending order. Example: times 420, 600 and 780 at
            // clock 700 select the 600 row.
            if(c.time <= ev)
            {
                cHD = c;
            }
            else
            {
                break;
            }
        }
        return cHD;
    }

    public int GetWateringVisits()
    {
        // Unity's integer Random.Range excludes its max, so adding 1 makes wateringVisitsMax
        // reachable; bounds 2 and 4 give 2, 3 or 4.
        return Random.Range(wateringVisitsMin, wateringVisitsMax + 1);
    }

    public int GetStockPlantsStocks()
    {
        // Same inclusive range as GetWateringVisits, using the stock plant bounds.
        return Random.Range(stockPlantsStocksMin, stockPlantsStocksMax + 1);
    }

    public WeatherData GetRandomWeatherData()
    {
        float weight = 0f; // Current total weight
        // Sums all weights first so the draw can span the whole range.
        for (int i = 0; i < weatherData.Length; i++)
        {
            WeatherData wData = weatherData[i];
            weight += wData.weight;
        }

        // The float overload of Random.Range can return either bound, so the draw lies from 0 to
        // the total inclusive.
        float remainingWeight = Random.Range(0f, weight);
        foreach(var wData in weatherData)
        {
            // Subtracts each weight in turn until the draw falls inside one entry. Example:
            // weights 2, 1, 1 and draw 2.5: 2.5 is not under 2, leaving 0.5, which is under 1, so
            // the second entry is returned.
            if(remainingWeight < wData.weight)
            {
                return wData;
            }
            remainingWeight -= wData.weight;
        }

        // Reached when the draw is not below any remaining weight, as with an empty array, all
        // weights zero, or a draw equal to the total; the caller then gets null.
        Debug.LogWarning(string.Format($"Bad weight? total:{weight}, weatherCount:{weatherData.Length}, remaining:{remainingWeight}"));
        return null;
    }
}
