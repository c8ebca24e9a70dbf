using System.Reflection;
using ObleDor.Data;
using UnityEngine;

/// <summary>
/// Job 13, the daily tasks of the garden and electronics kinds, ASM notes, sales-floor tasks, the
/// register, merchandising and the cap supervisor: each from its indicator or screen to its finish.
/// </summary>
public class TaskTests2 : GameTest
{
    [Fact]
    public void ProcessCvpFromTheSectionIndicatorClearsTheFlagAndScores()
    {
        StoreSection plants = null;
        StoreGame(Department.LawnGarden, () => plants = Put<StoreSection>(new Vector3(5, 0, 5), ("id", "l-p2"), ("storeSectionType", StoreSectionType.Plants)));
        Assert.True(plants.NeedsProcessCvp);
        var scores = Game.GetTaskScores();
        int osca = Profile.oscaScore.WholeScore, sales = Profile.salesScore.WholeScore;

        Click(plants);
        Scene.HandheldUi.SectionHandheldScreen.OnProcessCvp();
        Scene.SelectAssociateUI.OnDoIt();
        Assert.Equal(DailyTaskType.ProcessCVP, Scene.CurrentPlayerTask);
        GameHost.Run(300);

        Assert.False(plants.NeedsProcessCvp);
        Assert.Equal(DailyTaskType.INVALID, Scene.CurrentPlayerTask);
        Assert.Equal(osca + scores.processCvpOscaScore, Profile.oscaScore.WholeScore);
        Assert.Equal(sales + scores.processCvpSalesScore, Profile.salesScore.WholeScore);
        Assert.Equal(1, Profile.processCvpProgress.current);
    }

    [Fact]
    public void SalesFloorTaskSeenNearThePlayerIsDoneAndScored()
    {
        StoreSection section = null;
        // In front of the player, facing them, so it is seen at once.
        StoreGame(Department.LawnGarden, () => section = Put<StoreSection>(new Vector3(0, 0, -2), ("id", "l-s5")));
        var task = section.StoreSectionInfo.salesFloorTask;
        int sales = Profile.salesScore.WholeScore;
        GameHost.Run(5);
        Assert.True(task.seen);

        Click(section);
        Get<HandheldScreenTaskDisplay>(Get<SalesFloorTaskTaskDisplay>(Scene.HandheldUi.SectionHandheldScreen, "salesFloorTaskTaskDisplay"), "taskDisplay").OnInteract();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);

