/*
 * Drives the main menu, character creation, department select and save paths through the running
 * game and checks menu states, the active scene and the profile. Each test calls UI handlers or
 * controller methods directly, then runs frames with GameHost.Run so that state transitions and
 * scene loads finish before it asserts. The profile file and a raw save slot are read back from
 * disk to check what was written. Continue is checked across two boots: the first plays and saves,
 * and the second must find that save and restore it.
 */
using System.Collections;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using ObleDor.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuAndSaveTests : GameTest
{
    /// <summary>
    /// The file the controller checks for a save; the version theory writes into it directly.
    /// </summary>
    static string ProfilePath => GameController.GameProfileFileName;

    static MainMenuUI Menu => Find<MainMenuUI>();

    /// <summary>
    /// Grocery dry goods task targets, checked by the Continue test for a task that must survive a
    /// save and reload.
    /// </summary>
    static StoreTaskTargetData[] Targets() => StoreData.Instance.GetDepartmentData(Department.GroceryDryGoods).storeTaskTargetData;

    [Fact]
    public void MainMenuHidesContinueWithoutASaveAndOpensCharacterCreation()
    {
        Boot();
        var menu = Menu;
        Assert.Equal(BaseMainMenuUI.MainMenuState, menu.StateController.CurrentStateName);
        // A freshly booted game is expected to have no save, so the Continue button stays
        // inactive.
        Assert.False(Get<GameObject>(menu, "continueButton").activeSelf);

        menu.StartGame();
        GameHost.Run(30);
        Assert.Equal(BaseMainMenuUI.CharacterCreatorState, menu.StateController.CurrentStateName);

        // Back in the menu, which its exit deactivated, its Enter animation plays again.
        var animator = Get<Animator>(menu, "animator");
        // Rebind resets the animator's parameters, so EnterId can only be true if re-entering the
        // menu sets it again.
        animator.Rebind();
        Find<CharacterCreateUI>().TransitionToState(BaseMainMenuUI.MainMenuState);
        GameHost.Run(30);
        Assert.Equal(BaseMainMenuUI.MainMenuState, menu.StateController.CurrentStateName);
        Assert.True(animator.GetBool(BaseMainMenuUI.EnterId));
    }

    [Fact]
    public void CharacterCreationStartsANewGameWithTheChosenBody()
    {
        Boot();
        Menu.StartGame();
        GameHost.Run(30);
        var creator = Find<CharacterCreateUI>();
        creator.OnMale();
        // Male then female leaves a female body chosen, which the head name check relies on.
        creator.OnFemale();
        creator.OnRightHead();
        creator.OnLeftSkin();
        // The chosen body is captured before confirming so that Assert.Same can show the profile
        // holds this same instance.
        BodyData chosen = MainMenuSceneManager.Instance.BodyData;

        creator.OnConfirm();
        GameHost.Run(120);
        Assert.Equal("grocery_dry_goods", SceneManager.GetActiveScene().name);
        Assert.Same(chosen, Profile.playerBodyData);
        Assert.StartsWith("female", chosen.head);
        Assert.Equal(1, Profile.day);
        // The spawned player's head object must carry the chosen head name.
        Assert.Equal(chosen.head, Find<PlayerCharacter>().GetComponentInChildren<CharacterBody>().Body.head.name);
    }

    [Fact]
    public void DepartmentSelectStartsTheChosenDepartment()
    {
        Boot();
        Menu.StartGame();
        GameHost.Run(30);
        Find<CharacterCreateUI>().TransitionToState(BaseMainMenuUI.DepartmentSelectState);
        GameHost.Run(30);
        var select = Find<DepartmentSelectUI>();
        // One step left from the default department lands on Lawn & Garden, and the label must
        // show its display name.
        select.OnLeftDepartment();
        Assert.Equal(GameProperties.Instance.departmentProperties[Department.LawnGarden].displayName,
            Get<TMPro.TextMeshProUGUI>(select, "departmentDisplay").text);

        select.OnConfirm();
        GameHost.Run(120);
        Assert.Equal(Department.LawnGarden, Profile.managingDepartment);
        Assert.Equal("lawn_garden", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinueRestoresTheSavedProfileStoreClockAndBody()
    {
        var body = new BodyData { head = "maleHead2", top = "maleTop2", bottom = "maleBottom2", hair = "maleHair2",
            avatar = "maleAvatar", animatorController = "employeeAnimator", skinMaterial = "skin3", characterAudio = "maleVoice" };
        Boot();
        Game.StartNewGame(body, Department.GroceryDryGoods);
        GameHost.Run(120);
        // A task is put on the first target so the reload can be checked for it.
        Targets()[0].salesFloorTask = GameProperties.Instance.salesFloorTasks[0];
        Game.MarkGameProfileDirty();
        // One frame lets the dirty profile be written before the clock time is read.
        GameHost.Run(1);
        int time = Profile.time;

        Boot();
        // The body lookup lists as the editor's Re-Validate rebuilds them from the options.
        var library = Library<BodyPartLibrary>.Instance;
        Get<IList>(library, "bodyParts").Clear();
        Get<IList>(library, "materials").Clear();
        // OnValidate is non-public, so it is called through reflection. The lists are cleared
        // first, so any body part found afterwards must come from the rebuild.
        typeof(BodyPartLibrary).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(library, null);
        Assert.True(Get<GameObject>(Menu, "continueButton").activeSelf);

        Menu.ContinueGame();
        GameHost.Run(120);
        Assert.Equal("grocery_dry_goods", SceneManager.GetActiveScene().name);
        Assert.Equal(time, GameTime.Time);
        // The null-conditional makes a missing task fail the comparison instead of throwing.
        Assert.Equal(GameProperties.Instance.salesFloorTasks[0].description, Targets()[0].salesFloorTask?.description);
        Body player = Find<PlayerCharacter>().GetComponentInChildren<CharacterBody>().Body;
        Assert.Equal(new[] { "maleHead2", "maleTop2", "maleHair2", "skin3" },
            new[] { player.head.name, player.top.name, player.hair.name, player.skinMaterial.name });
    }

    [Fact]
    public void SceneLoadWritesTheProfileFile()
    {
        NewGame(Department.LawnGarden);
        var saved = JsonConvert.DeserializeObject<GameProfile>(File.ReadAllText(Path.Combine(dataPath, "gameProfile")));
        Assert.Equal(Department.LawnGarden, saved.managingDepartment);
        Assert.Equal(GameScene.LawnGarden, saved.currentStoreArea);
        Assert.Equal(GameProfile.CurrentVersion, saved.version);
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData(9, false)]
    [InlineData(10, true)]
    public void OnlyASaveFileAboveVersionNineCountsAsASave(int? version, bool expected)
    {
        Boot();
        // With no version, nothing is written and no file exists. Version 9 is rejected and
        // version 10 is accepted.
        if (version.HasValue)
        {
            // A minimal profile holding only the version, for example {"version":10}.
            File.WriteAllText(ProfilePath, "{\"version\":" + version + "}");
        }
        Assert.Equal(expected, Game.HasSaveData());
    }

    [Fact]
    public void SaveSlotIsWrittenReadBackAndDeletedWithEachCallbackOnce()
    {
        var slots = MasterSaveSystem.Instance;
        var calls = new List<string>();
        // Every callback appends to one list, so the final assert checks both the order and that
        // each fired exactly once.
        slots.Setup("slot", ok => calls.Add("setup " + ok));
        slots.Save("slot", "{\"a\":1}", 0, ok => calls.Add("save " + ok));
        Assert.Equal("{\"a\":1}", File.ReadAllText(Path.Combine(dataPath, "slot")));
        // This Load overload takes both a bytes callback and a text callback, and both must
        // receive the saved content.
        slots.Load("slot", (ok, bytes) => calls.Add("bytes " + ok + " " + Encoding.UTF8.GetString(bytes)),
            (ok, text) => calls.Add("text " + ok + " " + text));
        slots.Delete("slot", ok => calls.Add("delete " + ok));
        // The explicit lambda types pick the text-only overload. After the delete it must report
        // failure with null text.
        slots.Load("slot", (bool ok, string text) => calls.Add("reload " + ok + " " + (text == null)));

        Assert.Equal(new[] { "setup True", "save True", "bytes True {\"a\":1}", "text True {\"a\":1}",
            "delete True", "reload False True" }, calls);
        Assert.False(File.Exists(Path.Combine(dataPath, "slot")));
    }
}
