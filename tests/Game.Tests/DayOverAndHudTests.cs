using ObleDor.Data;
using TMPro;
using UnityEngine;

public class DayOverAndHudTests : GameTest
{
    static string Text(object owner, string name) => Get<TMP_Text>(owner, name).text;

    /// <summary>The clock reaches 16:00; the day-over summary opens.</summary>
    static DayOverUI EndDay()
    {
        GameTime.End();
        GameHost.Run(60);
        return Find<DayOverUI>();
    }

    static void NextDay()
    {
        EndDay().OnAdvanceDay();
        GameHost.Run(120);
    }

    [Fact]
    public void DayOverRecordsTheDayShowsItAgainstTargetsAndStartsTheNext()
    {
        NewGame();
        Game.AddOscaScore(250);

        var dayOver = EndDay();

        Assert.True(dayOver.gameObject.activeSelf);
        var day = Assert.Single(Profile.dayDatas);
        Assert.Equal((1, 1, Profile.oscaScore.WholeScore), (day.week, day.day, day.oscaScore));
        Assert.Equal("Mon", Text(dayOver, "dayField"));
        Assert.Equal($"{Game.OscaScore:N1}% <color=#E0E0E0>/ <color=#FDB930>85.0%</color>", Text(dayOver, "oscaField"));
        Assert.Equal("0% <color=#E0E0E0>/ <color=#FDB930>+3.0%</color>", Text(dayOver, "salesField"));
        Assert.True(Profile.tutorialGroceryDayOver);

        dayOver.OnAdvanceDay();
        GameHost.Run(120);

        Assert.Equal((1, 2), (Profile.week, Profile.day));
        Assert.Equal(GameTime.StartTime, GameTime.Time);
        Assert.Single(Profile.dayDatas);
    }

    [Theory]
    [InlineData(Department.GroceryDryGoods, 0, 0, 0, Department.LawnGarden)]
    [InlineData(Department.GroceryDryGoods, -1, 0, 0, Department.GroceryDryGoods)]
    [InlineData(Department.GroceryDryGoods, 0, -1, 0, Department.GroceryDryGoods)]
    [InlineData(Department.GroceryDryGoods, 0, 0, -1, Department.GroceryDryGoods)]
    [InlineData(Department.LawnGarden, 0, 0, 0, Department.LawnGarden)]
    public void AdvancingPromotesOnlyWhenEveryScoreMeetsItsTargetAndAPromotionIsOpen(
        Department department, int sales, int osca, int cff, Department expected)
    {
        NewGame(department);
        var dayOver = EndDay(); // the day's last penalties are in before the scores are judged
        var targets = Game.DepartmentProperties;
        Game.AddSalesScore(targets.targetSalesScore - Profile.salesScore.WholeScore + sales);
        Game.AddOscaScore(targets.targetOscaScore - Profile.oscaScore.WholeScore + osca);
        Game.AddCffScore(targets.targetCffScore - Profile.cffScore.WholeScore + cff);

        dayOver.OnAdvanceDay();
        GameHost.Run(120);

        bool promoted = expected != department;
        Assert.Equal(expected, Profile.managingDepartment);
        Assert.Equal(promoted ? 1 : 2, Profile.day);
        Assert.Equal(promoted ? 0 : 1, Profile.dayDatas.Count);
    }

    [Theory]
    [InlineData(false, MerchandisingActivityState.Success, StoreSectionActivityState.ResultsPerforming)]
    [InlineData(true, MerchandisingActivityState.Underperforming, StoreSectionActivityState.ResultsUnderperforming)]
    public void StockedEndCapResultsShowTheirSalesBonusOnTheResultsDay(
        bool underperforming, MerchandisingActivityState activity, StoreSectionActivityState endcapState)
    {
        NewGame();
        for (int i = 0; i < 3; i++)
        {
            NextDay(); // day 2 the activity starts, day 3 it stocks, day 4 its results are due
        }
        var endcap = Game.GetDepartmentData().endcaps.First(e => e.activityData != null);
        endcap.activityData.activityState = StoreSectionActivityState.Stocked; // the player stocked it
        endcap.activityData.score = 40;
        endcap.activityData.underperforming = underperforming;

        var dayOver = EndDay();

        Assert.Equal(activity, Game.MerchandisingActivityState);
        Assert.Equal(endcapState, endcap.activityData.activityState);
        var bonus = Get<DayOverUI.BonusDisplay[]>(dayOver, "bonusDisplays")[0];
        Assert.True(bonus.gameObject.activeSelf);
        Assert.Equal("End Cap - Sales Bonus 40%", bonus.textField.text);
    }

