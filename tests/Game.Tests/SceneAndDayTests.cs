/*
 * Covers scene loading, the map, day advance, the game clock, pause, daily task planning,
 * day-start penalties and weather rolls. Tests boot or start a game, call controller or UI
 * methods, then run frames and assert on the active scene, the play state, profile fields and
 * event counts. Some tests overwrite GameProperties tuning before starting a game so that planning
 * or rolls follow a known path. Play() is the common start: a Lawn & Garden game already past its
 * intro.
 */
using Newtonsoft.Json;
using ObleDor.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneAndDayTests : GameTest
{
    /// <summary>A Lawn & Garden game (no controls tutorial) past its intro, in the play state.</summary>
    static void Play()
    {
        NewGame(Department.LawnGarden);
        // Forward dismisses the intro, and 30 frames let the state settle into play.
        Find<IntroUI>().Forward();
        GameHost.Run(30);
    }

    [Fact]
    public void LoadingScreenCoversTheSceneLoadThenClosesAndSaves()
    {
        Boot();
        // With the profile file removed, GoToGame is expected to load the grocery dry goods scene.
        File.Delete(GameController.GameProfileFileName);
        Game.GoToGame();
        // The loading screen is shown at once, before any frame has run.
        Assert.True(Game.LoadingScreen.gameObject.activeSelf);
        GameHost.Run(1);
        // The target scene is set before the screen starts the load.
        Assert.Equal("grocery_dry_goods", SceneManager.GetActiveScene().name);
        Assert.True(Game.LoadingScreen.gameObject.activeSelf);
        // After 60 frames the screen has closed and the profile on disk names the grocery area, so
        // finishing the load wrote the save.
        GameHost.Run(60);
        Assert.False(Game.LoadingScreen.gameObject.activeSelf);
        var saved = JsonConvert.DeserializeObject<GameProfile>(File.ReadAllText(GameController.GameProfileFileName));
        Assert.Equal(GameScene.GroceryDryGoods, saved.currentStoreArea);
    }

    [Fact]
    public void UnknownSceneLogsAnErrorAndLoadsNothing()
    {
        Boot();
        // Log captures the output of the action. Registers has no scene to load, so only the error
        // appears.
        Assert.Contains("Unknown scene: Registers", Log(() =>
        {
            Game.GoToGameScene(GameScene.Registers);
            GameHost.Run(60);
        }));
        // Nothing loads: the menu scene stays active and the loading screen never shows.
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        Assert.False(Game.LoadingScreen.gameObject.activeSelf);
    }

    [Fact]
    public void MapOffersOnlyTheManagedDepartmentAndGoesToTheChosenArea()
    {
        Play();
        Find<HudUI>().OpenMap();
        var map = Scene.MapUI;
        // Reads the map's button fields by name.
        Button Button(string name) => Get<Button>(map, name);
        // Only the managed department's button can be pressed. The other department buttons are
        // disabled.
        Assert.True(Button("lawnGardenButton").interactable);
        Assert.False(Button("groceryButton").interactable);
        Assert.False(Button("electronicsButton").interactable);
        Assert.False(Button("apparelButton").interactable);
        map.GoToBackStock();
        GameHost.Run(60);
        Assert.Equal("back_room", SceneManager.GetActiveScene().name);
        Assert.Equal(GameScene.BackRoom, Profile.currentStoreArea);
    }

    [Fact]
    public void NextDayPlansTasksChargesThePenaltyCheersThenPlays()
    {
        Play();
        // Raising OSCA first leaves room for the day-start penalty to show as a drop.
        Profile.oscaScore.Add(1000, false);
        int osca = Profile.oscaScore.WholeScore;
        string startedIn = null;
        // Records the play state at the moment GameDayStarted fires. It stays null until then.
        Game.EventManager.AddListener(GameEvents.GameDayStarted, () => startedIn = State);
        Game.AdvanceDay();
        Assert.Equal(2, Profile.day);
        Assert.True(Profile.inventoryOverstockProgress.max >= 1);
        Assert.True(Profile.oscaScore.WholeScore < osca);
        GameHost.Run(30);
        Assert.Equal(PlayState.GameStateCheer, State);
        // 1470 frames carry the game through the cheer into the begin state.
        GameHost.Run(30 * 49);
        // After the cheer the begin state shows the merchandising opportunity that starts today.
        Assert.Equal(PlayState.GameStateBegin, State);
        // The day has not started while the merchandising popup is open. It starts in the play
        // state only after the popup closes.
        Assert.Null(startedIn);
        Scene.MerchandisingUi.Close();
        GameHost.Run(30);
        Assert.Equal(PlayState.GameStatePlay, startedIn);
        Assert.False(Profile.dayStarted);
    }

    [Fact]
    public void ClockRunsAtTimeRateAndSpeedAndSendsItsEvents()
    {
        Play();
        // The back room: no curve balls or customers there to stop the clock with a popup.
        Game.GoToGameScene(GameScene.BackRoom);
        GameHost.Run(60);
        // A known start minute for counting ticks.
        Game.GameTimeController.SetTime(430);
        int updates = 0, lunch = 0, finished = 0;
        Game.EventManager.AddListener(GameTime.TimeUpdated, () => updates++);
        Game.EventManager.AddListener(GameTime.LunchAvailableEvent, () => lunch++);
        Game.EventManager.AddListener(GameTime.TimeFinished, () => finished++);
        // At normal speed, 45 frames advance exactly one minute, from 430 to 431.
        GameHost.Run(45);
        Assert.Equal(431, GameTime.Time);
        // At modifier 4, 30 frames add four minutes (431 to 435), for five TimeUpdated events in
        // all, one per minute.
        Find<HudUI>().SetTimeModifier(4);
        GameHost.Run(30);
        Assert.Equal(435, GameTime.Time);
        Assert.Equal(5, updates);
        Game.GameTimeController.SetTime(GameTime.LunchStart - 1);
        // Crossing LunchStart fires the lunch event exactly once.
        GameHost.Run(10);
        Assert.Equal(1, lunch);
        Game.GameTimeController.SetTime(GameTime.EndTime - 1);
        GameHost.Run(10);
        // The clock stops at EndTime rather than passing it, and TimeFinished fires once.
        Assert.Equal(GameTime.EndTime, GameTime.Time);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void PauseStopsTheClockUntilResumeAndCanLeaveForTheMainMenu()
    {
        Play();
        // Paused during a timed action, whose speed-up ends while the game is paused.
        Scene.DoAction(1f, 10, "Action");
        Find<HudUI>().OnPauseClicked();
        Assert.Equal(PlayState.GameStatePause, State);
        int time = GameTime.Time;
        GameHost.Run(90);
        Assert.Equal(time, GameTime.Time);
        // Pausing sets timeScale to 0. Leaving for the main menu must restore it to 1.
        Assert.Equal(0f, Time.timeScale);
        var pause = Scene.PauseUI;
        pause.OnSettings();
        Assert.True(Scene.SettingsPopup.gameObject.activeSelf);
        pause.OnHelp();
        Assert.True(Scene.HelpPopup.gameObject.activeSelf);
        // Resume returns to play, and the clock advances again over the next 90 frames.
        pause.OnResume();
        Assert.Equal(PlayState.GameStatePlay, State);
        GameHost.Run(90);
        Assert.True(GameTime.Time > time);
        pause.OnMainMenu();
        GameHost.Run(60);
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(0, 1, 1, 0)]
    [InlineData(1000, 2, 2, 2)]
    public void DayPlansMinimumsThenAddsTasksWhileTheBudgetLasts(int minutes, int overstock, int capBins, int priceChanges)
    {
        Boot();
        // A single first-day entry with weight 1 fixes the minute budget. With 0 minutes only the
        // minimums are planned (1 overstock, 1 cap bin, no price changes); with 1000 the planner
        // adds up to 2 of each.
        GameProperties.Instance.departmentProperties[Department.GroceryDryGoods].dailyTasks[0].firstDay =
            new[] { new DailyTaskMinutes { weight = 1, minutes = minutes } };
        Game.StartNewGame(null, Department.GroceryDryGoods, true);
        Assert.Equal(overstock, Profile.inventoryOverstockProgress.max);
        Assert.Equal(capBins, Profile.capBinsProgress.max);
        Assert.Equal(priceChanges, Profile.priceChangesProgress.max);
    }

    [Fact]
    public void DayPlansNoMorePriceChangesOrCvpsThanSectionsAreFree()
    {
        Boot();
        var tasks = GameProperties.Instance.departmentProperties[Department.LawnGarden].dailyTasks[0];
        // Minimums of 10 exceed what the department has, so each count is capped: price changes by
        // the front sections and CVPs by the plants.
        tasks.priceChanges.min = tasks.processCvp.min = 10;
        Game.StartNewGame(null, Department.LawnGarden, true);
        var data = Game.GetDepartmentData();
        Assert.Equal(data.frontSections.Count, Profile.priceChangesProgress.max);
        Assert.Equal(data.plants.Count, Profile.processCvpProgress.max);
    }

    [Fact]
    public void DayStartPenaltyIsTheFlatAmountPlusAShareOfCarriedOverWork()
    {
        Boot();
        // A day with no new tasks, so only the carried-over price change adds to the flat penalty.
        GameProperties.Instance.departmentProperties[Department.GroceryDryGoods].dailyTasks[0] =
            new DailyDepartmentTasks { firstDay = new[] { new DailyTaskMinutes() } };
        Game.StartNewGame(null, Department.GroceryDryGoods, true);
        // One undone price change is the only carried-over work.
        StoreData.Instance.GetDepartmentData(Department.GroceryDryGoods).frontSections[0].needsChangePrice = true;
        foreach (var score in new[] { Profile.oscaScore, Profile.salesScore, Profile.cffScore })
        {
            // Each score is raised by 1000 so every penalty can lower it in full.
            score.Add(1000, false);
        }
        int osca = Profile.oscaScore.WholeScore, sales = Profile.salesScore.WholeScore, cff = Profile.cffScore.WholeScore;
        Game.DepartmentJob.StartDay();
        var gp = GameProperties.Instance;
        var scores = Game.GetTaskScores();
        // Each score loses its flat penalty plus the carry-over modifier times the price change
        // score, truncated by the int cast; for instance, a modifier of 0.5 on a score of 31 adds
        // 15. CFF loses only its flat amount.
        Assert.Equal(osca - gp.dayStartOscaPenalty - (int)(gp.dayStartOscaCarryOverPenaltyMod * scores.changePriceOscaScore), Profile.oscaScore.WholeScore);
        Assert.Equal(sales - gp.dayStartSalesPenalty - (int)(gp.dayStartSalesCarryOverPenaltyMod * scores.changePriceSalesScore), Profile.salesScore.WholeScore);
        Assert.Equal(cff - gp.dayStartCffPenalty, Profile.cffScore.WholeScore);
    }

    [Fact]
    public void WeatherRollFollowsTheWeights()
    {
        // A freshly loaded properties object, with no game boot needed.
        var props = GameProperties.Load();
        // Weights 1, 0 and 3 give the first entry about a quarter of the rolls (about 250 of 1000,
        // accepted between 200 and 300). The zero-weight entry is never picked.
        props.weatherData = new[] { new WeatherData { weight = 1 }, new WeatherData { weight = 0 }, new WeatherData { weight = 3 } };
        var counts = new int[3];
        for (int i = 0; i < 1000; i++)
        {
            // IndexOf matches the returned entry by reference to count which slot was rolled.
            counts[Array.IndexOf(props.weatherData, props.GetRandomWeatherData())]++;
        }
        Assert.Equal(0, counts[1]);
        Assert.InRange(counts[0], 200, 300);
        Assert.Equal(1000, counts[0] + counts[2]);
    }
}
