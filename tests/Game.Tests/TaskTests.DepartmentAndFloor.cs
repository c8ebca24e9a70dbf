/*
 * Plays department and sales-floor tasks from start to finish. Each test starts a game through
 * StoreGame and triggers the task as a player would, by clicking a section, register, handler or
 * supervisor, choosing on the handheld, then OnDoIt for the player or OnAssign for a picked
 * associate. It then runs enough frames for the task to end and checks the flags it clears, the
 * indicators it removes, the scores it adds and the success animation. StoreGame zeroes the
 * curve-ball chances while the scene loads, before any roll. NextDay moves the merchandising flow
 * from one day to the next.
 */
using ObleDor.Data;
using UnityEngine;

/// <summary>
/// The daily tasks of the garden and electronics kinds, ASM notes, sales-floor tasks, the
/// register, merchandising and the cap supervisor: each from its indicator or screen to its finish.
/// </summary>
public partial class TaskTests
{
    [Fact]
    public void ProcessCvpFromTheSectionIndicatorClearsTheFlagAndScores()
    {
        // LawnGarden starts with at least one section needing process CVP; First throws if none
        // does.
        StoreGame(Department.LawnGarden);
        var plants = Scene.Sections.First(s => s.NeedsProcessCvp);
        var scores = Game.GetTaskScores();
        int osca = Profile.oscaScore.WholeScore, sales = Profile.salesScore.WholeScore;

        Click(plants);
        Scene.HandheldUi.SectionHandheldScreen.OnProcessCvp();
        // OnDoIt hands the task to the player rather than to an associate, so it becomes the
        // player's current task at once.
        Scene.SelectAssociateUI.OnDoIt();
        Assert.Equal(DailyTaskType.ProcessCVP, Scene.CurrentPlayerTask);
        // 450 frames must cover the whole task; afterwards the player is free again.
        GameHost.Run(450);

        Assert.False(plants.NeedsProcessCvp);
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(osca + scores.processCvpOscaScore, Profile.oscaScore.WholeScore);
        Assert.Equal(sales + scores.processCvpSalesScore, Profile.salesScore.WholeScore);
        // Progress counts exactly one finished CVP.
        Assert.Equal(1, Profile.processCvpProgress.current);
    }

    [Fact]
    public void SalesFloorTaskSeenNearThePlayerIsDoneAndScored()
    {
        StoreGame(Department.LawnGarden);
        var section = Scene.Sections.First(s => s.StoreSectionInfo.HasSalesFloorTask);
        var task = section.StoreSectionInfo.salesFloorTask;
        int sales = Profile.salesScore.WholeScore;
        // The task starts unseen, so only the walk below can set seen.
        Assert.False(task.seen);
        // The player walks up to the section, in front of it, and sees the task.
        Scene.Player.Move(section.InteractableObject.WalkTransform.position, null);
        GameHost.Run(300);
        Assert.True(task.seen);

        Click(section);
        // The task row sits inside a private display on the section screen; OnInteract on its
        // inner task display starts it as the row's button would.
        Get<HandheldScreenTaskDisplay>(Get<SalesFloorTaskTaskDisplay>(Scene.HandheldUi.SectionHandheldScreen, "salesFloorTaskTaskDisplay"), "taskDisplay").OnInteract();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);