    [Fact]
    public void HandheldReportsAreFilledFromTheProfile()
    {
        NewGame();
        NextDay();
        var handheld = Scene.HandheldUi;
        var menu = handheld.MainMenuHandheldScreen;

        handheld.OpenMainMenu();
        Assert.True(Get<GameObject>(menu, "reportsButton").activeSelf);
        menu.OpenDailyProgress();
        Assert.True(handheld.DailyProgressScreen.gameObject.activeSelf);
        var progress = Get<DailyProgressDisplay>(handheld.DailyProgressScreen, "progressDisplay");
        Assert.Equal($"{Profile.filloutsProgress.Percent * 100:N0}%", Text(progress, "fillOutsPercentText"));

        menu.OpenPreviousReports();
        var day = Profile.dayDatas[0];
        Assert.Equal($"{day.OscaScore:N1}% <color=#E0E0E0>/ <color=#FDB930>85.0%</color>", Text(Scene.ResultsUI, "oscaField"));
        Assert.Equal(Game.DepartmentProperties.dailyRoutines.Count(r => day.GetTaskProgress(r.taskType)?.max > 0),
            Get<ObleDor.UI.ContentPopulator>(Scene.ResultsUI, "taskPopulator").ActiveCount);

        menu.OpenDailyRoutine();
        Assert.True(Scene.DailyRoutineUI.gameObject.activeSelf);
        Assert.NotEqual(0, Get<ObleDor.UI.ContentPopulator>(Scene.DailyRoutineUI, "dailyRoutineItemDisplayPopulator").ActiveCount);

        handheld.OpenMainMenu();
        menu.OpenWatering();
        Assert.Equal("Tuesday", Text(Scene.WeatherScheduleUI, "dayText"));
    }

    [Fact]
    public void HandheldReopenedDuringItsCloseDelayStaysOpen()
    {
        NewGame();
        var handheld = Scene.HandheldUi;
        handheld.OpenMainMenu();
        handheld.Close();
        GameHost.Run(5);

        handheld.OpenMainMenu();
        GameHost.Run(60);
        Assert.True(handheld.gameObject.activeSelf);

        handheld.Close();
        GameHost.Run(60);
        Assert.False(handheld.gameObject.activeSelf);
    }

    [Fact]
    public void DayStartOpensTheControlsTutorialInTheTutorialStateAndHelpReplaysIt()
    {
        NewGame();
        var tutorials = Scene.TutorialController;
        var controls = Get<TutorialPopup>(tutorials, "playGuideTutorialPopup");

        Scene.ContinueBeginningState(); // the intro is done: dayStarted
        GameHost.Run(30);
        Assert.True(Profile.tutorialControls);
        Assert.True(controls.gameObject.activeSelf);
        Assert.Equal(PlayState.GameStateTutorial, State);

        controls.Close();
        GameHost.Run(30);
        Assert.False(controls.gameObject.activeSelf);
        Assert.Equal(PlayState.GameStatePlay, State);

        Scene.HelpPopup.OnHelpControls(); // replayed from help: no tutorial state
        GameHost.Run(2);
        Assert.True(controls.gameObject.activeSelf);
        Assert.Equal(PlayState.GameStatePlay, State);
    }

    [Theory]
    [InlineData("BackRoom", true)]
    [InlineData("Stock", false)]
    public void AnOutOfSequenceTaskWarnsOncePerFlag(string step, bool warns)
    {
        NewGame();
        var tutorials = Scene.TutorialController;

        Assert.Equal(warns, tutorials.CheckOutOfSequence(DailyTaskType.StockPicks, step));
        Assert.False(tutorials.CheckOutOfSequence(DailyTaskType.StockPicks, step));
        Assert.Equal(warns ? 1 : 0, Profile.outOfSequenceTutorials.Count);
    }

    [Fact]
    public void HudTextsFollowScoresTimeMessagesAndChatAndTheMenuShowsTheVersion()
    {
        Boot();
        Assert.Equal("1.0.0 (1) (Release) (2026-08-01)", Find<VersionDisplay>().GetComponent<TextMeshProUGUI>().text);
        Load(null, () => Game.StartNewGame(null, Department.LawnGarden)); // no controls tutorial: the day plays on
        Scene.ContinueBeginningState();
        GameHost.Run(2);
        var hud = Scene.HudUI;
        var score = hud.GetComponentsInChildren<ScoreDisplay>().Single(s => Get<ScoreType>(s, "scoreType") == ScoreType.Osca);
        var time = hud.GetComponentInChildren<TimeDisplay>();
        var start = GameTime.TimeString;
        Assert.Equal($"{Mathf.Floor(Game.OscaScore)}%", Text(score, "textField"));
        Assert.Equal(start, Text(time, "textField"));

        Game.AddOscaScore(250);
        GameHost.Run(2);
        Assert.Equal("250", Text(Find<PlayerScoreItem>(), "amountField"));
        GameHost.Run(40);
        Assert.Equal($"{Mathf.Floor(Game.OscaScore)}%", Text(score, "textField"));

        Scene.AddMessage("Lunch soon", MessageUIType.Positve);
        Assert.Equal("Lunch soon", Text(Find<MessageDisplayItem>(), "textField"));
        var chat = Scene.PlayerCharacter.Chat("Over here!", 1f);
        Assert.Equal("Over here!", Text(chat, "textField"));
        GameHost.Run(60);
        Assert.False(chat.gameObject.activeSelf);
        Assert.NotEqual(start, GameTime.TimeString);
        Assert.Equal(GameTime.TimeString, Text(time, "textField"));

        // At 11:50 the clock's hour hand stands just short of twelve, its minute hand at ten.
        Game.GameTimeController.SetTime(11 * 60 + 50);
        GameHost.Run(2);
        var clock = hud.GetComponentInChildren<TimeClockDisplay>();
        Assert.Equal(5f, Get<Transform>(clock, "hoursHand").rotation.eulerAngles.z, 2);
        Assert.Equal(60f, Get<Transform>(clock, "minutesHand").rotation.eulerAngles.z, 2);
    }
}
