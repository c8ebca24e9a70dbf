/*
 * Generates and scores a department's daily workload in a store simulation, then clears it at the
 * end of the day. A subclass supplies the Department and GameScene. Init must run first to cache
 * the singletons and this department's store data and properties, and GameProfileConnected must
 * run before any method that reads gameProfile. StartDay resets the store day and then builds the
 * day's tasks in AddStartDayGenericTasks. That step marks sections, bins, aisles, plants and
 * overstock carts in the shared store data and profile, charges a start-of-day penalty and then
 * sets which associates work. EndDay clears bins and aisles and penalizes each overstock cart
 * still open.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public abstract class DepartmentJob : MonoBehaviour
{
    /// <summary>
    /// Whether this department has watering work. It stays false here unless a subclass sets it in
    /// Init, as the lawn and garden job does.
    /// </summary>
    protected bool doesWatering;
    protected GameController gameController;
    protected GameProperties gameProperties;
    protected GameProfile gameProfile;

    /// <summary>
    /// Shared store objects cached in Init. Task generation changes their sections, bins and aisles
    /// in place rather than copying them.
    /// </summary>
    protected StoreData storeData;
    protected ProductList productList;
    protected AssociateList associateList;

    /// <summary>
    /// This department's slice of the store data and of the game properties, looked up by
    /// Department in Init.
    /// </summary>
    protected StoreData.StoreDepartmentData storeDepartmentData;
    protected GameProperties.DepartmentProperties departmentProperties;

    /// <summary>
    /// Cap on random draws when placing a sales floor task. An empty or fully taken pool of targets
    /// then ends in failure instead of looping without end.
    /// </summary>
    protected const int Limit = 100;
    /// <summary>
    /// Minutes deducted from the day's time budget for each new sales floor task.
    /// </summary>
    private const int SalesFloorTaskTime = 5;

    public bool DoesWatering
    {
        get { return doesWatering; }
    }

    public abstract Department Department { get; }
    public abstract GameScene GameScene { get; }

    /// <summary>
    /// Must run before the other methods. The lookups are keyed by the subclass's Department, so
    /// that property must already return this job's department.
    /// </summary>
    public virtual void Init()
    {
        gameController = Singleton<GameController>.Instance;
        gameProperties = GameProperties.Instance;
        storeData = StoreData.Instance;
        storeDepartmentData = storeData.GetDepartmentData(Department);
        departmentProperties = gameProperties.departmentProperties[Department];
        productList = ProductList.Instance;
        associateList = AssociateList.Instance;
    }

    /// <summary>
    /// Until this runs gameProfile is null. NewGame, StartDay, EndDay and every helper that reads
    /// the profile depend on it having been called.
    /// </summary>
    public virtual void GameProfileConnected()
    {
        gameProfile = gameController.GameProfile;
    }

    /// <summary>
    /// A new game only seeds the profile with this department's associates, so gameProfile must
    /// already be connected.
    /// </summary>
    public virtual void NewGame()
    {
        AddAssociates();
    }

    /// <summary>
    /// Builds a new AssociateData from each associate listed for this department, sets its location
    /// to this job's GameScene and appends it to the profile. If the lookup fails nothing is added.
    /// Calling it again appends the same associates a second time.
    /// </summary>
    public void AddAssociates()
    {
        if (associateList.GetAssociates(Department, out AssociateData[] datas))
        {
            for (int i = 0, count = datas.Length; i < count; i++)
            {
                AssociateData associateData = datas[i];
                AssociateData newData = new AssociateData(associateData);
                newData.location = GameScene;
                gameProfile.associates.Add(newData);
            }
        }
    }

    /// <summary>
    /// The profile day is 1-based: day 1 reads dailyTasks[0] and day 3 reads dailyTasks[2].
    /// </summary>
    protected DailyDepartmentTasks GetTodaysTasks()
    {
        return departmentProperties.dailyTasks[gameProfile.day - 1];
    }

    public virtual void StartWeek()
    {
    }

    /// <summary>
    /// Order matters here. The store day is reset before tasks are generated, and associates are
    /// checked last against the current profile day.
    /// </summary>
    public virtual void StartDay()
    {
        storeData.NewDay();
        AddStartDayGenericTasks();
        CheckAssociates();
    }

    /// <summary>
    /// Each task type starts at its daily minimum, and weighted random picks then add more while
    /// minutes remain and the type is below its max. Once the counts are fixed, specific sections,
    /// bins, plants and carts are chosen and marked. Progress counters are reset, and two penalties
    /// are charged: one scaled from the new tasks' scores and one from work left over from earlier
    /// days.
    /// </summary>
    private void AddStartDayGenericTasks()
    {
        DailyDepartmentTasks dailyTasks = GetTodaysTasks();
        GameProperties.DepartmentTaskTimes departmentTaskTimes = departmentProperties.departmentTaskTimes;

        // Time budget in minutes for the day. GetMinutes is passed whether TotalDays equals the
        // current day.
        int maxTimeAvaliable = dailyTasks.GetMinutes(gameProfile.TotalDays == gameProfile.day);
        int remainingTime = maxTimeAvaliable;

        var frontSections = storeDepartmentData.frontSections;
        var bins = storeDepartmentData.bins;

        // Running score totals. They first sum the new tasks' scores and are later reset to sum
        // only carried-over work.
        int oscaScore = 0;
        int salesScore = 0;
        int cffScore = 0;

        // Types with a daily minimum start at it; fill outs, cap bins, scan features and section
        // work start at zero and are set further down.
        int invOverCount = dailyTasks.inventoryOverstck.min;
        int priceChangeCount = dailyTasks.priceChanges.min;
        int filloutCount = 0;
        int capBinCount = 0;
        int salesFloorTaskCount = dailyTasks.salesFloorTask.min;
        int processCvpCount = dailyTasks.processCvp.min;
        int scanFeaturesCount = 0;
        int sectionWorkCount = 0;

        // Sections that need a price change
        int priceNeededCount = 0;

        // On the first day cap bins always start at their minimum. On later days there is a
        // capBinNoneChance probability of starting with none, though the weighted loop may still
        // add some.
        if (gameProfile.TotalDays == 1 || Random.value >= gameProperties.capBinNoneChance)
        {
            capBinCount = dailyTasks.capBins.min;
        }

        List<StoreSectionInfo> allowPriceChangeSections = new List<StoreSectionInfo>(frontSections.Count);
        // Sections flagged on an earlier day count as carried-over price changes and age by one
        // day. Only unflagged sections with allowPriceChangeTask can take a new one. Counting
        // before today's picks are flagged keeps new sections out of the carry-over count and at
        // age 0.
        foreach (StoreSectionInfo storeSectionInfo in frontSections)
        {
            if (storeSectionInfo.needsChangePrice)
            {
                storeSectionInfo.priceChangeDay++;
                priceNeededCount++;
            }
            else if (storeSectionInfo.allowPriceChangeTask)
            {
                allowPriceChangeSections.Add(storeSectionInfo);
            }
        }
        // The minimum is capped by the eligible sections, so the pick loop below always finds one.
        priceChangeCount = Mathf.Min(priceChangeCount, allowPriceChangeSections.Count);


        // Section Work
        int sectionWorkNeededCount = 0;
        // Carried-over section work is counted and aged before today's section work is flagged,
        // for the same reason as the price changes.
        foreach (StoreSectionInfo storeSectionInfo in frontSections)
        {
            if (storeSectionInfo.needsSectionReview)
            {
                storeSectionInfo.sectionWorkAge++;
                sectionWorkNeededCount++;
            }
        }

        int scanFeaturesCarryOverCount = 0;

        // These run before HandleScanFeatures flags new sections, so each carry-over ages once and
        // today's flags are not counted as carried over.
        scanFeaturesCarryOverCount += GetScanFeaturesCarryOvers(storeDepartmentData.endcaps);
        scanFeaturesCarryOverCount += GetScanFeaturesCarryOvers(storeDepartmentData.features);

        // Sales floor tasks still attached from earlier days, read before today's tasks are
        // placed, so only leftovers and their scores are collected.
        int salesCarryOver = GetSalesFloorTaskCarryOverCount(storeDepartmentData, out int carryOversOsca, out int carryOversSales, out int carryOversCff);

        int plantsNeedingProcessCount = 0;
        List<StoreSectionInfo> plantSections = storeDepartmentData.plants;
        // Null-safe count. A department with no plant list gets 0, which forces processCvpCount to
        // 0 and keeps ProcessCVP out of the task pool.
        int plantSectionsCount = plantSections?.Count ?? 0;
        if (plantSectionsCount > 0)
        {
            foreach (StoreSectionInfo plantSection in plantSections)
            {
                if (plantSection.needsProcessCvp)
                {
                    plantsNeedingProcessCount++;
                }
            }
        }
        // The minimum is capped by the plants still free, so AddProcessCvpTasks always finds one.
        processCvpCount = Mathf.Min(processCvpCount, plantSectionsCount - plantsNeedingProcessCount);

        // Reset the overstock up
        gameProfile.overstockCarts.Clear();

        // Fill Outs
        StoreFrontAisleData[] aisles = storeDepartmentData.aisles;
        foreach (StoreFrontAisleData aisle in aisles)
        {
            // Each aisle gets a fill out independently with chance fillOutsAisleChance. The amount
            // runs from fillOutsMin to fillOutsMax inclusive, because the int Range excludes its
            // max, hence the +1. filloutCount counts aisles, not items, and an aisle that draws 0
            // gets no task.
            if (Random.value < dailyTasks.fillOutsAisleChance)
            {
                if ((aisle.FilloutCount = Random.Range(gameProperties.fillOutsMin, gameProperties.fillOutsMax + 1)) > 0)
                {
                    filloutCount++;
                }
            }
            else
            {
                aisle.FilloutCount = 0;
            }
        }

        // New scan tasks are created only on scan features days. Their count is fixed here and
        // never enters the weighted pool.
        if (gameController.IsScanFeaturesDay)
        {
            scanFeaturesCount += HandleScanFeatures(storeDepartmentData.endcaps);
            scanFeaturesCount += HandleScanFeatures(storeDepartmentData.features);

            Debug.Log(string.Format("Adding scan features, count: {0}", scanFeaturesCount), this);
        }

        List<string> sectionWorkAisles = dailyTasks.sectionWorkAisles;
        int sectionWorkMax = dailyTasks.sectionWorkMax;
        // Section work happens only when today's tasks name aisles. Candidates are front sections
        // in those aisles that are not already flagged.
        if (sectionWorkAisles != null && sectionWorkAisles.Count > 0)
        {
            List<StoreSectionInfo> sectionWorkSections = new List<StoreSectionInfo>(sectionWorkMax);

            foreach (StoreSectionInfo section in frontSections)
            {
                if (sectionWorkAisles.Contains(section.aisle) && !section.needsSectionReview)
                {
                    sectionWorkSections.Add(section);
                }
            }

            // With more candidates than sectionWorkMax, random picks are flagged until exactly
            // sectionWorkMax are new. A pick that is already flagged is drawn again without
            // counting. For example, 8 candidates and a max of 3 flag three distinct sections,
            // each at age 0.
            if (sectionWorkSections.Count > sectionWorkMax)
            {
                // Pick some random ones
                do
                {
                    StoreSectionInfo pick = sectionWorkSections[Random.Range(0, sectionWorkSections.Count)];
                    if (!pick.needsSectionReview)
                    {
                        pick.needsSectionReview = true;
                        pick.sectionWorkAge = 0;

                        sectionWorkCount++;
                    }
                }
                while (sectionWorkCount < sectionWorkMax);
            }
            else
            {
                // They're all included
                foreach (StoreSectionInfo section in sectionWorkSections)
                {
                    section.needsSectionReview = true;
                    sectionWorkCount++;
                }
            }
        }

        int carryOverTimeCount = 0;

        carryOverTimeCount += priceNeededCount * departmentTaskTimes.changePriceClockTime;
        carryOverTimeCount += sectionWorkNeededCount * departmentTaskTimes.sectionWorkClockTime;
        carryOverTimeCount += scanFeaturesCarryOverCount * departmentTaskTimes.scanFeaturesClockTime;
        carryOverTimeCount += salesCarryOver * SalesFloorTaskTime;
        carryOverTimeCount += plantsNeedingProcessCount * gameProperties.processCvpClockTime;
        carryOverTimeCount = Mathf.FloorToInt(carryOverTimeCount * gameProperties.carryOverMinuteMod);

        // Deducts the minimum and fixed tasks from the budget; a cap bin costs its move time plus
        // the stock pick time. The budget may already reach zero or below here, in which case the
        // weighted loop adds nothing.
        remainingTime -= invOverCount * departmentTaskTimes.inventoryOverstockFixClockTime;
        remainingTime -= capBinCount * (departmentTaskTimes.capBinMoveTime + departmentTaskTimes.stockPicksStockTime);
        remainingTime -= filloutCount * departmentTaskTimes.fillOutClockTime;
        remainingTime -= processCvpCount * gameProperties.processCvpClockTime;
        remainingTime -= priceChangeCount * departmentTaskTimes.changePriceClockTime;
        remainingTime -= salesFloorTaskCount * SalesFloorTaskTime;
        remainingTime -= sectionWorkCount * departmentTaskTimes.sectionWorkClockTime;
        remainingTime -= scanFeaturesCount * departmentTaskTimes.scanFeaturesClockTime;

        // Only types with a nonzero max can grow past their minimum. Fill outs, section work and
        // scan features are settled above and never enter the pool.
        Dictionary<DailyTaskType, DailyTaskCount> taskPool = new Dictionary<DailyTaskType, DailyTaskCount>(10);

        if (dailyTasks.inventoryOverstck.max > 0)
        {
            taskPool.Add(DailyTaskType.InventoryOverstock, dailyTasks.inventoryOverstck);
        }

        if (dailyTasks.priceChanges.max > 0)
        {
            taskPool.Add(DailyTaskType.PriceChanges, dailyTasks.priceChanges);
        }

        if (dailyTasks.capBins.max > 0)
        {
            taskPool.Add(DailyTaskType.CapBins, dailyTasks.capBins);
        }

        if (dailyTasks.salesFloorTask.max > 0)
        {
            taskPool.Add(DailyTaskType.SalesFloorTask, dailyTasks.salesFloorTask);
        }

        if (dailyTasks.processCvp.max > 0 && plantSectionsCount > 0)
        {
            taskPool.Add(DailyTaskType.ProcessCVP, dailyTasks.processCvp);
        }

        // Add random steps until we're either out of time, or tasks
        while (remainingTime > 0 && taskPool.Count > 0)
        {
            DailyTaskType taskType = DailyTaskType.INVALID;

            // Start by finding the sum
            float sum = 0;
            foreach (KeyValuePair<DailyTaskType, DailyTaskCount> pair in taskPool)
            {
                sum += pair.Value.weight;
            }

            // Generate the random value
            float randomSum = Random.Range(0, sum);

            foreach (KeyValuePair<DailyTaskType, DailyTaskCount> pair in taskPool)
            {
                randomSum -= pair.Value.weight;
                if (randomSum <= 0f)
                {
                    taskType = pair.Key;
                    break;
                }
            }

            int offset = 0;

            switch (taskType)
            {
                case DailyTaskType.InventoryOverstock:
                    {
                        if (invOverCount < dailyTasks.inventoryOverstck.max)
                        {
                            invOverCount++;
                            offset += departmentTaskTimes.inventoryOverstockFixClockTime;
                        }
                        else
                        {
                            taskPool.Remove(DailyTaskType.InventoryOverstock);
                        }
                    }
                    break;
                case DailyTaskType.PriceChanges:
                    {
                        // Besides the max, price changes cannot exceed the sections eligible for a
                        // new one, because each task needs its own section below.
                        if (priceChangeCount < dailyTasks.priceChanges.max && priceChangeCount < allowPriceChangeSections.Count)
                        {
                            priceChangeCount++;
                            offset += departmentTaskTimes.changePriceClockTime;
                        }
                        else
                        {
                            taskPool.Remove(DailyTaskType.PriceChanges);
                        }
                    }
                    break;
                case DailyTaskType.CapBins:
                    {
                        if (capBinCount < dailyTasks.capBins.max)
                        {
                            capBinCount++;
                            offset += departmentTaskTimes.capBinMoveTime + departmentTaskTimes.stockPicksStockTime;
                        }
                        else
                        {
                            taskPool.Remove(DailyTaskType.CapBins);
                        }
                    }
                    break;
                case DailyTaskType.SalesFloorTask:
                    {
                        if (salesFloorTaskCount < dailyTasks.salesFloorTask.max)
                        {
                            salesFloorTaskCount++;
                            offset += SalesFloorTaskTime;
                        }
                        else
                        {
                            taskPool.Remove(DailyTaskType.SalesFloorTask);
                        }
                    }
                    break;
                case DailyTaskType.ProcessCVP:
                    {
                        // New plant tasks plus carried-over ones cannot exceed the plant count,
                        // because each new task needs a plant that is not yet flagged.
                        if (processCvpCount < dailyTasks.processCvp.max && (processCvpCount + plantsNeedingProcessCount) < storeDepartmentData.plants.Count)
                        {
                            processCvpCount++;
                            offset += gameProperties.processCvpClockTime;
                        }
                        else
                        {
                            taskPool.Remove(DailyTaskType.ProcessCVP);
                        }
                    }
                    break;
            }

            remainingTime -= offset;
        }


        // Each new price change goes to a distinct eligible section; an already flagged pick is
        // drawn again. A flagged section restarts its age at 0.
        if (frontSections != null && frontSections.Count > 0)
        {
            for (int i = 0; i < priceChangeCount; i++)
            {
                StoreSectionInfo changeInfo = null;
                do
                {
                    changeInfo = allowPriceChangeSections[Random.Range(0, allowPriceChangeSections.Count)];
                }
                while(changeInfo.needsChangePrice);

                changeInfo.needsChangePrice = true;
                changeInfo.priceChangeDay = 0;
            }
        }
        else
        {
            Debug.LogError("No store section infos for department: " + departmentProperties.displayName);
        }

        // Price change progress covers new and carried-over sections. Fill outs and cap bins count
        // only today's, since both are rebuilt every day.
        gameProfile.priceChangesProgress.Reset(priceChangeCount + priceNeededCount);
        gameProfile.filloutsProgress.Reset(filloutCount);
        gameProfile.capBinsProgress.Reset(capBinCount);

        int stockPicksCount = 0;
        // Cap bins do not cross days. Dropping every bin's cap bin first also lets the picks below
        // find empty bins.
        if (bins != null && bins.Length > 0)
        {
            // Clear any cap bins that cross day boundaries
            foreach (BackStockSectionInfo bin in bins)
            {
                bin.capBinData = null;
            }

            // Assign new Cap Bins
            for (int i = 0; i < capBinCount; i++)
            {
                BackStockSectionInfo stockInfo = null;
                do
                {
                    stockInfo = bins[Random.Range(0, bins.Length)];
                }
                while(stockInfo.capBinData != null);

                CapBinData capBinData = new CapBinData();
                stockInfo.capBinData = capBinData;

                stockInfo.RandomBoxes();

                StoreSectionInfo targetSection = null;
                do
                {
                    targetSection = frontSections[Random.Range(0, frontSections.Count)];
                }
                while(!CheckForCapBinTargetDupe(bins, targetSection));

                capBinData.sectionTarget = targetSection.id;

                bool leaveInBin = Random.value <= gameProperties.capBinLeaveInBinChance;

                ProductData productData = productList.GetRandom(Department);
                capBinData.productData = productData;

                // Whole cases that fit on the shelf, at least 1: shelfCap 12 and casePack 5 give
                // 2.
                int casePackCount = Mathf.Max(productData.shelfCap / productData.casePack, 1);
                // Left in the bin, the shelf is already full and the bin holds 1 to casePackCount
                // whole cases, for example 5 or 10 units with the numbers above. No stock pick is
                // needed.
                if (leaveInBin)
                {
                    capBinData.salesFloorCount = productData.shelfCap;
                    capBinData.binCount = Random.Range(1, casePackCount + 1) * productData.casePack;
                }
                else
                {
                    // The shelf holds 0 to shelfCap-1, so at least one unit is missing. The bin
                    // gets one case more than whole cases of numNeeded: with shelfCap 12, casePack
                    // 5 and shelf 4, numNeeded is 8, 8/5 is 1, and the bin gets (1+1)*5 = 10,
                    // which is at least 8, so the bin can always refill the shelf.
                    capBinData.salesFloorCount = Random.Range(0, productData.shelfCap);

                    // Calculate the number in the bin
                    int numNeeded = productData.shelfCap - capBinData.salesFloorCount;
                    capBinData.binCount = (numNeeded / productData.casePack + 1) * productData.casePack;

                    stockPicksCount++;
                }
            }

        }
        else
        {
            Debug.LogError("No backstock section infos for grocery.");
        }

        // Stock picks are only the cap bins whose shelf came up short.
        gameProfile.stockPicksProgress.Reset(stockPicksCount);

        // Inv Overstock
        gameProfile.inventoryOverstockProgress.Reset(invOverCount);
        // One cart per overstock task, with ids 0 to n-1, a random reason and product, a front
        // section without an overstock and a backroom bin with no cap bin and no cart yet. Cap
        // bins are assigned above first, so carts avoid today's cap bins.
        for (int i = 0; i < invOverCount; i++)
        {
            OverstockCartData overstockData = new OverstockCartData();
            overstockData.cartId = i;
            overstockData.reason = InventoryOverstockReasonGenerator.Generate();
            ProductData productData = productList.GetRandom(Department);
            overstockData.productData = productData;

            StoreSectionInfo targetSection = null;
            do
            {
                targetSection = frontSections[Random.Range(0, frontSections.Count)];
            }
            while(targetSection.HasInventoryOverstock);
            overstockData.sectionId = targetSection.id;

            BackStockSectionInfo targetBackRoom = null;
            do
            {
                targetBackRoom = bins[Random.Range(0, bins.Length)];
            }
            while (targetBackRoom.NeedsCapBin || gameProfile.GetCartByBackroomId(targetBackRoom.id) != null);
            overstockData.backRoomId = targetBackRoom.id;

            int casePackCount = Mathf.Max(productData.shelfCap / productData.casePack, 1);
            int frontAmount = 0;
            // An Overstocked cart puts the shelf at or past capacity, from shelfCap up to
            // shelfCap+casePack-1; any other reason leaves it below capacity. salesFloorCount adds
            // one more case on top. For example, shelfCap 12, casePack 5, Overstocked and a draw
            // of 3 give front 15 and salesFloorCount 20. The bin holds 0 to
            // casePackCount*casePack-1 units.
            switch (overstockData.reason)
            {
                default:
                    frontAmount = Random.Range(0, productData.shelfCap);
                    break;
                case InventoryOverstockReason.Overstocked:
                    frontAmount = productData.shelfCap + Random.Range(0, productData.casePack);
                    break;
            }

            overstockData.salesFloorCount = frontAmount + productData.casePack;
            overstockData.binCount = Random.Range(0, casePackCount * productData.casePack);

            gameProfile.overstockCarts.Add(overstockData);
        }

        // Section work and scan features progress include carried-over sections as well as new
        // ones.
        gameProfile.sectionWorkProgress.Reset(sectionWorkCount + sectionWorkNeededCount);
        gameProfile.scanFeaturesProgress.Reset(scanFeaturesCount + scanFeaturesCarryOverCount);

        SalesFloorTask salesFloorTask = null;
        bool salesFloorTaskSuccess = false;
        // Each sales floor task gets up to Limit draws, and a task that cannot be placed is drawn
        // again. After Limit failures that task is skipped, so fewer tasks than
        // salesFloorTaskCount may end up placed, though time was charged for all of them. Only
        // placed tasks add their scores.
        for (int i = 0; i < salesFloorTaskCount; i++)
        {
            int attemptCount = 0;
            do
            {
                salesFloorTask = RandomSalesFloorTask(departmentProperties);
                salesFloorTaskSuccess = SetupSalesFloorTask(salesFloorTask, storeDepartmentData);
                if (salesFloorTaskSuccess)
                {
                    oscaScore += salesFloorTask.oscaScore;
                    salesScore += salesFloorTask.salesScore;
                    cffScore += salesFloorTask.cffScore;
                }

                attemptCount++;

                // Bail out if we can't create a task
                if (attemptCount >= Limit)
                {
                    break;
                }

            }
            while (!salesFloorTaskSuccess);
        }

        // AddProcessCvpTasks also resets processCvp progress, so with no new plant tasks that
        // reset does not happen here.
        if (processCvpCount > 0)
        {
            AddProcessCvpTasks(processCvpCount, plantsNeedingProcessCount);
        }

        // Scores of today's new tasks. Cap bins left in the bin score as cap bins and the short
        // ones score as stock picks, so numCapBins = capBinCount - stockPicksCount, never below 0.
        // Section work and scan features add only osca score.
        GameProperties.DepartmentTaskScores taskScores = gameController.GetTaskScores();
        oscaScore += invOverCount * taskScores.inventoryOverstockOscaScore;
        salesScore += invOverCount * taskScores.inventoryOverstockSalesScore;

        int numCapBins = Mathf.Max(capBinCount - stockPicksCount, 0);
        oscaScore += numCapBins * taskScores.capBinOscaScore;
        salesScore += numCapBins * taskScores.capBinSalesScore;

        oscaScore += stockPicksCount * taskScores.stockPicksOscaScore;
        salesScore += stockPicksCount * taskScores.stockPicksSalesScore;

        oscaScore += processCvpCount * taskScores.processCvpOscaScore;
        salesScore += processCvpCount * taskScores.processCvpSalesScore;

        oscaScore += priceChangeCount * taskScores.changePriceOscaScore;
        salesScore += priceChangeCount * taskScores.changePriceSalesScore;        

        oscaScore += filloutCount * taskScores.fillOutOscaScore;
        salesScore += filloutCount * taskScores.fillOutSalesScore;

        oscaScore += sectionWorkCount * taskScores.sectionWorkOscaScore;

        oscaScore += scanFeaturesCount * taskScores.scanFeaturesOscaScore;

        // Each penalty is floor(mod * score) plus a flat amount: a mod of 0.5, an osca score of 25
        // and a flat 3 give 12 + 3 = 15.
        int penaltyOscaScore = Mathf.FloorToInt(gameProperties.dayStartOscaPenaltyMod * oscaScore) + gameProperties.dayStartOscaPenalty;
        int penaltySalesScore = Mathf.FloorToInt(gameProperties.dayStartSalesPenaltyMod * salesScore) + gameProperties.dayStartSalesPenalty;
        int penaltyCffScore = Mathf.FloorToInt(gameProperties.dayStartCffPenaltyMod * cffScore) + gameProperties.dayStartCffPenalty;

        // Now calcualte the carry overs
        oscaScore = carryOversOsca;
        salesScore = carryOversSales;
        cffScore = carryOversCff;

        oscaScore += plantsNeedingProcessCount * taskScores.processCvpOscaScore;
        salesScore += plantsNeedingProcessCount * taskScores.processCvpSalesScore;

        oscaScore += priceNeededCount * taskScores.changePriceOscaScore;
        salesScore += priceNeededCount * taskScores.changePriceSalesScore;

        oscaScore += sectionWorkNeededCount * taskScores.sectionWorkOscaScore;

        oscaScore += scanFeaturesCarryOverCount * taskScores.scanFeaturesOscaScore;

        foreach (var asmTask in gameProfile.activeAsmTasks)
        {
            oscaScore += asmTask.details.oscaScore;
            salesScore += asmTask.details.salesScore;
            cffScore += asmTask.details.cffScore;
        }

        penaltyOscaScore += Mathf.FloorToInt(gameProperties.dayStartOscaCarryOverPenaltyMod * oscaScore);
        penaltySalesScore += Mathf.FloorToInt(gameProperties.dayStartSalesCarryOverPenaltyMod * salesScore);
        penaltyCffScore += Mathf.FloorToInt(gameProperties.dayStartCffCarryOverPenaltyMod * cffScore);

        gameController.AddDayStartPenalty(penaltyOscaScore, penaltySalesScore, penaltyCffScore);
    }

    /// <summary>
    /// Returns true when no bin's cap bin targets the given section, so the section is free for a
    /// new cap bin. It returns false on the first match.
    /// </summary>
    protected bool CheckForCapBinTargetDupe(BackStockSectionInfo[] backStocks, StoreSectionInfo target)
    {
        foreach(BackStockSectionInfo backStock in backStocks)
        {
            if(backStock.capBinData != null)
            {
                if(backStock.capBinData.sectionTarget == target.id)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Picks a random target type allowed for this department, then draws from all sales floor
    /// tasks until one has that target. Returns null when the department lists no targets, which
    /// makes SetupSalesFloorTask fail.
    /// </summary>
    protected SalesFloorTask RandomSalesFloorTask(GameProperties.DepartmentProperties departmentProperties)
    {
        if (departmentProperties.storeTaskTargets == null || departmentProperties.storeTaskTargets.Count == 0)
        {
            return null;
        }

        // Find a random target
        StoreTargetType taskTarget = departmentProperties.storeTaskTargets[Random.Range(0, departmentProperties.storeTaskTargets.Count)];

        // Find a random task with that target
        SalesFloorTask salesFloorTask = null;
        do
        {
            salesFloorTask = gameProperties.salesFloorTasks[Random.Range(0, gameProperties.salesFloorTasks.Count)];;
        }
        while (salesFloorTask.target != taskTarget);

        return salesFloorTask;
    }

    /// <summary>
    /// Counts sales floor tasks still attached to front sections, endcaps, task targets, bins,
    /// features and displays, and sums their three scores into the out parameters. Each collection
    /// is iterated without a null check, so all must exist, even if empty.
    /// </summary>
    protected int GetSalesFloorTaskCarryOverCount(StoreData.StoreDepartmentData departmentData, 
        out int collectedOscaScores, out int collectedSalesScores, out int collectedCffScores)
    {
        int sum = 0;
        collectedOscaScores = 0;
        collectedSalesScores = 0;
        collectedCffScores = 0;

        // Get the carry overs for the day
        foreach (StoreSectionInfo frontSection in departmentData.frontSections)
        {
            if (frontSection.salesFloorTask != null)
            {
                collectedOscaScores += frontSection.salesFloorTask.oscaScore;
                collectedSalesScores += frontSection.salesFloorTask.salesScore;
                collectedCffScores += frontSection.salesFloorTask.cffScore;
                sum++;
            }
        }

        // Check the endcaps
        foreach (StoreSectionInfo endcap in departmentData.endcaps)
        {
            if (endcap.salesFloorTask != null)
            {
                collectedOscaScores += endcap.salesFloorTask.oscaScore;
                collectedSalesScores += endcap.salesFloorTask.salesScore;
                collectedCffScores += endcap.salesFloorTask.cffScore;
                sum++;
            }
        }


        foreach (StoreTaskTargetData targetData in departmentData.storeTaskTargetData)
        {
            if (targetData.salesFloorTask != null)
            {
                collectedOscaScores += targetData.salesFloorTask.oscaScore;
                collectedSalesScores += targetData.salesFloorTask.salesScore;
                collectedCffScores += targetData.salesFloorTask.cffScore;
                sum++;
            }
        }

        foreach (BackStockSectionInfo bin in departmentData.bins)
        {
            if (bin.salesFloorTask != null)
            {
                collectedOscaScores += bin.salesFloorTask.oscaScore;
                collectedSalesScores += bin.salesFloorTask.salesScore;
                collectedCffScores += bin.salesFloorTask.cffScore;
                sum++;
            }
        }

        foreach (StoreSectionInfo feature in departmentData.features)
        {
            if (feature.salesFloorTask != null)
            {
                collectedOscaScores += feature.salesFloorTask.oscaScore;
                collectedSalesScores += feature.salesFloorTask.salesScore;
                collectedCffScores += feature.salesFloorTask.cffScore;
                sum++;
            }
        }

        foreach (StoreSectionInfo display in departmentData.displays)
        {
            if (display.salesFloorTask != null)
            {
                collectedOscaScores += display.salesFloorTask.oscaScore;
                collectedSalesScores += display.salesFloorTask.salesScore;
                collectedCffScores += display.salesFloorTask.cffScore;
                sum++;
            }
        }

        return sum;
    }

    /// <summary>
    /// Places the task on a random free target of its type and, for section-like targets, applies
    /// its additional task. Every type gives up and returns false after Limit draws. Endcaps,
    /// saddle bags, features and displays also return false when their collection is null or empty.
    /// A target type with no case here attaches nothing but still returns true.
    /// </summary>
    protected bool SetupSalesFloorTask(SalesFloorTask salesFloorTask, StoreData.StoreDepartmentData departmentData)
    {
        if (salesFloorTask == null)
        {
            return false;
        }

        int attemptCount = 0;
        switch (salesFloorTask.target)
        {
            case StoreTargetType.Section:
                {
                    List<StoreSectionInfo> sections = departmentData.frontSections;
                    BackStockSectionInfo[] bins = departmentData.bins;
                    StoreSectionInfo pick;
                    do
                    {
                        pick = sections[Random.Range(0, sections.Count)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.HasAnyTask() || DoesSectionHaveCappedBin(pick.id, bins));

                    pick.salesFloorTask = salesFloorTask;
                    PrepSection(pick, salesFloorTask.additionalTask);
                }
                break;
            case StoreTargetType.EndCap:
                {
                    List<StoreSectionInfo> endcaps = departmentData.endcaps;
                    if (endcaps == null || endcaps.Count == 0)
                    {
                        return false;
                    }
                    StoreSectionInfo pick;
                    do
                    {
                        pick = endcaps[Random.Range(0, endcaps.Count)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.HasAnyTask());

                    pick.salesFloorTask = salesFloorTask;
                    PrepSection(pick, salesFloorTask.additionalTask);
                }
                break;
            case StoreTargetType.SaddleBag:
                {
                    StoreTaskTargetData[] targetInfos = departmentData.storeTaskTargetData;
                    if (targetInfos == null || targetInfos.Length == 0)
                    {
                        return false;
                    }
                    StoreTaskTargetData pick;
                    do
                    {
                        pick = targetInfos[Random.Range(0, targetInfos.Length)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.targetType != StoreTargetType.SaddleBag || pick.salesFloorTask != null);

                    pick.salesFloorTask = salesFloorTask;
                }
                break;
            case StoreTargetType.Bin:
                {
                    BackStockSectionInfo[] bins = departmentData.bins;
                    BackStockSectionInfo pick;
                    do
                    {
                        pick = bins[Random.Range(0, bins.Length)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.HasAnyTask());

                    pick.salesFloorTask = salesFloorTask;
                }
                break;
            case StoreTargetType.Feature:
                {
                    List<StoreSectionInfo> features = departmentData.features;
                    if (features == null || features.Count == 0)
                    {
                        return false;
                    }
                    StoreSectionInfo pick;
                    do
                    {
                        pick = features[Random.Range(0, features.Count)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.HasAnyTask());

                    pick.salesFloorTask = salesFloorTask;
                    PrepSection(pick, salesFloorTask.additionalTask);
                }
                break;
            case StoreTargetType.Display:
                {
                    List<StoreSectionInfo> displays = departmentData.displays;
                    if (displays == null || displays.Count == 0)
                    {
                        return false;
                    }
                    StoreSectionInfo pick;
                    do
                    {
                        pick = displays[Random.Range(0, displays.Count)];
                        attemptCount++;
                        if (attemptCount >= Limit)
                        {
                            return false;
                        }
                    }
                    while (pick.HasAnyTask());

                    pick.salesFloorTask = salesFloorTask;
                    PrepSection(pick, salesFloorTask.additionalTask);
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// True when any bin's cap bin targets sectionId, false otherwise, including for bins without a
    /// cap bin.
    /// </summary>
    protected bool DoesSectionHaveCappedBin(string sectionId, BackStockSectionInfo[] bins)
    {
        foreach (BackStockSectionInfo bin in bins)
        {
            if (bin.capBinData != null)
            {
                if (bin.capBinData.sectionTarget == sectionId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Ages each section still flagged for feature scanning by one day and returns how many are
    /// flagged.
    /// </summary>
    protected int GetScanFeaturesCarryOvers(List<StoreSectionInfo> sections)
    {
        int numCarryOvers = 0;        
        foreach (StoreSectionInfo section in sections)
        {
            if (section.needsFeaturesScanned)
            {
                section.scanFeaturesAge++;
                numCarryOvers++;
            }
        }

        return numCarryOvers;
    }

    /// <summary>
    /// Flags every section that has no activity data and is not already flagged. It cleans the
    /// section, flags it at age 0 and returns how many were flagged.
    /// </summary>
    protected int HandleScanFeatures(List<StoreSectionInfo> sections)
    {
        int numScanNeeded = 0;

        foreach (StoreSectionInfo section in sections)
        {
            if (section.activityData == null && !section.needsFeaturesScanned)
            {
                section.Clean();
                section.needsFeaturesScanned = true;
                section.scanFeaturesAge = 0;

                numScanNeeded++;
            }
        }

        return numScanNeeded;
    }

    /// <summary>
    /// Sets the displayed-products state the additional task needs: Variant for a variant change
    /// and Low for a fill. Any other value leaves the section as it is.
    /// </summary>
    protected void PrepSection(StoreSectionInfo info, StoreTargetAdditionalTask additionalTask)
    {
        switch(additionalTask)
        {
            case StoreTargetAdditionalTask.SectionChangeVariant:
                info.productsDisplayed = StoreSectionProductsDisplayed.Variant;
                break;
            case StoreTargetAdditionalTask.SectionFill:
                info.productsDisplayed = StoreSectionProductsDisplayed.Low;
                break;
        }
    }

    /// <summary>
    /// Flags processCvpCount distinct unflagged plants, drawing again on any plant already flagged;
    /// the caller caps the count by the plants still free. Progress is reset to new plus
    /// carried-over plants. With no plant list, nothing is flagged or reset.
    /// </summary>
    protected void AddProcessCvpTasks(int processCvpCount, int carryOvers)
    {
        List<StoreSectionInfo> plantSections = storeDepartmentData.plants;

        if(plantSections != null && 0 < plantSections.Count)
        {
            StoreSectionInfo pick = null;
            for (int i = 0; i < processCvpCount; i++)
            {
                do
                {
                    pick = plantSections[Random.Range(0, plantSections.Count)];
                }
                while (pick.needsProcessCvp);

                pick.needsProcessCvp = true;
            }

            gameProfile.processCvpProgress.Reset(processCvpCount + carryOvers);
        }
    }

    /// <summary>
    /// An associate works today only if its daysWorking contains the current profile day.
    /// </summary>
    protected void CheckAssociates()
    {
        int day = gameProfile.day;
        foreach (AssociateData associate in gameProfile.associates)
        {
            associate.isWorking = associate.daysWorking.Contains(day);
        }
    }

    public virtual void EndDay()
    {
        EndDayGenericTasks();
    }

    /// <summary>
    /// Resets day-scoped state by cleaning the bins and zeroing aisle fill outs. Each overstock
    /// cart left unresolved costs one osca penalty and one sales penalty, and then every cart is
    /// dropped.
    /// </summary>
    private void EndDayGenericTasks()
    {
        // Clean the backstock bins
        BackStockSectionInfo[] bins = storeDepartmentData.bins;
        foreach (BackStockSectionInfo bin in bins)
        {
            bin.Clean();
        }

        // Clean the Aisles
        StoreFrontAisleData[] aisles = storeDepartmentData.aisles;
        foreach (StoreFrontAisleData aisle in aisles)
        {
            aisle.FilloutCount = 0;
        }

        // Check overstock
        List<OverstockCartData> overstockCarts = gameProfile.overstockCarts;
        foreach (OverstockCartData cartData in overstockCarts)
        {
            gameController.AddOscaScore(gameController.GetTaskScores().inventoryOverstockOscaPenalty);
            gameController.AddSalesScore(gameController.GetTaskScores().inventoryOverstockSalesPenalty);
        }
        overstockCarts.Clear();

    }

    /// <summary>
    /// Lets a department block curveballs; the base job never does.
    /// </summary>
    public virtual bool BlockCurveballs()
    {
        return false;
    }
}
