using ObleDor.Data;

public class PeopleTests : GameTest
{
    /// <summary>
    /// A new Apparel game (no controls tutorial, no large items) playing after the player closes the
    /// first day's intro, its CFF score above the floor so penalties show.
    /// </summary>
    static GameSceneManager Store()
    {
        PlayNewGame(Department.Apparel);
        Profile.cffScore.Add(1000);
        return Scene;
    }

    /// <summary>Sets the clock, then plays until it has ticked `minutes` times.</summary>
    static void Clock(int time, int minutes = 1)
    {
        Game.GameTimeController.SetTime(time);
        RunUntil(() => GameTime.Time >= time + minutes, 3000);
    }

    /// <summary>Plays frame by frame until done, or at most the given frames.</summary>
    static void RunUntil(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            GameHost.Run(1);
        }
    }

    [Fact]
    public void AssignAndTrainAnAssociateThroughThePopup()
    {
        var store = Store();
        var trainee = store.Associates[0].AssociateData;
        var trainer = store.Associates[1].AssociateData;
        var skill = SkillResource.GetSkill(DailyTaskType.Watering);
        trainer.skills[skill] = new SkillData(skill, 3, 0);
        trainee.skills[skill] = new SkillData(skill, 1, 99);
        var ui = store.SelectAssociateUI;

        store.OpenWateringAssignment();
        GameHost.Run(2);
        Pick(ui.AssociateDisplays[0]);
        ui.OnTrain();
        // Only an associate at skill level 3 is listed as a trainer.
        Pick(ui.AssociateDisplays[0]);
        ui.OnTrainCommit();

        Assert.Equal(DailyAssignment.Watering, trainee.assignment);
        Assert.Equal(trainee.guid, Profile.wateringAssignedId);
        Assert.Equal(trainee.guid, trainer.traineeId);

        store.Associates[0].TrainingHandler.FinishTask(skill);
        Assert.Equal(2, trainee.GetSkillLevel(skill));
        Assert.Null(trainer.traineeId);

        // Only the level up shows over the trainee, not XP that leaves the level as it is.
        store.Associates[0].TrainingHandler.ForceAdvancement(skill);
        GameHost.Run(90);
        Assert.Equal(2, trainee.GetSkillLevel(skill));
        var queue = UnityEngine.Object.FindObjectsOfType<AssociateScoreQueue>().Single(q => Get<string>(q, "associateId") == trainee.guid);
        Assert.Single(queue.GetComponentsInChildren<PlayerScoreItem>());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LunchBreakRunsAtLunchTimeAndSetsHadLunch(bool duringAction)
    {
        var store = Store();
        var associate = Profile.associates[0];
        // Curve balls stop a set time before lunch; an associate past its lunch time goes.
        Clock(GameTime.LunchStart - GameProperties.Instance.curveBallLunchEndTime, 0);
        Assert.True(associate.OnLunch);
        if (duringAction)
        {
            // Lunch falls due during a timed action: it starts once, after the action.
            Clock(GameTime.LunchStart - 2, 0);
            store.DoAction(1f, 10, "Action");
            Assert.Single(Log(() => GameHost.Run(150)).Split('\n'), line => line.StartsWith("Start lunch"));
        }
        else
        {
            Clock(GameTime.LunchStart - 1);
        }
        Assert.Equal(DailyTaskType.Lunch, store.CurrentPlayerTask);
        GameHost.Run(300);
        Assert.True(Profile.hadLunch);
        Assert.Equal(DailyTaskType.INVALID, store.CurrentPlayerTask);
        Assert.True(associate.hadLunch);
        Assert.False(associate.OnLunch);
    }

    [Fact]
    public void CustomersSpawnAndAnIgnoredTenFootCustomerCostsCff()
    {
        var store = Store();
        Assert.NotEmpty(Profile.customers);
        // Customers walk in from their spawner to the sections; one who passes within ten feet of the
        // player waits to be greeted. The player walks away and greets none of them.
        var waited = new HashSet<Customer>();
        Func<IEnumerable<Customer>> waiting = () => UnityEngine.Object.FindObjectsOfType<Customer>().Where(c => c.CustomerData.currentCurveBall == CustomerCurveBallType.TenFoot);
        for (int i = 0; i < 1800 && waited.Count == 0; i++)
        {
            GameHost.Run(1);
            waited.UnionWith(waiting());
        }
        Assert.NotEmpty(waited);
        int cff = Profile.cffScore.WholeScore;

        store.PlayerCharacter.Move(new UnityEngine.Vector3(30f, 0f, 0f));
        for (int i = 0; i < 30 * 60 && waiting().Any(); i++)
        {
            GameHost.Run(1);
            waited.UnionWith(waiting());
        }

        Assert.All(waited, c => Assert.Equal(CustomerCurveBallType.None, c.CustomerData.currentCurveBall));
        Assert.Equal(cff + waited.Count * Game.GetTaskScores().customerInteractCffPenalty, Profile.cffScore.WholeScore);
    }

    /// <summary>
    /// The player taps a customer who waits to be greeted, or a criminal who showed himself taking an
    /// item: they talk, the greeting scores CFF and the catch scores sales, and the player is free again.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TappingAWaitingCustomerOrACriminalTalksAndScores(bool criminal)
    {
        PlayNewGame(Department.Apparel, () =>
        {
            GameProperties.Instance.customerCriminalChance = criminal ? 1f : 0f;
            GameProperties.Instance.customerCriminalStartDay = 1;
            Profile.nextCriminalAvailableTime = 0;
        });
        var waits = criminal ? CustomerCurveBallType.AssetProtection : CustomerCurveBallType.TenFoot;
        Customer customer = null;
        for (int i = 0; i < 1800 && customer == null; i++)
        {
            GameHost.Run(1);
            customer = UnityEngine.Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.CustomerData.currentCurveBall == waits);
        }
        CloseTutorials();
        int cff = Profile.cffScore.WholeScore, sales = Profile.salesScore.WholeScore;

        Click(customer);
        RunUntil(() => customer.CustomerData.interactedWithPlayer && Scene.PlayerCharacter.IsAvailable, 300);

        var scores = Game.GetTaskScores();
        Assert.Equal(criminal ? sales + scores.criminalSalesScore : sales, Profile.salesScore.WholeScore);
        Assert.Equal(criminal ? cff : cff + scores.customerInteractCffScore, Profile.cffScore.WholeScore);
        Assert.True(Scene.PlayerCharacter.IsAvailable);
    }

    /// <summary>
    /// The player agrees to shop with a customer and leads him from stop to stop. Once, mid-lead, the
    /// player stands still at the floor's middle and the idle check resumes the lead; it plays to its end and scores.
    /// </summary>
    [Fact]
    public void APersonalShopperLedToItsEndScores()
    {
        var store = Store();
        // Only the lead moves the CFF score: no customer's wait to be greeted runs out.
        GameProperties.Instance.customerInteractPenaltyTime = float.MaxValue;
        var customer = Find<Customer>();
        var player = store.PlayerCharacter;
        int cff = Profile.cffScore.WholeScore;
        Game.CurveBallController.CustomerPersonalShopperCurveBall.Begin(customer);

        customer.OpenCustomerScreen();
        store.HandheldUi.CustomerHandheldScreen.OnPersonalShopperAgree();
        GameHost.Run(2);
        RunUntil(() => !player.Moving, 3000);
        var middle = UnityEngine.Vector3.zero;
        foreach (var section in store.Sections)
        {
            middle += section.InteractableObject.WalkTransform.position / store.Sections.Length;
        }
        player.Agent.Warp(middle);
        player.CheckIdleError();
        RunUntil(() => Profile.cffScore.WholeScore != cff, 30 * 120);

        Assert.NotEqual(CustomerCurveBallType.PersonalShopper, customer.CustomerData.currentCurveBall);
        Assert.Equal(cff + Game.GetTaskScores().customerPersonalShopperCffScore, Profile.cffScore.WholeScore);
    }

    [Fact]
    public void DecliningThePersonalShopperFailsTheCurveBall()
    {
        var store = Store();
        var customer = Find<Customer>();
        int cff = Profile.cffScore.WholeScore;
        Game.CurveBallController.CustomerPersonalShopperCurveBall.Begin(customer);

        customer.OpenCustomerScreen();
        store.HandheldUi.CustomerHandheldScreen.OnPersonalShopperDisagree();
        GameHost.Run(5);

        Assert.Equal(CustomerCurveBallType.None, customer.CustomerData.currentCurveBall);
        Assert.Equal(cff + Game.GetTaskScores().customerPersonalShopperCffPenalty, Profile.cffScore.WholeScore);
    }

    [Fact]
    public void ASpillCurveBallBeginsAndFailsAtTheEndOfTheDay()
    {
        Store();
        var properties = GameProperties.Instance;
        properties.codeWhiteChance = properties.largeItemChance = properties.curveBallNoneChance = 0f;
        int cff = Profile.cffScore.WholeScore;

        Clock(Profile.curveBallSaveData.nextTimeCheck);
        Assert.False(string.IsNullOrEmpty(Profile.spillLocationId));
        Assert.Equal(Profile.spillLocationId, Scene.ActiveSpillLocation.Id); // it shows at its location in the store
        Assert.True(Game.CurveBallController.ShouldBlockLunch());

        Game.CurveBallController.EndDay();
        Assert.False(Game.CurveBallController.ShouldBlockLunch());
        Assert.True(Profile.cffScore.WholeScore < cff);
    }

    /// <summary>
    /// A customer slips on the spill and the player assists him; he leaves the store. A code white that
    /// then rolls on its own picks a customer of the store, not the one who left.
    /// </summary>
    [Fact]
    public void ACodeWhiteRolledAfterTheSlippedCustomerLeftPicksAPresentCustomer()
    {
        Store();
        var properties = GameProperties.Instance;
        properties.codeWhiteChance = properties.largeItemChance = properties.curveBallNoneChance = 0f;
        Clock(Profile.curveBallSaveData.nextTimeCheck);
        var customer = Find<Customer>();
        Game.CurveBallController.SpillCurveBall.Slipped(Scene.ActiveSpillLocation, customer);
        Assert.True(customer.Slipped);
        GameHost.Run(30);
        CloseTutorials();
        Click(customer);
        Scene.HandheldUi.CustomerHandheldScreen.OnAssist();
        RunUntil(() => !customer.Slipped, 3000);
        Assert.False(customer.Slipped);
        customer.Leave();

        properties.spillChance = 0f;
        properties.codeWhiteChance = 1f;
        Game.CurveBallController.AttemptCurveBall();

        Assert.Contains(UnityEngine.Object.FindObjectsOfType<BaseCustomerCharacter>(), c => c.Slipped);
    }

    /// <summary>The roll weighs only curve balls that can happen: a large item (none in Apparel) never takes a slice.</summary>
    [Theory]
    [InlineData(0f, 1f, 0f, "spill")]
    [InlineData(0f, 0f, 1f, "codeWhite")]
    [InlineData(1f, 0f, 0f, null)]
    public void TheCurveBallRollWeighsOnlyThoseThatCanHappen(float none, float spill, float codeWhite, string expected)
    {
        Store();
        var properties = GameProperties.Instance;
        properties.curveBallNoneChance = none;
        properties.spillChance = spill;
        properties.codeWhiteChance = codeWhite;
        properties.largeItemChance = 100f;
        int check = Profile.curveBallSaveData.nextTimeCheck;

        Clock(check, 0);

        bool spilled = !string.IsNullOrEmpty(Profile.spillLocationId);
        bool slipped = Profile.customers.Any(c => c.currentCurveBall == CustomerCurveBallType.CodeWhite);
        Assert.Equal(expected == "spill", spilled);
        Assert.Equal(expected == "codeWhite", slipped);
        if (expected == null)
        {
            Assert.Equal(check + properties.curveBallCheckTimeRate, Profile.curveBallSaveData.nextTimeCheck);
        }
    }

    /// <summary>
    /// A large item rolls. Through its popup the player picks two associates, who fetch it (a heavy item
    /// from its section, a TV from the back room) and carry it out with the customer, and it scores; left
    /// alone while the player is in the back room, it fails once with its penalty. Either way the day ends with its results.
    /// </summary>
    [Theory]
    [InlineData(Department.GroceryDryGoods, true)]
    [InlineData(Department.Electronics, true)]
    [InlineData(Department.GroceryDryGoods, false)]
    public void ALargeItemCarriedOutByTwoAssociatesScoresAndOneLeftAloneFails(Department department, bool help)
    {
        PlayNewGame(department);
        CloseTutorials();
        var properties = GameProperties.Instance;
        properties.curveBallNoneChance = properties.spillChance = properties.codeWhiteChance = 0f;
        // Customers wait all day to be greeted, so only the large item moves the CFF score (kept above its floor).
        properties.customerInteractPenaltyTime = float.MaxValue;
        Profile.cffScore.Add(500);
        Clock(Profile.curveBallSaveData.nextTimeCheck, 0);
        Assert.True(Profile.HasLargeItemCurveBall);
        int cff = Profile.cffScore.WholeScore;

        Find<CustomerAssistancePopup>().OnAssignTask();
        if (help)
        {
            var ui = Scene.SelectAssociateUI;
            Pick(ui.AssociateDisplays[0]);
            Pick(ui.AssociateDisplays[1]);
            Find<AssistanceSelectPanel>().OnAssign();
            Assert.Equal(new[] { ui.AssociateDisplays[0].AssociateData.guid, ui.AssociateDisplays[1].AssociateData.guid }, Profile.largeItemAssociates);
            Assert.Equal(1, Profile.largeItemStep);
            RunUntil(() => !Profile.HasLargeItemCurveBall, 30 * 120);
            Assert.False(Profile.HasLargeItemCurveBall);
            Assert.Equal(-1, Profile.largeItemStep);
        }
        else
        {
            // No one is picked: the player closes the select panel and goes to the back room by the map, before the fail time.
            Find<AssistanceSelectPanel>().Close();
            GameHost.Run(30);
            Find<HudUI>().OpenMap();
            Scene.MapUI.GoToBackStock();
            GameHost.Run(60);
            Assert.Equal(GameScene.BackRoom, Game.CurrentSceneInfo.gameScene);
            Assert.True(GameTime.Time < Profile.largeItemFailTime);
        }
        GameTime.End();
        GameHost.Run(60);

        Assert.False(Profile.HasLargeItemCurveBall);
        var scores = Game.GetTaskScores();
        Assert.Equal(cff + (help ? scores.largeItemCffScore : scores.largeItemCffPenalty), Profile.cffScore.WholeScore);
        Assert.True(Find<DayOverUI>().gameObject.activeSelf);
    }

    /// <summary>
    /// An associate goes to lunch at its lunch time only when idle or on an interruptible task, and a
    /// register associate only when the register's other worker is not on lunch.
    /// </summary>
    [Theory]
    [InlineData(null, false, true)]
    [InlineData(DailyTaskType.SectionWork, false, false)]
    [InlineData(DailyTaskType.Register, false, true)]
    [InlineData(null, true, false)]
    public void AnAssociateGoesToLunchOnlyWhenFreeAndCovered(DailyTaskType? task, bool coverOnLunch, bool goes)
    {
        Store();
        var associate = Profile.associates[0];
        var other = Profile.associates[1];
        var register = Game.GetDepartmentData().registers[0];
        register.assignedId = associate.guid;
        register.additionalAssignedId = other.guid;
        associate.assignment = DailyAssignment.Register;
        associate.taskData = task == null ? null : new TaskData(null, StoreTargetType.INVALID, GameTime.Time, GameTime.Time + 600, task.Value);
        other.taskData = coverOnLunch ? new TaskData(null, StoreTargetType.INVALID, GameTime.Time, GameTime.Time + 600, DailyTaskType.Lunch) : null;

        Clock(associate.lunchTime, 0);

        Assert.Equal(goes, associate.OnLunch);
    }
}