        // Finishing removes the task from its section and adds the task's own salesScore.
        Assert.Null(section.StoreSectionInfo.salesFloorTask);
        Assert.Equal(sales + task.salesScore, Profile.salesScore.WholeScore);
    }

    [Fact]
    public void AsmNoteShownOnTheHandheldIsDoneAtItsSection()
    {
        StoreGame(Department.LawnGarden);
        Game.CurveBallController.ForceAsmNote(); // as its timer (or the debug panel) makes one
        var note = Profile.activeAsmTasks.Single();
        var section = Scene.GetStoreSection(note.target);
        int osca = Profile.oscaScore.WholeScore;

        // Section work and scan features are shown beforehand, so the check below can prove the
        // price-changes toggle leaves them alone.
        Profile.displaySectionWork = Profile.displayScanFeatures = true;
        Scene.HandheldUi.Open(AsmHandheldScreen.AsmScreenName);
        // The price-changes toggle ticks and unticks on its own: the other two stay as they were.
        var screen = Scene.HandheldUi.GetComponentInChildren<AsmHandheldScreen>();
        UnityEngine.UI.Toggle Toggle(string name) => Get<UnityEngine.UI.Toggle>(screen, name);
        Toggle("priceChangesToggle").isOn = true;
        screen.OnTogglePriceChanges();
        Toggle("priceChangesToggle").isOn = false;
        screen.OnTogglePriceChanges();
        Assert.Equal((false, true, true), (Profile.displayPriceChanges, Toggle("sectionWorkToggle").isOn, Toggle("scanFeaturesToggle").isOn));
        var row = Scene.HandheldUi.GetComponentInChildren<AsmTaskDisplay>();
        Get<UnityEngine.UI.Toggle>(row, "displayToggle").isOn = true;
        // Ticks the note's row as the player would before walking to its section.
        row.OnToggleDisplay();
        Click(section);
        Scene.HandheldUi.SectionHandheldScreen.OnAsmTask();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);

        Assert.Empty(Profile.activeAsmTasks);
        // The OSCA gain comes from the note's own details, not from a fixed game property.
        Assert.Equal(osca + note.details.oscaScore, Profile.oscaScore.WholeScore);
    }

    [Fact]
    public void WateringThePlayerIsCalledToAtItsTimeIsDoneAndCelebrated()
    {
        StoreGame(Department.LawnGarden);
        Scene.OpenWateringAssignment();
        Scene.SelectAssociateUI.OnDoIt();
        // The player now holds the watering assignment; the first schedule entry is the one that
        // falls due.
        Assert.Equal(DailyAssignment.Watering, Profile.playerAssignment);
        var schedule = Profile.wateringSchedule[0];
        int sales = Profile.salesScore.WholeScore;

        // Jumping the clock to the watering time raises a popup, and confirming it starts the
        // player's watering.
        Game.GameTimeController.SetTime(schedule.wateringTime);
        Scene.GenericAsmPopup.OnConfirm();
        GameHost.Run(450);

        // The finished entry leaves the schedule and progress counts one.
        Assert.DoesNotContain(schedule, Profile.wateringSchedule);
        Assert.Equal(1, Profile.wateringProgress.current);
        Assert.Equal(sales + GameProperties.Instance.wateringSalesScore, Profile.salesScore.WholeScore);
        // SuccessHash on the player's animator marks the celebration at the end of the task.
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    /// <summary>
    /// The back room holds no associates: at watering time there nobody is sent and nothing fails; back on
    /// the floor the associate on watering sets off.
    /// </summary>
    [Fact]
    public void AnAssociateOnWateringSetsOffOnTheFloorNotInTheBackRoom()
    {
        StoreGame(Department.LawnGarden);
        Scene.OpenWateringAssignment();
        // Assigns the first listed associate, whose guid then sits in wateringAssignedId.
        Pick(Scene.SelectAssociateUI.AssociateDisplays[0]);
        Scene.SelectAssociateUI.OnAssign();
        var associate = Profile.associates.Single(a => a.guid == Profile.wateringAssignedId);
        Load(null, () => Scene.ChangeScene(GameScene.BackRoom));
        // Passing the watering time in the back room must log no exception and give the associate
        // no task.
        Assert.DoesNotContain("Exception", Log(() =>
        {
            Game.GameTimeController.SetTime(Profile.wateringSchedule[0].wateringTime);
            GameHost.Run(30);
        }));
        Assert.Null(associate.taskData);

        Load(null, () => Scene.ChangeScene(GameScene.LawnGarden));
        // Back on the floor, the associate's watering task exists at once after the scene loads.
        Assert.Equal(DailyTaskType.Watering, associate.taskData.taskType);
    }

    [Fact]
    public void PlantDeliveryTakesThePlayerAndHelpersToTheTruckThenStockingThePlantsIsScored()
    {
        // before runs while the scene loads, so today is a delivery day from the start.
        StoreGame(Department.LawnGarden, () => Profile.plantDeliveryDays = new[] { Profile.day });
        var truck = Scene.PlantsDeliveryHandler;
        Scene.GenericAsmPopup.OnConfirm(); // the day's delivery notice
        GameHost.Run(30);
        var helper = Scene.Associates[0];
        // Start position, to prove the helper has walked towards the truck.
        var start = helper.transform.position;

        // At the delivery time both the player and the first associate are put on the delivery
        // with no frame run in between.
        Game.GameTimeController.SetTime(GameProperties.Instance.plantDeliveryTime);
        Assert.Equal(DailyTaskType.PlantDelivery, Scene.CurrentPlayerTask);
        Assert.Equal(DailyTaskType.PlantDelivery, helper.CurrentTask);
        GameHost.Run(30);
        Assert.True(Vector3.Distance(helper.transform.position, truck.transform.position) < Vector3.Distance(start, truck.transform.position));

        // One minute past the finish time completes the delivery and raises the need to stock
        // plants.
        Game.GameTimeController.SetTime(GameProperties.Instance.PlantsDeliveryFinishTime + 1);
        Assert.True(Profile.plantDeliveryFinished);
        Assert.True(Profile.stockPlantsNeeded);
        int sales = Profile.salesScore.WholeScore;
        Scene.PlayerCharacter.Animator.Rebind(); // clears the delivery's celebration
        GameHost.Run(90);
        // The stock-plants popup leads to the select-associate UI, and OnDoIt gives the stocking
        // to the player.
        Scene.GenericAsmPopup.OnConfirm();
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        // 900 frames, more than the other tasks here get, for the stocking to finish.
        GameHost.Run(900);

        Assert.False(Profile.stockPlantsNeeded);
        Assert.Equal(sales + GameProperties.Instance.stockPlantsSalesScore, Profile.salesScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void EnsureElectronicsFromItsIndicatorChecksTheShelvesAndIsCelebrated()
    {
        StoreGame(Department.Electronics);
        var handler = Scene.EnsureElectronicsHandler;
        // Electronics starts with the ensure-electronics need already set.
        Assert.True(Profile.ensureElectronicsNeeded);
        int sales = Profile.salesScore.WholeScore;

        Click(handler);
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(450);

        Assert.False(Profile.ensureElectronicsNeeded);
        // Completing removes the handler's indicator, leaving its private field null.
        Assert.Null(Get<Indicator>(handler, "indicator"));
        Assert.Equal(sales + GameProperties.Instance.ensureElectronicsSalesScore, Profile.salesScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void RegisterFromItsIndicatorIsStaffedByThePlayerAndItsTaskIsScored()
    {
        StoreGame(Department.LawnGarden);
        var register = Scene.Registers.Single();
        int sales = Profile.salesScore.WholeScore, osca = Profile.oscaScore.WholeScore;

        Click(register);
        Scene.HandheldUi.RegisterHandheldScreen.OnStaffRegister();
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);
        Assert.Equal(DailyAssignment.Register, Profile.playerAssignment);
        // The player appears on the register under the id "Player", and the register's indicator
        // goes.
        Assert.Equal("Player", register.AssignedId);
        Assert.Null(Get<Indicator>(register, "indicator"));
        Assert.True(register.IsStaffed);

        // The player's register task; nothing in the scripts starts it (a scene button may have).
        Scene.PlayerTaskHandler.DoRegister();
        GameHost.Run(300);
        Assert.Equal(sales + GameProperties.Instance.registerSalesScore, Profile.salesScore.WholeScore);
        Assert.Equal(osca + GameProperties.Instance.registerOscaScore, Profile.oscaScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void MerchandisingProductsChosenForAnEndCapAreStockedOnTheStockDay()
    {
        StoreGame(Department.GroceryDryGoods);
        // After the first day change exactly one section must be waiting for its merchandise to be
        // chosen; Single throws otherwise.
        NextDay();
        var endCap = Scene.Sections.Single(s => s.StoreSectionInfo.activityData?.activityState == StoreSectionActivityState.NeedsSelection);
        string id = endCap.ID;

        Click(endCap);
        Scene.HandheldUi.MerchandisingOptionsScreen.OnSelectOptions();
        GameHost.Run(300);
        // Two options are chosen, then committed, which moves the section to ReStocked and the
        // department's merchandising to WaitForStock.
        Scene.MerchandisingUi.ChooseOption(0);
        Scene.MerchandisingUi.ChooseOption(1);
        Scene.MerchandisingUi.OptionsChosen();
        Assert.Equal(StoreSectionActivityState.ReStocked, endCap.StoreSectionInfo.activityData.activityState);
        Assert.Equal(MerchandisingActivityState.WaitForStock, Profile.merchandisingActivityState);
        Assert.Null(Get<Indicator>(endCap, "indicator"));

        NextDay();
        // After the day change the section is looked up again by its id rather than through the
        // old object.
        endCap = Scene.GetStoreSection(id);
        Assert.Equal(StoreSectionActivityState.NeedsStock, endCap.StoreSectionInfo.activityData.activityState);
        Click(endCap);
        Scene.HandheldUi.SectionHandheldScreen.OnStockMerchandising();
        GameHost.Run(300);
        Assert.Equal(StoreSectionActivityState.Stocked, endCap.StoreSectionInfo.activityData.activityState);
        Assert.Null(Get<Indicator>(endCap, "indicator"));
    }

    [Fact]
    public void TalkingToTheCapSupervisorShowsTheBinsToCap()
    {
        StoreGame(Department.GroceryDryGoods);
        Scene.ChangeScene(GameScene.BackRoom);
        GameHost.Run(300);
        // Bins without SectionInfo are left out of every check below.
        var bins = Scene.BackstockSections.Where(bin => bin.SectionInfo != null).ToList();
        // Before the talk no bin shows a scan indicator.
        Assert.All(bins, bin => Assert.Null(Get<Indicator>(bin, "scanIndicator")));

        // He walks in to his post, where he offers to talk.
        var supervisor = Find<CapSupervisorConverse>();
        Click(supervisor);
        GameHost.Run(300);

        Assert.True(Profile.conversedWithCapSupervisor);
        Assert.Null(Get<Indicator>(supervisor, "indicator"));
        Assert.Contains(bins, bin => bin.SectionInfo.NeedsCapBin);
        // After it, each bin shows an indicator exactly when it needs capping, and at least one
        // bin does.
        Assert.All(bins, bin => Assert.Equal(bin.SectionInfo.NeedsCapBin, Get<Indicator>(bin, "scanIndicator") != null));
    }

    /// <summary>Whoever waters may stock plants, except in the five minutes before a watering is due.</summary>
    [Theory]
    [InlineData(30, true)]
    [InlineData(2, false)]
    public void ThePlayerOnWateringMayStockPlantsUnlessWateringIsDue(int minutesBefore, bool offered)
    {
        StoreGame(Department.LawnGarden);
        Scene.OpenWateringAssignment();
        Scene.SelectAssociateUI.OnDoIt();
        // Sets the clock minutesBefore minutes ahead of the first watering: 30 lies outside the
        // five-minute window and 2 inside it.
        Game.GameTimeController.SetTime(Profile.wateringSchedule[0].wateringTime - minutesBefore);

        Scene.OpenAssignStockPlants();
        // The do-it-yourself button is active only when the player may take the stocking.
        Assert.Equal(offered, Get<GameObject>(Scene.SelectAssociateUI, "doItYourselfToggleButton").activeSelf);
    }

    /// <summary>
    /// Starts a new game in the department and plays past its intro and tutorials; before runs as its
    /// scene loads. No curve ball rolls, so none breaks into a task as the clock moves.
    /// </summary>
    static void StoreGame(Department department, Action before = null)
    {
        PlayNewGame(department, () =>
        {
            var properties = GameProperties.Instance;
            // Zeroed inside the callback, so the chances hold before the first roll; before then
            // adds the caller's own setup.
            properties.spillChance = properties.codeWhiteChance = properties.largeItemChance = 0f;
            before?.Invoke();
        });
        // Closed after loading, so no tutorial covers the screens the tests click.
        CloseTutorials();
    }

    /// <summary>Advances to the next day, then leaves its cheer, merchandising news and tutorials as the player would.</summary>
    static void NextDay()
    {
        // The day is advanced through Load, and the new day's cheer screen is then dismissed.
        Load(null, Game.AdvanceDay);
        Find<CheerUI>().OnContinue();
        GameHost.Run(150);
        // Closes the merchandising news that the new day opens, after giving it 150 frames to
        // appear.
        Scene.MerchandisingUi.Close();
        GameHost.Run(30);
        CloseTutorials();
    }
}
