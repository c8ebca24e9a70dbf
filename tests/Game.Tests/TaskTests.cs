/*
 * Drives a new game through each daily task the way a player would: a helper starts the game, the
 * test clicks a task's indicator, presses the buttons on the handheld screens and lets GameHost
 * run a set number of steps before checking the task's flag, the current player task, its progress
 * count and the sales and OSCA scores. Scores are read just before the first click and compared as
 * differences, so whatever setup already earned drops out. Play, Enter and BackRoomGame give the
 * required order: Boot first, then any settings that must exist before StartNewGame, then the
 * load, with tutorials closed after each load. The remaining tests call Game's rules directly to
 * check the task sequence, score clamping and the planned day.
 */
using ObleDor.Data;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The store's daily tasks (fill-outs, price changes, section work, scan features, cap bins,
/// stock picks, inventory overstock back and front, go-backs): each from its indicator through its
/// handheld screen to the finish that clears its flag and counts its scores and progress; and the
/// rules they rest on (the task sequence, score clamping, the day's plan and its budget).
/// </summary>
public partial class TaskTests : GameTest
{
    /// <summary>
    /// Read from Game on every access rather than cached, so each assert sees the table as it
    /// stands at that moment.
    /// </summary>
    static GameProperties.DepartmentTaskScores Scores => Game.GetTaskScores();
    /// <summary>
    /// The tests compare whole-number scores, via WholeScore, not the raw score values.
    /// </summary>
    static int Sales => Profile.salesScore.WholeScore;
    static int Osca => Profile.oscaScore.WholeScore;