        Assert.Null(section.StoreSectionInfo.salesFloorTask);
        Assert.Equal(sales + task.salesScore, Profile.salesScore.WholeScore);
    }

    [Fact]
    public void AsmNoteShownOnTheHandheldIsDoneAtItsSection()
    {
        var sections = new List<StoreSection>();
        StoreGame(Department.LawnGarden, () =>
        {
            for (int i = 1; i <= 6; i++)
            {
                sections.Add(Put<StoreSection>(new Vector3(i - 3, 0, 3), ("id", "l-s" + i)));
            }
        });
        Game.CurveBallController.ForceAsmNote(); // as its timer (or the debug panel) makes one
        var note = Profile.activeAsmTasks.Single();
        var section = sections.Single(s => s.ID == note.target);
        int osca = Profile.oscaScore.WholeScore;

        Scene.HandheldUi.Open(AsmHandheldScreen.AsmScreenName);
        var row = Scene.HandheldUi.GetComponentInChildren<AsmTaskDisplay>();
        Get<UnityEngine.UI.Toggle>(row, "displayToggle").isOn = true;
        row.OnToggleDisplay();
        Click(section);
        Scene.HandheldUi.SectionHandheldScreen.OnAsmTask();
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);

        Assert.Empty(Profile.activeAsmTasks);
        Assert.Equal(osca + note.details.oscaScore, Profile.oscaScore.WholeScore);
    }

    [Fact]
    public void WateringThePlayerIsCalledToAtItsTimeIsDoneAndCelebrated()
    {
        StoreGame(Department.LawnGarden, () => WaterArea(1, 1));
        Scene.OpenWateringAssignment();
        Scene.SelectAssociateUI.OnDoIt();
        Assert.Equal(DailyAssignment.Watering, Profile.playerAssignment);
        var schedule = Profile.wateringSchedule[0];
        int sales = Profile.salesScore.WholeScore;

        Game.GameTimeController.SetTime(schedule.wateringTime);
        Scene.GenericAsmPopup.OnConfirm();
        GameHost.Run(300);

        Assert.DoesNotContain(schedule, Profile.wateringSchedule);
        Assert.Equal(1, Profile.wateringProgress.current);
        Assert.Equal(sales + GameProperties.Instance.wateringSalesScore, Profile.salesScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void PlantDeliveryTakesThePlayerAndHelpersToTheTruckThenStockingThePlantsIsScored()
    {
        PlantsDeliveryHandler truck = null;
        StoreGame(Department.LawnGarden, () =>
        {
            Profile.plantDeliveryDays = new[] { Profile.day };
            WaterArea(1, 1);
            Put<PatioHandler>(new Vector3(-4, 0, 0), ("deliveryRoot", new GameObject("delivery")), ("boxesGroup", Boxes()));
            truck = Put<PlantsDeliveryHandler>(new Vector3(-8, 0, 0), ("truck", new GameObject("truck")), ("obstacle", new GameObject("obstacle")), ("boxesGroup", Boxes()));
        });
        Scene.GenericAsmPopup.OnConfirm(); // the day's delivery notice
        GameHost.Run(30);
        var helper = Scene.Associates[0];
        var start = helper.transform.position;

        Game.GameTimeController.SetTime(GameProperties.Instance.plantDeliveryTime);
        Assert.Equal(DailyTaskType.PlantDelivery, Scene.CurrentPlayerTask);
        Assert.Equal(DailyTaskType.PlantDelivery, helper.CurrentTask);
        GameHost.Run(30);
        Assert.True(Vector3.Distance(helper.transform.position, truck.transform.position) < Vector3.Distance(start, truck.transform.position));

        Game.GameTimeController.SetTime(GameProperties.Instance.PlantsDeliveryFinishTime + 1);
        Assert.True(Profile.plantDeliveryFinished);
        Assert.True(Profile.stockPlantsNeeded);
        int sales = Profile.salesScore.WholeScore;
        Scene.PlayerCharacter.Animator.Rebind(); // clears the delivery's celebration
        GameHost.Run(90);
        Scene.GenericAsmPopup.OnConfirm();
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(450);

        Assert.False(Profile.stockPlantsNeeded);
        Assert.Equal(sales + GameProperties.Instance.stockPlantsSalesScore, Profile.salesScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void EnsureElectronicsFromItsIndicatorChecksTheShelvesAndIsCelebrated()
    {
        EnsureElectronicsHandler handler = null;
        StoreGame(Department.Electronics, () =>
        {
            var shelves = Enumerable.Range(1, 3).Select(i => Put<StoreSection>(new Vector3(i, 0, 2), ("id", "e-s" + i))).ToArray();
            handler = Put<EnsureElectronicsHandler>(new Vector3(0, 0, 2), ("targets", shelves));
        });
        Assert.True(Profile.ensureElectronicsNeeded);
        int sales = Profile.salesScore.WholeScore;

        Click(handler);
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(450);

        Assert.False(Profile.ensureElectronicsNeeded);
        Assert.Null(Get<Indicator>(handler, "indicator"));
        Assert.Equal(sales + GameProperties.Instance.ensureElectronicsSalesScore, Profile.salesScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.Animator.GetBool(AnimUtil.SuccessHash));
    }

    [Fact]
    public void RegisterFromItsIndicatorIsStaffedByThePlayerAndItsTaskIsScored()
    {
        RegisterHandler register = null;
        StoreGame(Department.LawnGarden, () => register = Put<RegisterHandler>(new Vector3(3, 0, 0), ("guid", "l-r1"),
            ("associateInteractable", Spot(new Vector3(3, 0, 1), typeof(InteractableObject))), ("waitInteractable", Spot(new Vector3(2, 0, 1), typeof(InteractableObject)))));
        int sales = Profile.salesScore.WholeScore, osca = Profile.oscaScore.WholeScore;

        Click(register);
        Scene.HandheldUi.RegisterHandheldScreen.OnStaffRegister();
        GameHost.Run(30);
        Scene.SelectAssociateUI.OnDoIt();
        GameHost.Run(300);
        Assert.Equal(DailyAssignment.Register, Profile.playerAssignment);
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
        StoreSection endCap = null;
        Action fill = () => endCap = Put<StoreSection>(new Vector3(2, 0, 2), ("id", "g-e1"), ("storeSectionType", StoreSectionType.EndCap));
        StoreGame(Department.GroceryDryGoods, fill);
        NextDay(fill);
        Assert.Equal(StoreSectionActivityState.NeedsSelection, endCap.StoreSectionInfo.activityData.activityState);

        Click(endCap);
        Scene.HandheldUi.MerchandisingOptionsScreen.OnSelectOptions();
        GameHost.Run(300);
        Scene.MerchandisingUi.ChooseOption(0);
        Scene.MerchandisingUi.ChooseOption(1);
        Scene.MerchandisingUi.OptionsChosen();
        Assert.Equal(StoreSectionActivityState.ReStocked, endCap.StoreSectionInfo.activityData.activityState);
        Assert.Equal(MerchandisingActivityState.WaitForStock, Profile.merchandisingActivityState);
        Assert.Null(Get<Indicator>(endCap, "indicator"));

        NextDay(fill);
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
        var bins = new List<BackStockSection>();
        StoreGame(Department.GroceryDryGoods, () => bins.AddRange(Enumerable.Range(1, 4).Select(i =>
            Put<BackStockSection>(new Vector3(-i, 0, 3), ("id", "g-b" + i), ("boxes", new GameObject[0])))));
        Assert.All(bins, bin => Assert.Null(Get<Indicator>(bin, "scanIndicator")));
        var supervisor = Put<CapSupervisorConverse>(new Vector3(0, 0, 3), ("indicatorType", "capSupervisor"),
            ("character", Scene.PrimaryEmployeeSpawner.Spawn()));

        // What the supervisor's AI state does on reaching his post.
        supervisor.GetIndicator();
        Click(supervisor);
        GameHost.Run(300);

        Assert.True(Profile.conversedWithCapSupervisor);
        Assert.Null(Get<Indicator>(supervisor, "indicator"));
        Assert.NotEmpty(bins.Where(bin => bin.SectionInfo.NeedsCapBin));
        Assert.All(bins, bin => Assert.Equal(bin.SectionInfo.NeedsCapBin, Get<Indicator>(bin, "scanIndicator") != null));
    }

    /// <summary>Whoever waters may stock plants, except in the five minutes before a watering is due.</summary>
    [Theory]
    [InlineData(30, true)]
    [InlineData(2, false)]
    public void ThePlayerOnWateringMayStockPlantsUnlessWateringIsDue(int minutesBefore, bool offered)
    {
        StoreGame(Department.LawnGarden, () => Put<PatioHandler>(new Vector3(-4, 0, 0), ("deliveryRoot", new GameObject("delivery")), ("boxesGroup", Boxes())));
        Scene.OpenWateringAssignment();
        Scene.SelectAssociateUI.OnDoIt();
        Game.GameTimeController.SetTime(Profile.wateringSchedule[0].wateringTime - minutesBefore);

        Scene.OpenAssignStockPlants();
        Assert.Equal(offered, Get<GameObject>(Scene.SelectAssociateUI, "doItYourselfToggleButton").activeSelf);
    }

    static GameObjectGroupActivate Boxes() => new GameObject("boxes").AddComponent<GameObjectGroupActivate>();

    /// <summary>The garden's water area (store id l-w1) over its plant sections, with the spot where the player fetches water.</summary>
    static WaterArea WaterArea(float x, float z)
    {
        var plants = Enumerable.Range(1, 3).Select(i => Put<StoreSection>(new Vector3(x + i, 0, z + 1), ("id", "l-p" + i), ("storeSectionType", StoreSectionType.Plants))).ToArray();
        return Put<WaterArea>(new Vector3(x, 0, z), ("id", "l-w1"), ("sections", plants));
    }

    /// <summary>
    /// Starts a new game in the department and plays past its intro and tutorials; fillScene adds
    /// content to the store scene as its file would hold it.
    /// </summary>
    static void StoreGame(Department department, Action fillScene)
    {
        PlayNewGame(department, fillScene);
        CloseTutorials();
    }

    /// <summary>Advances to the next day, then leaves its cheer, merchandising news and tutorials as the player would.</summary>
    static void NextDay(Action fillScene)
    {
        Load(fillScene, Game.AdvanceDay);
        Find<CheerUI>().OnContinue();
        GameHost.Run(150);
        Scene.MerchandisingUi.Close();
        GameHost.Run(30);
        CloseTutorials();
    }

    static void CloseTutorials()
    {
        while (Find<StateController>().CurrentStateName == PlayState.GameStateTutorial)
        {
            Get<TutorialPopup>(Scene.TutorialController, "currentTutorialPopup").Close();
            GameHost.Run(30);
        }
    }

    /// <summary>A scene object with its serialized fields set, and the spot where characters walk to it.</summary>
    static T Put<T>(Vector3 position, params (string, object)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.position = position;
        var component = go.AddComponent<T>();
        foreach (var name in new[] { "interactableObject", "interactionPoint", "interactableArea" })
        {
            var field = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                Set(component, name, Spot(position, field.FieldType));
            }
        }
        foreach (var (name, value) in fields)
        {
            Set(component, name, value);
        }
        go.SetActive(true);
        return component;
    }

    static Component Spot(Vector3 position, Type type)
    {
        var spot = new GameObject("spot").AddComponent(type);
        spot.transform.position = position;
        Set(spot, "targetPosition", spot.transform);
        Set(spot, "lookPosition", spot.transform);
        return spot;
    }
}