    [Theory]
    [InlineData(DailyTaskType.PriceChanges)]
    [InlineData(DailyTaskType.SectionWork)]
    [InlineData(DailyTaskType.ScanFeatures)]
    public void SectionTaskFromItsIndicatorClearsTheFlagAndScores(DailyTaskType kind)
    {
        // Maps the kind to its section flag, with every kind other than the first two using the
        // scan-features flag. The same delegate picks the section and later checks that the flag
        // cleared.
        Func<StoreSection, bool> needs = kind == DailyTaskType.PriceChanges ? s => s.NeedsChangePrice
            : kind == DailyTaskType.SectionWork ? s => s.NeedsSectionWork : s => s.NeedsFeaturesScanned;
        // The scan-features day is made the first day; the player shows these tasks on the ASM screen.
        Play(() => GameProperties.Instance.scanFeaturesDay = 1);
        // All three display flags are set, so whichever kind runs, its indicator can show.
        Profile.displayPriceChanges = Profile.displaySectionWork = Profile.displayScanFeatures = true;
        // The recheck event is sent after the flags change and before a section is chosen by its
        // flag.
        Scene.EventManager.SendEvent(StoreSection.RecheckIndicators);
        var section = Scene.Sections.First(needs);
        // Taken after setup, so the final asserts measure only this task's gain.
        int sales = Sales, osca = Osca;

        Click(section);
        var screen = Scene.HandheldUi.SectionHandheldScreen;
        if (kind == DailyTaskType.PriceChanges) screen.OnChangePrices();
        else if (kind == DailyTaskType.SectionWork) screen.OnSectionWork();
        else screen.OnScanFeatures();
        // Price changes start without the associate screen. Only section work and scan features
        // confirm with OnDoIt here.
        if (kind != DailyTaskType.PriceChanges) Scene.SelectAssociateUI.OnDoIt();
        Assert.Equal(kind, Scene.CurrentPlayerTask);
        // The asserts below expect the task to have finished within these 360 steps.
        GameHost.Run(360);

        Assert.False(needs(section));
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(1, Profile.GetTaskProgress(kind).current);
        // Only price changes carry a sales score in this test. For example, section work expects
        // sales unchanged and OSCA raised by sectionWorkOscaScore.
        int salesScore = kind == DailyTaskType.PriceChanges ? Scores.changePriceSalesScore : 0;
        int oscaScore = kind == DailyTaskType.PriceChanges ? Scores.changePriceOscaScore
            : kind == DailyTaskType.SectionWork ? Scores.sectionWorkOscaScore : Scores.scanFeaturesOscaScore;
        Assert.Equal(sales + salesScore, Sales);
        Assert.Equal(osca + oscaScore, Osca);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CapBinScannedThenMovedOrLeftAsItShouldScores(bool leave)
    {
        // With leave false, this picks a bin whose section should not stay in the bin, so the move
        // screen's OnMove is the expected choice.
        var bin = BackRoomGame().First(b => b.NeedsScan && b.SectionInfo.ShouldBeLeftInBin == leave);
        string target = bin.SectionInfo.capBinData.sectionTarget;
        int sales = Sales, osca = Osca;

        // The private scanIndicator is fetched with Get, and its click handler is called directly
        // with a null event.
        Get<Indicator>(bin, "scanIndicator").OnPointerClick(null);
        Scene.HandheldUi.ScanHandheldScreen.OnScan();
        GameHost.Run(360);
        if (leave) Scene.HandheldUi.BinMoveScreen.OnLeave();
        else Scene.HandheldUi.BinMoveScreen.OnMove();
        GameHost.Run(120);

        Assert.False(bin.NeedsScan);
        Assert.False(bin.SectionInfo.NeedsCapBin);
        // The target is expected on the cart only when the bin was moved. With leave true, the
        // cart must not hold it.
        Assert.Equal(!leave, Game.CartData.ContainsItem(target));
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(1, Profile.capBinsProgress.current);
        Assert.Equal(sales + Scores.capBinSalesScore, Sales);
        Assert.Equal(osca + Scores.capBinOscaScore, Osca);
    }

    [Fact]
    public void OverstockedCartScannedAndBinnedInTheBackScores()
    {
        BackRoomGame();
        // Only the Overstocked reason is binned in the back. The other reasons are fixed at their
        // section, as the investigation test below does.
        var cart = Object.FindObjectsOfType<OverstockCart>().First(c => c.Data.reason == InventoryOverstockReason.Overstocked);
        // Kept before the cart is handled, because the cart's object ends up inactive and its data
        // leaves Profile.overstockCarts.
        var data = cart.Data;
        int sales = Sales, osca = Osca;

        Get<Indicator>(cart, "scanIndicator").OnPointerClick(null);
        Scene.HandheldUi.ScanHandheldScreen.OnScan();
        GameHost.Run(360);
        Scene.HandheldUi.InvestigateOverstockScreen.OnBin();
        GameHost.Run(180);

        Assert.DoesNotContain(data, Profile.overstockCarts);
        Assert.False(cart.gameObject.activeSelf);
        Assert.Equal(1, Profile.inventoryOverstockProgress.current);
        Assert.Equal(sales + Scores.inventoryOverstockSalesScore, Sales);
        Assert.Equal(osca + Scores.inventoryOverstockOscaScore, Osca);
    }

    [Fact]
    public void StockPickOfAMovedCapBinStocksItsSectionAndScoresSales()
    {
        Play();
        // A cap bin that is not left in its bin is a stock pick, the same filter the planned-day
        // test counts for stockPicksProgress.
        var bin = Game.GetDepartmentData().bins.First(b => b.NeedsCapBin && !b.ShouldBeLeftInBin);
        var section = Scene.Sections.First(s => s.ID == bin.capBinData.sectionTarget);
        // What moving the bin in the back room does.
        Game.TransferToCart(bin);
        // Sent after the transfer, so the target section can show its stock-pick indicator.
        Scene.EventManager.SendEvent(StoreSection.RecheckIndicators);
        int sales = Sales, osca = Osca;

        Click(section);
        Scene.HandheldUi.SectionHandheldScreen.OnStockPicks();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(360);

        Assert.False(section.NeedsStock);
        // A finished pick empties the cart that TransferToCart filled.
        Assert.False(Game.CartData.HasItems);
        Assert.Equal(1, Profile.stockPicksProgress.current);
        // A correct pick adds the stock picks sales score to sales.
        Assert.Equal(sales + Scores.stockPicksSalesScore, Sales);
        Assert.Equal(osca + Scores.stockPicksOscaScore, Osca);
    }

    [Fact]
    public void OverstockCartInvestigatedInTheBackIsFixedAtItsSectionInFront()
    {
        BackRoomGame();
        var cart = Object.FindObjectsOfType<OverstockCart>().First(c => c.Data.reason != InventoryOverstockReason.Overstocked);
        var data = cart.Data;
        Get<Indicator>(cart, "scanIndicator").OnPointerClick(null);
        Scene.HandheldUi.ScanHandheldScreen.OnScan();
        GameHost.Run(360);
        // OnNow marks the cart's data for investigation, which the assert below checks before the
        // scene changes.
        Scene.HandheldUi.InvestigateOverstockScreen.OnNow();
        GameHost.Run(180);
        Assert.True(data.startInvestigating);
        // The fix happens at the section's front end. The section is found by the cart data's
        // sectionId once Electronics is loaded.
        Enter(() => Scene.ChangeScene(GameScene.Electronics));
        var section = Scene.Sections.First(s => s.ID == data.sectionId);
        int sales = Sales, osca = Osca;

        Click(section);
        Scene.HandheldUi.SectionHandheldScreen.OnInvestigateOverstock();
        GameHost.Run(180);
        // A Plugged reason is handled with OnUplug, and every other non-overstocked reason with
        // OnLabel.
        if (data.reason == InventoryOverstockReason.Plugged) Scene.HandheldUi.HandleOverstockHandheldScreen.OnUplug();
        else Scene.HandheldUi.HandleOverstockHandheldScreen.OnLabel();
        GameHost.Run(180);

        Assert.DoesNotContain(data, Profile.overstockCarts);
        Assert.False(section.NeedsOverstockInvestigation);
        Assert.Equal(1, Profile.inventoryOverstockProgress.current);
        Assert.Equal(sales + Scores.inventoryOverstockSalesScore, Sales);
        Assert.Equal(osca + Scores.inventoryOverstockOscaScore, Osca);
    }

    [Fact]
    public void FillOutsOfAnAisleRunTheirPassesAndScore()
    {
        Play();
        var aisle = Object.FindObjectsOfType<StoreFrontAisle>().First(a => a.NeedsFillout);
        int sales = Sales, osca = Osca;

        Click(aisle);
        Scene.HandheldUi.StoreFrontAisleScreen.OnFillOut();
        Scene.SelectAssociateUI.OnDoIt();
        // Fill-outs get 600 steps, longer than the 360 given to section tasks.
        GameHost.Run(600);

        Assert.False(aisle.NeedsFillout);
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(1, Profile.filloutsProgress.current);
        Assert.Equal(sales + Scores.fillOutSalesScore, Sales);
        Assert.Equal(osca + Scores.fillOutOscaScore, Osca);
    }

    [Fact]
    public void GoBacksFromTheirIndicatorAreDoneForTheDayAndScore()
    {
        Play();
        var goBacks = Scene.GoBacksHandler;
        int sales = Sales, osca = Osca;

        Click(goBacks);
        Scene.HandheldUi.GoBacksHandheldScreen.OnDoGoBacks();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(600);

        // Go-backs are checked through the completion flag and the hidden indicator; no progress
        // counter is asserted.
        Assert.True(Profile.completedGoBacks);
        Assert.False(goBacks.gameObject.activeSelf);
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(sales + Scores.goBacksSalesScore, Sales);
        Assert.Equal(osca + Scores.goBacksOscaScore, Osca);
    }

    [Fact]
    public void TasksAheadOfTheSequenceStepTakeLongerUntilTheStepsBeforeAreDone()
    {
        Play();
        int time = Game.DepartmentProperties.departmentTaskTimes.changePriceClockTime;
        // The out-of-sequence time rounds up. For example, a clock time of 10 with a mod of 0.25
        // gives CeilToInt(12.5) = 13.
        int late = Mathf.CeilToInt(time * (1 + GameProperties.Instance.outOfSequencePenaltyMod));
        // A new game starts at the BackRoom step, where cap bins are in sequence and stock picks
        // are not.
        Assert.Equal("BackRoom", Profile.sequenceStep);
        Assert.True(Game.InSequence(DailyTaskType.CapBins));
        Assert.False(Game.InSequence(DailyTaskType.StockPicks));
        Assert.Equal(late, PriceChangeTime());

        // The back room done: its bins on the cart, its carts sent on to be investigated.
        foreach (var bin in Game.GetDepartmentData().bins) Game.TransferToCart(bin);
        // With every bin transferred and every cart marked for investigation, CheckSequence moves
        // the step to Stock.
        Profile.overstockCarts.ForEach(cart => cart.startInvestigating = true);
        Game.CheckSequence();
        Assert.Equal("Stock", Profile.sequenceStep);
        Assert.True(Game.InSequence(DailyTaskType.StockPicks));
        // Price changes still belong to a later step, so they keep the penalized time at Stock.
        Assert.Equal(late, PriceChangeTime());

        // Stocking done: the cart picked and the carts fixed.
        Game.CartData.cartData.Clear();
        // An empty cart and no overstock carts left finish Stock, so the next check reaches
        // SalesFloor and the plain clock time.
        Profile.overstockCarts.Clear();
        Game.CheckSequence();
        Assert.Equal("SalesFloor", Profile.sequenceStep);
        Assert.Equal(time, PriceChangeTime());
    }

    [Fact]
    public void ScoresStayWithinTheirBounds()
    {
        Boot();
        var props = GameProperties.Instance;
        // Twice each maximum is added; for example, with a sales max of 100, a gain of 200 leaves
        // sales at 100.
        Game.FinishedTask("gain", props.salesScoreMax * 2, props.oscaMax * 2, props.cffMax * 2, true, false);
        Assert.Equal((props.salesScoreMax, props.oscaMax, props.cffMax), (Sales, Osca, Profile.cffScore.WholeScore));
        // Twice each maximum is taken away, which must leave all three scores at their minimums.
        Game.Penalize("loss", -props.salesScoreMax * 2, -props.oscaMax * 2, -props.cffMax * 2);
        Assert.Equal((props.salesScoreMin, props.oscaMin, props.cffMin), (Sales, Osca, Profile.cffScore.WholeScore));
    }

    [Fact]
    public void APlannedDayHoldsTasksOfEachKindItPlans()
    {
        Boot();
        Game.StartNewGame(null, Department.GroceryDryGoods);
        var data = Game.GetDepartmentData();

        // Each progress max must equal the number of items flagged for that kind in the planned
        // department data.
        Assert.Equal(Profile.priceChangesProgress.max, data.frontSections.Count(s => s.needsChangePrice));
        Assert.Equal(Profile.sectionWorkProgress.max, data.frontSections.Count(s => s.needsSectionReview));
        Assert.Equal(Profile.filloutsProgress.max, data.aisles.Count(a => a.NeedsFillout));
        Assert.Equal(Profile.capBinsProgress.max, data.bins.Count(b => b.NeedsCapBin));
        // Stock picks count only cap bins that are moved, not those left in the bin.
        Assert.Equal(Profile.stockPicksProgress.max, data.bins.Count(b => b.NeedsCapBin && !b.ShouldBeLeftInBin));
        Assert.Equal(Profile.inventoryOverstockProgress.max, Profile.overstockCarts.Count);
        Assert.Contains(data.frontSections.Concat(data.endcaps), s => s.HasSalesFloorTask);
        // Every kind listed here must plan at least one task.
        Assert.All(new[] { Profile.priceChangesProgress, Profile.sectionWorkProgress, Profile.filloutsProgress, Profile.capBinsProgress,
            Profile.stockPicksProgress, Profile.inventoryOverstockProgress }, progress => Assert.True(progress.max > 0));
    }

    [Fact]
    public void DayStartPenaltyCountsThePriceChangesSalesScoreAsSales()
    {
        Boot();
        var props = GameProperties.Instance;
        // Only price changes score, and the penalty takes their whole score, so it shows where it goes.
        Game.DepartmentProperties.departmentTaskScores = new GameProperties.DepartmentTaskScores { changePriceSalesScore = 100 };
        // Sales-floor tasks are zeroed too, so the penalty holds only the fixed day-start amounts
        // and the price changes.
        props.salesFloorTasks.ForEach(task => task.salesScore = task.oscaScore = task.cffScore = 0);
        props.dayStartSalesPenaltyMod = props.dayStartSalesCarryOverPenaltyMod = 1;
        // Adding a full maximum puts each score at its cap, as the clamp test shows, so the
        // expected values start from the max.
        Profile.salesScore.Add(props.salesScoreMax);
        Profile.oscaScore.Add(props.oscaMax);

        Game.DepartmentJob.StartDay();

        Assert.True(Profile.priceChangesProgress.max > 0);
        // For example, with three planned price changes, sales drops by dayStartSalesPenalty plus
        // 300.
        Assert.Equal(props.salesScoreMax - props.dayStartSalesPenalty - 100 * Profile.priceChangesProgress.max, Sales);
        // No task has an OSCA score here, so OSCA loses only the fixed dayStartOscaPenalty.
        Assert.Equal(props.oscaMax - props.dayStartOscaPenalty, Osca);
    }

    /// <summary>A new Electronics game (no controls tutorial) playing past its intro; before runs after boot.</summary>
    static void Play(Action before = null)
    {
        Boot();
        // Runs after Boot and before StartNewGame, so a setting such as the scan-features day is
        // in place when the day is set up.
        before?.Invoke();
        Enter(() => Game.StartNewGame(null, Department.Electronics));
        // The intro is closed explicitly, then the host runs 30 steps before the test acts.
        Find<IntroUI>().Close();
        GameHost.Run(30);
    }

    static void Enter(Action start)
    {
        // The start action runs through Load, and tutorials are closed only after it, so each
        // scene change in the tests needs Enter.
        Load(null, start);
        CloseTutorials();
    }

    /// <summary>A new game whose player has talked to the cap supervisor (that shows the bins) and gone to the back room; its bins.</summary>
    static BackStockSection[] BackRoomGame()
    {
        Play();
        // Set before the scene change, so the back room loads with this flag already true.
        Profile.conversedWithCapSupervisor = true;
        Enter(() => Scene.ChangeScene(GameScene.BackRoom));
        return Scene.BackstockSections;
    }

    static int PriceChangeTime()
    {
        // Only the first out value is used; the second is discarded.
        Game.GetPriceChangesTimes(-1, out int time, out _);
        return time;
    }
}
