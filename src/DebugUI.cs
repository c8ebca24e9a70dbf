/*
 * Builds an in-game debug panel that shows the fields of GameProperties.Instance and of each
 * department's property objects as editable int, float and string rows. Each row holds a getter
 * and a setter closure that read and write the live object, so an edit changes the value the game
 * uses with no separate apply step. Refresh clears all six ContentPopulator pools and rebuilds the
 * rows in one fixed order. It emits a group's rows only when that group's header is marked open in
 * toggleStates, and OnToggleHeader records a header's new state and rebuilds again. The other
 * public methods each perform one debug action: time control, spawning, scene and department
 * switching through static selection indices, JSON export and viewing, forcing curveballs, maxing
 * scores and marking daily tasks finished through GameController.FinishedTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObleDor.Data;
using ObleDor.IO;
using ObleDor.UI;
using Newtonsoft.Json;
using System.Text;

public class DebugUI : MonoBehaviour
{
    /// <summary>
    /// Pools that rows and headers are drawn from with Get, one pool per kind of row. Refresh calls
    /// Clear on all six before it draws the next set of rows.
    /// </summary>
    [SerializeField] private ContentPopulator headers;
    /// <summary>
    /// Whether a row comes from intProperties, floatProperties or stringProperties is decided by
    /// the DisplayProperty overload the call resolves to, which is fixed by the parameter type of
    /// its setter delegate.
    /// </summary>
    [SerializeField] private ContentPopulator intProperties;
    [SerializeField] private ContentPopulator stringProperties;
    [SerializeField] private ContentPopulator floatProperties;
    /// <summary>
    /// Supplies the gap items that AddSpace draws, normally after the last row of an open group.
    /// </summary>
    [SerializeField] private ContentPopulator spaces;
    /// <summary>
    /// Supplies DebugIndent items. One is drawn and set up against a row's or header's transform
    /// whenever a non-zero indent is passed, which in this class only happens inside department
    /// blocks.
    /// </summary>
    [SerializeField] private ContentPopulator indentPopulator;
    /// <summary>
    /// Shown and hidden together with this component's gameObject by Start, Open and Close. None of
    /// those three touch the scene, profile, logs or department roots, which have their own open
    /// and close methods.
    /// </summary>
    [SerializeField] private GameObject root;
    [SerializeField] private GameObject buttonRoot;

    /// <summary>
    /// prefab is only used by SpawnTestCharacter, which skips the spawn when it is unassigned.
    /// </summary>
    [Header("Character Test")]
    [SerializeField] private CharacterBody prefab;
    /// <summary>
    /// Box given to MathUtil.RandomPointWithinArea to pick the spawn position for the test
    /// character.
    /// </summary>
    [SerializeField] private Bounds spawnArea;

    /// <summary>
    /// sceneDropDown is read only in OnSceneDropdownChanged; its value is an option index that
    /// GoToScene later casts to GameScene.
    /// </summary>
    [Header("Scenes")]
    [SerializeField] private GameObject sceneSelectRoot;
    [SerializeField] private TMP_Dropdown sceneDropDown;

    /// <summary>
    /// Static, so the chosen index outlives this component and any scene load it triggers. It
    /// starts at 1, and until OnSceneDropdownChanged runs, GoToScene uses that value whatever the
    /// dropdown shows.
    /// </summary>
    private static int sceneSelected = 1;

    /// <summary>
    /// gameProfileText is set in this class only by OpenGameProfile, which fills it with an
    /// indented JSON dump of the profile taken at that moment.
    /// </summary>
    [Header("Game Profile")]
    [SerializeField] private GameObject gameProfileRoot;
    [SerializeField] private TextMeshProUGUI gameProfileText;

    /// <summary>
    /// logsText is set in this class only by OpenLogs, one line per log entry taken when that
    /// method runs.
    /// </summary>
    [Header("Logs")]
    [SerializeField] private GameObject logsRoot;
    [SerializeField] private TextMeshProUGUI logsText;

    /// <summary>
    /// ignoreSequenceToggle mirrors Cheats.IgnoreSequencePenalties both ways: Refresh copies the
    /// flag into the toggle and OnIgnoreSequenceToggle copies the toggle back into the flag.
    /// </summary>
    [Header("Cheats")]
    [SerializeField] private Toggle ignoreSequenceToggle;

    [Header("Department")]
    [SerializeField] private GameObject departmentRoot;
    /// <summary>
    /// Its option index is stored by OnDepartmentChanged and used directly as an index into
    /// GameSettings.AvailableDepartments, so the options have to be listed in that collection's
    /// order.
    /// </summary>
    [SerializeField] private TMP_Dropdown departmentDropDown;
    /// <summary>
    /// Static like sceneSelected; it starts at 0, so PromoteToDepartment picks the first available
    /// department if the dropdown has never been changed.
    /// </summary>
    private static int departmentSelected = 0;


    /// <summary>
    /// Open or closed state of each collapsible header, keyed by the exact header label. Header
    /// labels must therefore be unique. The department headers include displayName for that reason,
    /// so "Task Times - A" and "Task Times - B" keep separate states. State survives Close and
    /// reopening because the dictionary is never cleared.
    /// </summary>
    private Dictionary<string, bool> toggleStates = new Dictionary<string, bool>();

    private static DebugGameProperty<float>.GetValue fc;

    private static DebugGameProperty<float>.SetValue fd;

    /// <summary>
    /// Starts with the panel, its button row and this object hidden; Open reverses all three calls.
    /// </summary>
    void Start()
    {
        root.SetActive(false);
        buttonRoot.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Also runnable from the component's context menu in the Inspector. Each open ends with
    /// Refresh, so every row is rebuilt from the current values rather than reused from the last
    /// time the panel was shown.
    /// </summary>
    [ContextMenu("Open")]
    public void Open()
    {
        gameObject.SetActive(true);
        root.SetActive(true);
        buttonRoot.SetActive(true);
        Refresh();
    }


    /// <summary>
    /// Rebuilds the whole panel. It clears every pool, syncs the cheat toggle, then emits rows top
    /// to bottom. The time scale, time rate and two name rows always appear; every other group sits
    /// under a header and is emitted only when DisplayHeader reports it open, followed by a gap.
    /// Because OnToggleHeader calls this too, opening one group rebuilds all rows, not only that
    /// group's.
    /// </summary>
    private void Refresh()
    {
        intProperties.Clear();
        stringProperties.Clear();
        floatProperties.Clear();
        headers.Clear();
        spaces.Clear();
        indentPopulator.Clear();

        // Re-syncs the checkbox from the flag on every rebuild, so it shows the flag's value as of
        // this Refresh even if the flag changed while the panel was closed.
        ignoreSequenceToggle.isOn = Cheats.IgnoreSequencePenalties;

        // Every closure below captures this local, so edits go to the instance that was current
        // when Refresh ran. If GameProperties.Instance were replaced later, these rows would keep
        // editing the earlier object until the next rebuild.
        var gp = GameProperties.Instance;

        // Holds each header's open state in turn; every DisplayHeader call overwrites it before
        // the following if tests it.
        bool toggle = false;


        // The float parameter of the setter makes this call resolve to the float overload, so the
        // row comes from floatProperties. The value is Unity's global Time.timeScale, and setting
        // it to 0 stops everything that advances with scaled time.
        DisplayProperty("Time Scale (Careful!)", 
            delegate (){ return Time.timeScale; },
            delegate (float v){ Time.timeScale = v; });


        // A rate edit does two things in order: it stores the new value in gp first, then calls
        // ResetIncrement on the game time controller, so that call runs after gp.timeRate already
        // holds the edited rate.
        DisplayProperty("Time Rate",
            delegate () { return gp.timeRate; },
            delegate (float v) { 
                gp.timeRate = v ;
                GameController.Instance.GameTimeController.ResetIncrement();
            }
            );

        // String rows follow the same pattern as numeric ones: a label plus a getter and a setter
        // over one field. Every row below repeats it with a different field.
        DisplayProperty("ASM Name",
            delegate () { return gp.asmName; },
            delegate (string v) { gp.asmName = v; }
            );

        DisplayProperty("CapSupervisor Name",
            delegate () { return gp.capSupervisorName; },
            delegate (string v) { gp.capSupervisorName = v; }
            );

        // Gap between the always-visible rows and the first collapsible group.
        AddSpace();


        // Scores


        toggle = DisplayHeader("Scores");

        // The first Refresh stores false for each new header label, so every group starts
        // collapsed. The rows of a closed group are not drawn at all, rather than drawn and
        // hidden.
        if (toggle)
        {
            // salesScoreMax, oscaMax and cffMax from this group are also the targets MaxScore
            // raises the profile scores to, so editing them here changes what that action does.
            DisplayProperty("Sales Min",
                delegate () { return gp.salesScoreMin; },
                delegate (int v) { gp.salesScoreMin = v; }
                );

            DisplayProperty("Sales Max",
                delegate () { return gp.salesScoreMax; },
                delegate (int v) { gp.salesScoreMax = v; }
                );

            DisplayProperty("Osca Min",
                delegate () { return gp.oscaMin; },
                delegate (int v) { gp.oscaMin = v; }
                );

            DisplayProperty("Osca Max",
                delegate () { return gp.oscaMax; },
                delegate (int v) { gp.oscaMax = v; }
                );

            DisplayProperty("Cff Min",
                delegate () { return gp.cffMin; },
                delegate (int v) { gp.cffMin = v; }
                );

            DisplayProperty("Cff Max",
                delegate () { return gp.cffMax; },
                delegate (int v) { gp.cffMax = v; }
                );

            // Spacing is added only inside an open group, so collapsed headers sit directly one
            // after another.
            AddSpace();
        }

        // Task Modifiers

        toggle = DisplayHeader("Task Modifiers");

        // The four modifiers are floats written straight into gp; the setters pass on whatever
        // value the row hands them unchanged.
        if (toggle)
        {
            DisplayProperty("Out of Sequence Penalty Mod",
                delegate () { return gp.outOfSequencePenaltyMod; },
                delegate (float v) { gp.outOfSequencePenaltyMod = v; }
                );

            DisplayProperty("Spark Level 1 Mod",
                delegate () { return gp.sparkLevel1Mod; },
                delegate (float v) { gp.sparkLevel1Mod = v; }
                );


            DisplayProperty("Spark Level 2 Mod",
                delegate () { return gp.sparkLevel2Mod; },
                delegate (float v) { gp.sparkLevel2Mod = v; }
                );


            DisplayProperty("Spark Level 3 Mod",
                delegate () { return gp.sparkLevel3Mod; },
                delegate (float v) { gp.sparkLevel3Mod = v; }
                );


            AddSpace();
        }

        // Uses the same task-score layout as each department block. DisplayTaskScores draws
        // nothing at all, not even a header, when defaultTaskScores is null.
        DisplayTaskScores("Default Task Scores", gp.defaultTaskScores);

        // Customer Data

        toggle = DisplayHeader("Customer Data");

        // Chances and the annoy time are float rows, while start day, item counts, delays and
        // cooldown are int rows. The type of each setter's parameter decides which pool the row is
        // drawn from.
        if (toggle)
        {
            DisplayProperty("Cart Chance",
                delegate () { return gp.customerCartChance; },
                delegate (float v) { gp.customerCartChance = v; }
                );

            DisplayProperty("Basket Chance",
                delegate () { return gp.customerBasketChance; },
                delegate (float v) { gp.customerBasketChance = v; }
                );

            DisplayProperty("Criminal Chance",
                delegate () { return gp.customerCriminalChance; },
                delegate (float v) { gp.customerCriminalChance = v; }
                );

            DisplayProperty("Criminal Start Day",
                delegate () { return gp.customerCriminalStartDay; },
                delegate (int v) { gp.customerCriminalStartDay = v; }
                );

            DisplayProperty("Curveball None Chance",
                delegate () { return gp.customerCurveballNoneChance; },
                delegate (float v) { gp.customerCurveballNoneChance = v; }
                );

            DisplayProperty("Customer Min Items",
                delegate () { return gp.customerMinItems; },
                delegate (int v) { gp.customerMinItems = v; }
                );

            DisplayProperty("Customer Max Items",
                delegate () { return gp.customerMaxItems; },
                delegate (int v) { gp.customerMaxItems = v; }
                );

            DisplayProperty("Customer Annoy Time",
                delegate () { return gp.customerAnnoyTime; },
                delegate (float v) { gp.customerAnnoyTime = v; }
                );

            DisplayProperty("Kid Spawn Chance",
                delegate () { return gp.customerKidSpawnChance; },
                delegate (float v) { gp.customerKidSpawnChance = v; }
                );

            DisplayProperty("Criminal Items",
                delegate () { return gp.criminalItems; },
                delegate (int v) { gp.criminalItems = v; }
                );

            DisplayProperty("Criminal Day Delay",
                delegate () { return gp.criminalDayDelay; },
                delegate (int v) { gp.criminalDayDelay = v; }
                );

            DisplayProperty("Criminal Cooldown",
                delegate () { return gp.criminalCooldown; },
                delegate (int v) { gp.criminalCooldown = v; }
                );

            AddSpace();
        }

        // Customer Directions

        toggle = DisplayHeader("Customer - Directions Curveball");

        // Row labels such as Chance, Time Acceleration or Walk Action Text repeat across groups
        // without conflict, because only header labels are used as keys in toggleStates.
        if (toggle)
        {
            DisplayProperty("Chance",
                delegate () { return gp.customerDirectionsChance; },
                delegate (float v) { gp.customerDirectionsChance = v; }
                );

            DisplayProperty("Time Acceleration",
                delegate () { return gp.customerDirectionsWalkingAccel; },
                delegate (float v) { gp.customerDirectionsWalkingAccel = v; }
                );

            DisplayProperty("WalkToProduct Button",
                delegate () { return gp.walkToProductButtonText; },
                delegate (string v) { gp.walkToProductButtonText = v; }
                );

            DisplayProperty("PointToAisle Button",
                delegate () { return gp.pointToAisleButtonText; },
                delegate (string v) { gp.pointToAisleButtonText = v; }
                );

            DisplayProperty("Walk Action Text",
                delegate () { return gp.customerDirectionsWalkActionText; },
                delegate (string v) { gp.customerDirectionsWalkActionText = v; }
                );

            DisplayProperty("Customer Chat",
                delegate () { return gp.customerDirectionChat; },
                delegate (string v) { gp.customerDirectionChat = v; }
            );

            AddSpace();
        }

        // Customer Personal Shopper

        toggle = DisplayHeader("Customer - Personal Shopper Curveball");

        // Location counts are int rows and the interact time and acceleration are floats; the
        // button, action and chat texts are plain strings written back as entered.
        if (toggle)
        {
            DisplayProperty("Chance",
                delegate () { return gp.customerPersonalShopperChance; },
                delegate (float v) { gp.customerPersonalShopperChance = v; }
                );

            DisplayProperty("Min Locations",
                delegate () { return gp.customerPersonalShopperMinLocations; },
                delegate (int v) { gp.customerPersonalShopperMinLocations = v; }
                );

            DisplayProperty("Max Locations",
                delegate () { return gp.customerPersonalShopperMaxLocations; },
                delegate (int v) { gp.customerPersonalShopperMaxLocations = v; }
                );

            DisplayProperty("Interact Time",
                delegate () { return gp.customerPersonalShopperCustomerInteractTime; },
                delegate (float v) { gp.customerPersonalShopperCustomerInteractTime = v; }
                );

            DisplayProperty("Time Acceleration",
                delegate () { return gp.customerPersonalAccel; },
                delegate (float v) { gp.customerPersonalAccel = v; }
                );

            DisplayProperty("Agree Button Text",
                delegate () { return gp.customerPersonalShopperAgreeButtonText; },
                delegate (string v) { gp.customerPersonalShopperAgreeButtonText = v; }
                );

            DisplayProperty("Disagree Button Text",
                delegate () { return gp.customerPersonalShopperDisagreeButtonText; },
                delegate (string v) { gp.customerPersonalShopperDisagreeButtonText = v; }
                );

            DisplayProperty("Walk Action Text",
                delegate () { return gp.customerPersonalShopperWalkActionText; },
                delegate (string v) { gp.customerPersonalShopperWalkActionText = v; }
                );

            DisplayProperty("Customer Chat",
                delegate () { return gp.customerPersonalShopperChat; },
                delegate (string v) { gp.customerPersonalShopperChat = v; }
            );

            AddSpace();
        }

        // Fillouts

        toggle = DisplayHeader("Fillouts");

        // Each task group pairs float lengths with that task's button and action strings. The
        // out-of-sequence length is a separate field edited next to the normal one.
        if (toggle)
        {
            DisplayProperty("Length",
                delegate () { return gp.fillOutLength; },
                delegate (float v) { gp.fillOutLength = v; }
                );

            DisplayProperty("Button Text",
                delegate () { return gp.fillOutButtonText; },
                delegate (string v) { gp.fillOutButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.fillOutActionText; },
                delegate (string v) { gp.fillOutActionText = v; }
                );

            DisplayProperty("Out Of Sequence Length",
                delegate () { return gp.fillOutsOutOfSequenceLength; },
                delegate (float v) { gp.fillOutsOutOfSequenceLength = v; }
                );

            AddSpace();
        }

        // Change Prices

        toggle = DisplayHeader("Change Prices");

        // Same four-row shape as Fillouts, each row bound to the changePrice fields instead.
        if (toggle)
        {
            DisplayProperty("Length",
                delegate () { return gp.changePriceLength; },
                delegate (float v) { gp.changePriceLength = v; }
                );

            DisplayProperty("Button Text",
                delegate () { return gp.changePriceButtonText; },
                delegate (string v) { gp.changePriceButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.changePriceActionText; },
                delegate (string v) { gp.changePriceActionText = v; }
                );

            DisplayProperty("Out Of Sequence Length",
                delegate () { return gp.changePriceOutOfSequenceLength; },
                delegate (float v) { gp.changePriceOutOfSequenceLength = v; }
                );

            AddSpace();
        }

        // Scanning

        toggle = DisplayHeader("Scanning");

        // This group has button text, action text and a length but no out-of-sequence length row.
        if (toggle)
        {
            DisplayProperty("Button Text",
                delegate () { return gp.scanButtonText; },
                delegate (string v) { gp.scanButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.scanActionText; },
                delegate (string v) { gp.scanActionText = v; }
                );

            DisplayProperty("Length",
                delegate () { return gp.scanLength; },
                delegate (float v) { gp.scanLength = v; }
                );

            AddSpace();
        }


        // Out Of Sequence Feedback

        toggle = DisplayHeader("Out Of Sequence Feedback");

        // Out-of-sequence feedback strings for each task type, plus one float for how long the
        // feedback is displayed.
        if (toggle)
        {
            DisplayProperty("Display Length",
                delegate () { return gp.outOfSequenceFeedbackTime; },
                delegate (float v) { gp.outOfSequenceFeedbackTime = v; }
                );

            DisplayProperty("Cap Bins",
                delegate () { return gp.capBinOutOfSequenceFeedback; },
                delegate (string v) { gp.capBinOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Inventory Overstock-Back",
                delegate () { return gp.inventoryOverstockBackOutOfSequenceFeedback; },
                delegate (string v) { gp.inventoryOverstockBackOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Inventory Overstock-Front",
                delegate () { return gp.inventoryOverstockFrontOutOfSequenceFeedback; },
                delegate (string v) { gp.inventoryOverstockFrontOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Stock Picks",
                delegate () { return gp.stockPicksOutOfSequenceFeedback; },
                delegate (string v) { gp.stockPicksOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Fill Outs",
                delegate () { return gp.fillOutsOutOfSequenceFeedback; },
                delegate (string v) { gp.fillOutsOutOfSequenceFeedback = v; }
                );


            DisplayProperty("Section Work",
                delegate () { return gp.sectionWorkOutOfSequenceFeedback; },
                delegate (string v) { gp.sectionWorkOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Scan Features",
                delegate () { return gp.scanFeaturesOutOfSequenceFeedback; },
                delegate (string v) { gp.scanFeaturesOutOfSequenceFeedback = v; }
                );

            DisplayProperty("Change Prices",
                delegate () { return gp.changePriceOutOfSequenceFeedback; },
                delegate (string v) { gp.changePriceOutOfSequenceFeedback = v; }
                );

            AddSpace();
        }


        // Cap Bins

        toggle = DisplayHeader("Cap Bins");

        // Mixes a float chance, float move and leave lengths, and button and action strings. The
        // two rows under the feedback comments edit the fail message and its display length.
        if (toggle)
        {
            DisplayProperty("Leave In Bin Chance",
                delegate () { return gp.capBinLeaveInBinChance; },
                delegate (float v) { gp.capBinLeaveInBinChance = v; }
                );


            DisplayProperty("Move Button Text",
                delegate () { return gp.capBinMoveButtonText; },
                delegate (string v) { gp.capBinMoveButtonText = v; }
                );

            DisplayProperty("Move Action Text",
                delegate () { return gp.capBinMoveActionText; },
                delegate (string v) { gp.capBinMoveActionText = v; }
            );

            DisplayProperty("Leave In Bin Button Text",
                delegate () { return gp.capBinLeaveInBinButtonText; },
                delegate (string v) { gp.capBinLeaveInBinButtonText = v; }
                );

            DisplayProperty("Leave In Bin Action Text",
                delegate () { return gp.capBinLeaveInBinActionText; },
                delegate (string v) { gp.capBinLeaveInBinActionText = v; }
                );

            DisplayProperty("Move Lenth",
                delegate () { return gp.capBinMoveLenth; },
                delegate (float v) { gp.capBinMoveLenth = v; }
                );

            DisplayProperty("Out of Sequence Move Lenth",
                delegate () { return gp.capBinOutOfSequenceMoveLenth; },
                delegate (float v) { gp.capBinOutOfSequenceMoveLenth = v; }
                );

            DisplayProperty("Out of Sequence Leave Lenth",
                delegate () { return gp.capBinOutOfSequenceLeaveLenth; },
                delegate (float v) { gp.capBinOutOfSequenceLeaveLenth = v; }
                );

            // feedback
            DisplayProperty("FailFeedback",
                delegate () { return gp.capBinLeaveInBinFailFeedback; },
                delegate (string v) { gp.capBinLeaveInBinFailFeedback = v; }
            );

            // feedback
            DisplayProperty("Feedback Length",
                delegate () { return gp.capBinFeedbackLength; },
                delegate (float v) { gp.capBinFeedbackLength = v; }
            );


            AddSpace();
        }

        // Stock Picks keeps a per-stock penalty length and an out-of-sequence penalty length as
        // separate float rows, plus a fail feedback string.
        toggle = DisplayHeader("Stock Picks");

        if (toggle)
        {
            DisplayProperty("Stock Button Text",
                delegate () { return gp.stockPicksStockButtonText; },
                delegate (string v) { gp.stockPicksStockButtonText = v; }
            );

            DisplayProperty("Stock Action Text",
                delegate () { return gp.stockPicksStockActionText; },
                delegate (string v) { gp.stockPicksStockActionText = v; }
            );

            DisplayProperty("Stock Length",
                delegate () { return gp.stockPicksStockLength; },
                delegate (float v) { gp.stockPicksStockLength = v; }
            );

            DisplayProperty("Stock Penalty Length",
                delegate () { return gp.stockPicksStockPenaltyLength; },
                delegate (float v) { gp.stockPicksStockPenaltyLength = v; }
            );

            DisplayProperty("Stock Fail Feedback",
                delegate () { return gp.stockPicksStockFailFeedback; },
                delegate (string v) { gp.stockPicksStockFailFeedback = v; }
            );

            DisplayProperty("Out Of Sequence Penalty Length",
                delegate () { return gp.stockPicksOutOfSequencePenaltyLength; },
                delegate (float v) { gp.stockPicksOutOfSequencePenaltyLength = v; }
            );

            DisplayProperty("Feedback Length",
                delegate () { return gp.stockPicksFeedbackLength; },
                delegate (float v) { gp.stockPicksFeedbackLength = v; }
            );


            AddSpace();
        }


        // Section Work

        toggle = DisplayHeader("Section Work");

        // Section Work rows edit the sectionWork fields; Length, Out Of Sequence Length and
        // Feedback Length are floats, and the other two are strings.
        if (toggle)
        {
            DisplayProperty("Length",
                delegate () { return gp.sectionWorkLength; },
                delegate (float v) { gp.sectionWorkLength = v; }
                );

            DisplayProperty("Button Text",
                delegate () { return gp.sectionWorkButtonText; },
                delegate (string v) { gp.sectionWorkButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.sectionWorkActionText; },
                delegate (string v) { gp.sectionWorkActionText = v; }
                );

            DisplayProperty("Out Of Sequence Length",
                delegate () { return gp.sectionWorkOutOfSequenceLength; },
                delegate (float v) { gp.sectionWorkOutOfSequenceLength = v; }
                );

            DisplayProperty("Feedback Length",
                delegate () { return gp.sectionWorkFeedbackLength; },
                delegate (float v) { gp.sectionWorkFeedbackLength = v; }
                );

            AddSpace();
        }

        // Scan Features

        toggle = DisplayHeader("Scan Features");

        // Day is the only int row in this group; the lengths are floats and the texts strings.
        if (toggle)
        {
            DisplayProperty("Day",
                delegate () { return gp.scanFeaturesDay; },
                delegate (int v) { gp.scanFeaturesDay = v; }
                );

            DisplayProperty("Length",
                delegate () { return gp.scanFeaturesLength; },
                delegate (float v) { gp.scanFeaturesLength = v; }
                );

            DisplayProperty("Button Text",
                delegate () { return gp.scanFeaturesButtonText; },
                delegate (string v) { gp.scanFeaturesButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.scanFeaturesActionText; },
                delegate (string v) { gp.scanFeaturesActionText = v; }
                );

            DisplayProperty("Out Of Sequence Length",
                delegate () { return gp.scanFeaturesOutOfSequenceLength; },
                delegate (float v) { gp.scanFeaturesOutOfSequenceLength = v; }
                );

            DisplayProperty("Feedback Length",
                delegate () { return gp.scanFeaturesFeedbackLength; },
                delegate (float v) { gp.scanFeaturesFeedbackLength = v; }
                );

            AddSpace();
        }

        // Inventory Overstock

        toggle = DisplayHeader("Inventory Overstock");

        // The largest group: strings for each overstock step plus float lengths. It includes the
        // two overstockPlaceCart fields, which carry no inventory prefix in their names.
        if (toggle)
        {
            DisplayProperty("Place In Bin Text",
                delegate () { return gp.inventoryOverstockPlaceInBinText; },
                delegate (string v) { gp.inventoryOverstockPlaceInBinText = v; }
                );

            DisplayProperty("Investigate Now Text",
                delegate () { return gp.inventoryOverstockInvestigateNow; },
                delegate (string v) { gp.inventoryOverstockInvestigateNow = v; }
                );

            DisplayProperty("Investigate Later Text",
                delegate () { return gp.inventoryOverstockInvestigateLater; },
                delegate (string v) { gp.inventoryOverstockInvestigateLater = v; }
                );

            DisplayProperty("Investigate Button Text",
                delegate () { return gp.inventoryOverstockInvestigateButtonText; },
                delegate (string v) { gp.inventoryOverstockInvestigateButtonText = v; }
                );

            DisplayProperty("Unplug Shelf Text",
                delegate () { return gp.inventoryOverstockUnplugShelf; },
                delegate (string v) { gp.inventoryOverstockUnplugShelf = v; }
                );

            DisplayProperty("Unplug Shelf Action Text",
                delegate () { return gp.inventoryOverstockUnplugShelfAction; },
                delegate (string v) { gp.inventoryOverstockUnplugShelfAction = v; }
                );

            DisplayProperty("Unplug Feedback",
                delegate () { return gp.inventoryOverstockUnplugFeedback; },
                delegate (string v) { gp.inventoryOverstockUnplugFeedback = v; }
                );

            DisplayProperty("Make Label Text",
                delegate () { return gp.inventoryOverstockMakeLabel; },
                delegate (string v) { gp.inventoryOverstockMakeLabel = v; }
                );

            DisplayProperty("Make Label Action Text",
                delegate () { return gp.inventoryOverstockMakeLabelAction; },
                delegate (string v) { gp.inventoryOverstockMakeLabelAction = v; }
                );

            DisplayProperty("Make Label Feedback",
                delegate () { return gp.inventoryOverstockMakeLabelFeedback; },
                delegate (string v) { gp.inventoryOverstockMakeLabelFeedback = v; }
                );

            DisplayProperty("Should Bin Feedback",
                delegate () { return gp.inventoryOverstockShouldBinFeedback; },
                delegate (string v) { gp.inventoryOverstockShouldBinFeedback = v; }
                );

            DisplayProperty("Should Not Bin Feedback",
                delegate () { return gp.inventoryOverstockShouldNotBinFeedback; },
                delegate (string v) { gp.inventoryOverstockShouldNotBinFeedback = v; }
            );

            DisplayProperty("Fix Clock Length",
                delegate () { return gp.inventoryOverstockFixLength; },
                delegate (float v) { gp.inventoryOverstockFixLength = v; }
                );

            DisplayProperty("Fix Clock Length (OoS)",
                delegate () { return gp.inventoryOverstockFixOutOfSequenceLength; },
                delegate (float v) { gp.inventoryOverstockFixOutOfSequenceLength = v; }
                );

            DisplayProperty("Place Bin Length",
                delegate () { return gp.inventoryOverstockPlaceBinLength; },
                delegate (float v) { gp.inventoryOverstockPlaceBinLength = v; }
                );

            DisplayProperty("Place Bin Action Text",
                delegate () { return gp.inventoryOverstockPlaceAction; },
                delegate (string v) { gp.inventoryOverstockPlaceAction = v; }
                );

            DisplayProperty("Return Bin Button",
                delegate () { return gp.inventoryOverstockReturnToBinButtonText; },
                delegate (string v) { gp.inventoryOverstockReturnToBinButtonText = v; }
                );

            DisplayProperty("Return Bin Action",
                delegate () { return gp.inventoryOverstockReturnToBinActionText; },
                delegate (string v) { gp.inventoryOverstockReturnToBinActionText = v; }
                );

            DisplayProperty("Return Bin Length",
                delegate () { return gp.inventoryOverstockReturnToBinLength; },
                delegate (float v) { gp.inventoryOverstockReturnToBinLength = v; }
                );

            DisplayProperty("Place Cart Text",
                delegate () { return gp.overstockPlaceCartText; },
                delegate (string v) { gp.overstockPlaceCartText = v; }
                );

            DisplayProperty("Place Cart Length",
                delegate () { return gp.overstockPlaceCartLength; },
                delegate (float v) { gp.overstockPlaceCartLength = v; }
                );

            AddSpace();
        }

        // Go Backs

        toggle = DisplayHeader("Go Backs");

        // Three rows, with one float length and two strings for the go-backs task.
        if (toggle)
        {
            DisplayProperty("Length",
                delegate () { return gp.goBacksLength; },
                delegate (float v) { gp.goBacksLength = v; }
                );

            DisplayProperty("Button Text",
                delegate () { return gp.goBacksButtonText; },
                delegate (string v) { gp.goBacksButtonText = v; }
                );

            DisplayProperty("Action Text",
                delegate () { return gp.goBacksActionText; },
                delegate (string v) { gp.goBacksActionText = v; }
                );

            AddSpace();
        }


        // Curve Ball - General

        toggle = DisplayHeader("General Curve Ball");

        // Curveball timing values here (delays, check rate, cooldown and lunch times) are ints,
        // while None Chance is a float.
        if (toggle)
        {
            DisplayProperty("New Day Delay",
                delegate () { return gp.curveBallNewDayDelay; },
                delegate (int v) { gp.curveBallNewDayDelay = v; }
                );


            DisplayProperty("Check Time Rate",
                delegate () { return gp.curveBallCheckTimeRate; },
                delegate (int v) { gp.curveBallCheckTimeRate = v; }
                );

            DisplayProperty("Cooldown",
                delegate () { return gp.curveBallCooldown; },
                delegate (int v) { gp.curveBallCooldown = v; }
                );

            DisplayProperty("None Chance",
                delegate () { return gp.curveBallNoneChance; },
                delegate (float v) { gp.curveBallNoneChance = v; }
                );

            DisplayProperty("Lunch End Time",
                delegate () { return gp.curveBallLunchEndTime; },
                delegate (int v) { gp.curveBallLunchEndTime = v; }
                );

            DisplayProperty("Lunch Delay",
                delegate () { return gp.curveBallLunchDelay; },
                delegate (int v) { gp.curveBallLunchDelay = v; }
                );

            AddSpace();
        }


        // Curve Ball - Spill

        toggle = DisplayHeader("Spill Curve Ball");

        // Spill clock, immunity and auto-fail times are ints; the chance, guard acceleration and
        // clean length are floats.
        if (toggle)
        {
            DisplayProperty("Chance",
                delegate () { return gp.spillChance; },
                delegate (float v) { gp.spillChance = v; }
                );

            DisplayProperty("Guard Button Text",
                delegate () { return gp.spillGuardButtonText; },
                delegate (string v) { gp.spillGuardButtonText = v; }
                );

            DisplayProperty("Guard Action Text",
                delegate () { return gp.spillGuardActionText; },
                delegate (string v) { gp.spillGuardActionText = v; }
                );

            DisplayProperty("Clean Button Text",
                delegate () { return gp.spillCleanButtonText; },
                delegate (string v) { gp.spillCleanButtonText = v; }
                );

            DisplayProperty("Clean Action Text",
                delegate () { return gp.spillCleanActionText; },
                delegate (string v) { gp.spillCleanActionText = v; }
            );

            DisplayProperty("Guard Clock Time",
                delegate () { return gp.spillGuardClockTime; },
                delegate (int v) { gp.spillGuardClockTime = v; }
                );

            DisplayProperty("Guard Accel",
                delegate () { return gp.spillGuardAccel; },
                delegate (float v) { gp.spillGuardAccel = v; }
                );

            DisplayProperty("Clean Clock Time",
                delegate () { return gp.spillCleanClockTime; },
                delegate (int v) { gp.spillCleanClockTime = v; }
                );

            DisplayProperty("Clean Length",
                delegate () { return gp.spillCleanLength; },
                delegate (float v) { gp.spillCleanLength = v; }
                );

            DisplayProperty("Immunity Time",
                delegate () { return gp.spillImmunityTime; },
                delegate (int v) { gp.spillImmunityTime = v; }
                );

            DisplayProperty("Auto Fail Time",
                delegate () { return gp.spillAutoFailTime; },
                delegate (int v) { gp.spillAutoFailTime = v; }
                );

            AddSpace();
        }


        // Curve Ball - Code White

        toggle = DisplayHeader("Code White Curve Ball");

        // Code White has a float chance and length, an int clock time, and two strings.
        if (toggle)
        {
            DisplayProperty("Chance",
                delegate () { return gp.codeWhiteChance; },
                delegate (float v) { gp.codeWhiteChance = v; }
                );

            DisplayProperty("Assist Button Text",
                delegate () { return gp.codeWhiteAssistButtonText; },
                delegate (string v) { gp.codeWhiteAssistButtonText = v; }
                );

            DisplayProperty("Assist Action Text",
                delegate () { return gp.codeWhiteAssistActionText; },
                delegate (string v) { gp.codeWhiteAssistActionText = v; }
                );

            DisplayProperty("Assist Clock Time",
                delegate () { return gp.codeWhiteClockTime; },
                delegate (int v) { gp.codeWhiteClockTime = v; }
                );

            DisplayProperty("Assist Length",
                delegate () { return gp.codeWhiteLength; },
                delegate (float v) { gp.codeWhiteLength = v; }
                );

            AddSpace();
        }

        // Curve Ball - Merchandising Event

        toggle = DisplayHeader("Merchandising Event");

        // Merchandising event values have no chance row here: one int clock time, one float length
        // and two strings.
        if (toggle)
        {
            DisplayProperty("Stock Clock Time",
                delegate () { return gp.merchandisingStockClockTime; },
                delegate (int v) { gp.merchandisingStockClockTime = v; }
                );

            DisplayProperty("Stock Length",
                delegate () { return gp.merchandisingStockLength; },
                delegate (float v) { gp.merchandisingStockLength = v; }
                );

            DisplayProperty("Stock Button Text",
                delegate () { return gp.merchandisingStockButtonText; },
                delegate (string v) { gp.merchandisingStockButtonText = v; }
                );

            DisplayProperty("Stock Action Text",
                delegate () { return gp.merchandisingStockActionText; },
                delegate (string v) { gp.merchandisingStockActionText = v; }
                );

            AddSpace();
        }

        // Bin Display Names

        toggle = DisplayHeader("Bin Display Names");

        // Display names for the four bin categories; each edit replaces the string in gp directly.
        if (toggle)
        {
            DisplayProperty("Grocery",
                delegate () { return gp.binDisplayNameGrocery; },
                delegate (string v) { gp.binDisplayNameGrocery = v; }
                );

            DisplayProperty("Lawn",
                delegate () { return gp.binDisplayNameLawn; },
                delegate (string v) { gp.binDisplayNameLawn = v; }
                );

            DisplayProperty("Electronics",
                delegate () { return gp.binDisplayNameElectronics; },
                delegate (string v) { gp.binDisplayNameElectronics = v; }
                );

            DisplayProperty("Apparel",
                delegate () { return gp.binDisplayNameApparel; },
                delegate (string v) { gp.binDisplayNameApparel = v; }
                );

            AddSpace();
        }


        // New Role Profile data

        foreach (GameProperties.DepartmentProperties dp in gp.departmentProperties.Values)
        {
            // Adds one collapsible block per department, in the order departmentProperties.Values
            // enumerates them. Each block's header label contains displayName, so each department
            // keeps its own open state.
            DisplayDepartment(dp);
        }

    }

    /// <summary>
    /// Draws one department's block: a top header, two lunch rows, two indented sub-groups (task
    /// times and ASM notes) with their own headers, then the department's task scores. The
    /// sub-groups and the task scores appear only while the department header is open.
    /// </summary>
    void DisplayDepartment(GameProperties.DepartmentProperties departmentProperties)
    {
        // The initial true is never read; the next line replaces it with DisplayHeader's result.
        bool toggle = true;

        toggle = DisplayHeader($"Department Properties - {departmentProperties.displayName}");

        if (toggle)
        {
            // The indent of 40 is passed to the two nested headers and their rows. The Lunch Time
            // rows and the department's task scores are drawn without it.
            int indent = 40;

            // These closures capture the departmentProperties parameter, so each department's rows
            // write to that department's own object.
            DisplayProperty("Lunch Time",
                delegate () { return departmentProperties.lunchTime; },
                delegate (int v) { departmentProperties.lunchTime = v; }
                );

            DisplayProperty("Lunch Register Time",
                delegate () { return departmentProperties.lunchRegisterTime; },
                delegate (int v) { departmentProperties.lunchRegisterTime = v; }
                );


            // A nested header is drawn only while the department header is open, but its state is
            // kept under its own label. Reopening the department therefore restores the nested
            // groups as they were.
            toggle = DisplayHeader($"Task Times - {departmentProperties.displayName}", indent);

            if (toggle)
            {
                // The closures below capture t itself; they do not read
                // departmentProperties.departmentTaskTimes again on each get or set.
                var t = departmentProperties.departmentTaskTimes;

                // Labels in this sub-group are the raw field names; all values are ints drawn with
                // the shared indent.
                DisplayProperty("fillOutClockTime",
                    delegate () { return t.fillOutClockTime; },
                    delegate (int v) { t.fillOutClockTime = v; },
                    indent
                );



                DisplayProperty("changePriceClockTime",
                    delegate () { return t.changePriceClockTime; },
                    delegate (int v) { t.changePriceClockTime = v; },
                    indent
                );



                DisplayProperty("stockPicksStockTime",
                    delegate () { return t.stockPicksStockTime; },
                    delegate (int v) { t.stockPicksStockTime = v; },
                    indent
                );



                DisplayProperty("stockPicksStockPenaltyTime",
                    delegate () { return t.stockPicksStockPenaltyTime; },
                    delegate (int v) { t.stockPicksStockPenaltyTime = v; },
                    indent
                );



                DisplayProperty("capBinMoveTime",
                    delegate () { return t.capBinMoveTime; },
                    delegate (int v) { t.capBinMoveTime = v; },
                    indent
                );



                DisplayProperty("capBinOutOfSequenceMoveTime",
                    delegate () { return t.capBinOutOfSequenceMoveTime; },
                    delegate (int v) { t.capBinOutOfSequenceMoveTime = v; },
                    indent
                );



                DisplayProperty("capBinOutOfSequenceLeaveTime",
                    delegate () { return t.capBinOutOfSequenceLeaveTime; },
                    delegate (int v) { t.capBinOutOfSequenceLeaveTime = v; },
                    indent
                );



                DisplayProperty("sectionWorkClockTime",
                    delegate () { return t.sectionWorkClockTime; },
                    delegate (int v) { t.sectionWorkClockTime = v; },
                    indent
                );



                DisplayProperty("scanFeaturesClockTime",
                    delegate () { return t.scanFeaturesClockTime; },
                    delegate (int v) { t.scanFeaturesClockTime = v; },
                    indent
                );



                DisplayProperty("inventoryOverstockFixClockTime",
                    delegate () { return t.inventoryOverstockFixClockTime; },
                    delegate (int v) { t.inventoryOverstockFixClockTime = v; },
                    indent
                );



                DisplayProperty("inventoryOverstockPlaceBinClockTime",
                    delegate () { return t.inventoryOverstockPlaceBinClockTime; },
                    delegate (int v) { t.inventoryOverstockPlaceBinClockTime = v; },
                    indent
                );



                DisplayProperty("inventoryOverstockReturnToBinClockTime",
                    delegate () { return t.inventoryOverstockReturnToBinClockTime; },
                    delegate (int v) { t.inventoryOverstockReturnToBinClockTime = v; },
                    indent
                );



                DisplayProperty("overstockPlaceCartTime",
                    delegate () { return t.overstockPlaceCartTime; },
                    delegate (int v) { t.overstockPlaceCartTime = v; },
                    indent
                );

                DisplayProperty("goBacksClockTime",
                    delegate () { return t.goBacksClockTime; },
                    delegate (int v) { t.goBacksClockTime = v; },
                    indent
                );
                // The gap item is drawn with no indent; only rows and headers are shifted.
                AddSpace();
            }

            toggle = DisplayHeader($"ASM Notes - {departmentProperties.displayName}", indent);

            if (toggle)
            {
                // n works like t above: the rows use this captured local.
                var n = departmentProperties.asmNoteProperties;

                DisplayProperty("New Day Delay",
                    delegate () { return n.asmNoteNewDayDelay; },
                    delegate (int v) { n.asmNoteNewDayDelay = v; },
                    indent);

                DisplayProperty("Lunch Delay",
                    delegate () { return n.asmNoteLunchDelay; },
                    delegate (int v) { n.asmNoteLunchDelay = v; },
                    indent);

                DisplayProperty("Check Time Rate",
                    delegate () { return n.asmNoteCheckTimeRate; },
                    delegate (int v) { n.asmNoteCheckTimeRate = v; },
                    indent);


                // The two chance values are the only float rows in this sub-group; every other ASM
                // note value is an int.
                DisplayProperty("Chance",
                    delegate () { return n.asmNoteChance; },
                    delegate (float v) { n.asmNoteChance = v;},
                    indent);

                DisplayProperty("Chance (After Lunch)",
                    delegate () { return n.asmNoteChanceAfterLunch; },
                    delegate (float v) { n.asmNoteChanceAfterLunch = v;},
                    indent);

                DisplayProperty("New Note Delay",
                    delegate () { return n.asmNoteNewNoteDelay; },
                    delegate (int v) { n.asmNoteNewNoteDelay = v;},
                    indent);

                DisplayProperty("Cutout Time",
                    delegate () { return n.asmNoteCutoutTime; },
                    delegate (int v) { n.asmNoteCutoutTime = v;},
                    indent);

                DisplayProperty("Max",
                    delegate () { return n.asmNoteMaxCount; },
                    delegate (int v) { n.asmNoteMaxCount = v;},
                    indent);

                AddSpace();
            }

            // Closes the department block. It is passed with no indent, so it lines up with
            // top-level rows, and it is skipped when departmentTaskScores is null.
            DisplayTaskScores($"Task Scores - {departmentProperties.displayName}", departmentProperties.departmentTaskScores);
        }
    }

    /// <summary>
    /// Adds a header and, when that header is open, one int row for each score or penalty field of
    /// the given set. It is shared by the default scores and by every department, and the header
    /// label is the caller's, so each call site keeps its own open state.
    /// </summary>
    void DisplayTaskScores(string header, GameProperties.DepartmentTaskScores taskScores)
    {
        // Checked before DisplayHeader, so a null set leaves no header row and no toggleStates
        // entry.
        if (taskScores == null)
        {
            return;
        }

        var toggle = DisplayHeader(header);

        if (toggle)
        {
            // Each label names a task and a score kind (Cff, OSCA or Sales) and says whether the
            // value is a score or a penalty. The rows write ints straight into taskScores.
            DisplayProperty("CustomerInteract-CffScore",
                    delegate () { return taskScores.customerInteractCffScore;},
                    delegate (int v) { taskScores.customerInteractCffScore = v;});

            DisplayProperty("CustomerInteract-CffPenalty",
                delegate () { return taskScores.customerInteractCffPenalty;},
                delegate (int v) { taskScores.customerInteractCffPenalty = v;});

            DisplayProperty("Criminal-SalesScore",
                    delegate () { return taskScores.criminalSalesScore;},
                    delegate (int v) { taskScores.criminalSalesScore = v;});

            DisplayProperty("Criminal-SalesPenalty",
                    delegate () { return taskScores.criminalSalesPenalty;},
                    delegate (int v) { taskScores.criminalSalesPenalty = v;});

            DisplayProperty("CustDirections-CffScore",
                delegate () { return taskScores.customerDirectionsCffScore;},
                delegate (int v) { taskScores.customerDirectionsCffScore = v;});

            DisplayProperty("CustDirections-CffPenalty",
                delegate () { return taskScores.customerDirectionsCffPenalty;},
                delegate (int v) { taskScores.customerDirectionsCffPenalty = v;});

            DisplayProperty("CustShopper-CffScore",
                delegate () { return taskScores.customerPersonalShopperCffScore;},
                delegate (int v) { taskScores.customerPersonalShopperCffScore = v;});

            DisplayProperty("CustShopper-CffPenalty",
                delegate () { return taskScores.customerPersonalShopperCffPenalty;},
                delegate (int v) { taskScores.customerPersonalShopperCffPenalty = v;});

            DisplayProperty("FillOuts-OSCAScore",
                delegate () { return taskScores.fillOutOscaScore;},
                delegate (int v) { taskScores.fillOutOscaScore = v;});

            DisplayProperty("FillOuts-SalesScore",
                delegate () { return taskScores.fillOutSalesScore;},
                delegate (int v) { taskScores.fillOutSalesScore = v;});

            DisplayProperty("ChangePrices-OSCAScore",
                delegate () { return taskScores.changePriceOscaScore;},
                delegate (int v) { taskScores.changePriceOscaScore = v;});

            DisplayProperty("ChangePrices-SalesScore",
                delegate () { return taskScores.changePriceSalesScore;},
                delegate (int v) { taskScores.changePriceSalesScore = v;});

            DisplayProperty("CapBin-OscaScore",
                    delegate () { return taskScores.capBinOscaScore;},
                    delegate (int v) { taskScores.capBinOscaScore = v;});

            DisplayProperty("CapBin-SalesScore",
                    delegate () { return taskScores.capBinSalesScore;},
                    delegate (int v) { taskScores.capBinSalesScore = v;});

            DisplayProperty("CapBin-OscaPenalty",
                delegate () { return taskScores.capBinOscaPenalty;},
                delegate (int v) { taskScores.capBinOscaPenalty = v;});

            DisplayProperty("CapBin-SalesPenalty",
                delegate () { return taskScores.capBinSalesPenalty;},
                delegate (int v) { taskScores.capBinSalesPenalty = v;});

            DisplayProperty("StockPicks-OscaScore",
                delegate () { return taskScores.stockPicksOscaScore;},
                delegate (int v) { taskScores.stockPicksOscaScore = v;});

            DisplayProperty("StockPicks-SalesScore",
                delegate () { return taskScores.stockPicksSalesScore;},
                delegate (int v) { taskScores.stockPicksSalesScore = v;});

            DisplayProperty("StockPicks-OscaPenalty",
                delegate () { return taskScores.stockPicksOscaPenalty;},
                delegate (int v) { taskScores.stockPicksOscaPenalty = v;});

            DisplayProperty("StockPicks-SalesPenalty",
                delegate () { return taskScores.stockPicksSalesPenalty;},
                delegate (int v) { taskScores.stockPicksSalesPenalty = v;});

            DisplayProperty("SectionWork-OscaScore",
                    delegate () { return taskScores.sectionWorkOscaScore;},
                    delegate (int v) { taskScores.sectionWorkOscaScore = v;});

            DisplayProperty("ScanFeatures-OscaScore",
                    delegate () { return taskScores.scanFeaturesOscaScore;},
                    delegate (int v) { taskScores.scanFeaturesOscaScore = v;});

            DisplayProperty("InventoryOverstock-OscaScore",
                    delegate () { return taskScores.inventoryOverstockOscaScore;},
                    delegate (int v) { taskScores.inventoryOverstockOscaScore = v;});

            DisplayProperty("InventoryOverstock-SalesScore",
                    delegate () { return taskScores.inventoryOverstockSalesScore;},
                    delegate (int v) { taskScores.inventoryOverstockSalesScore = v;});

            DisplayProperty("InventoryOverstock-OscaPenalty",
                    delegate () { return taskScores.inventoryOverstockOscaPenalty;},
                    delegate (int v) { taskScores.inventoryOverstockOscaPenalty = v;});

            DisplayProperty("InventoryOverstock-SalesPenalty",
                    delegate () { return taskScores.inventoryOverstockSalesPenalty;},
                    delegate (int v) { taskScores.inventoryOverstockSalesPenalty = v;});

            DisplayProperty("GoBacks-OscaScore",
                    delegate () { return taskScores.goBacksOscaScore;},
                    delegate (int v) { taskScores.goBacksOscaScore = v;});

            DisplayProperty("GoBacks-SalesScore",
                    delegate () { return taskScores.goBacksSalesScore;},
                    delegate (int v) { taskScores.goBacksSalesScore = v;});

            DisplayProperty("ProcessCvp-OscaScore",
                    delegate () { return taskScores.processCvpOscaScore;},
                    delegate (int v) { taskScores.processCvpOscaScore = v;});

            DisplayProperty("ProcessCvp-SalesScore",
                    delegate () { return taskScores.processCvpSalesScore;},
                    delegate (int v) { taskScores.processCvpSalesScore = v;});

            DisplayProperty("Spill-CffScore",
                    delegate () { return taskScores.spillCffScore;},
                    delegate (int v) { taskScores.spillCffScore = v;});

            DisplayProperty("Spill-CffPenalty",
                delegate () { return taskScores.spillCffPenalty;},
                delegate (int v) { taskScores.spillCffPenalty = v;});

            DisplayProperty("CodeWhite-CffScore",
                delegate () { return taskScores.codeWhiteCffScore;},
                delegate (int v) { taskScores.codeWhiteCffScore = v;});

            // The CodeWhite-CffPenalty row edits the field codeWhiteTimerCffPenalty.
            DisplayProperty("CodeWhite-CffPenalty",
                    delegate () { return taskScores.codeWhiteTimerCffPenalty;},
                    delegate (int v) { taskScores.codeWhiteTimerCffPenalty = v;});

            DisplayProperty("LargeItem-CffScore",
                    delegate () { return taskScores.largeItemCffScore;},
                    delegate (int v) { taskScores.largeItemCffScore = v;});

            DisplayProperty("LargeItem-CffPenalty",
                    delegate () { return taskScores.largeItemCffPenalty;},
                    delegate (int v) { taskScores.largeItemCffPenalty = v;});
        }

    }

    /// <summary>
    /// Hides the panel the same way Start does. The pools are not cleared here, so the rows from
    /// the last Refresh stay until the next Open rebuilds them.
    /// </summary>
    [ContextMenu("Close")]
    public void Close()
    {
        root.SetActive(false);
        buttonRoot.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only drawing an item from the spaces pool matters; the returned object is not kept.
    /// </summary>
    private void AddSpace()
    {
        spaces.Get();

    }

    /// <summary>
    /// Draws a header row and returns whether its group is open. Example: on the first Refresh,
    /// DisplayHeader("Scores") stores false and returns false, so Refresh skips the six score rows.
    /// After OnToggleHeader("Scores", true), the rebuild returns true and those rows are drawn.
    /// </summary>
    private bool DisplayHeader(string headerLabel, int indent = 0)
    {
        var header = headers.Get<DebugHeader>();

        bool toggled = false;

        // resurrect prestates
        if (!toggleStates.ContainsKey(headerLabel))
        {
            // The first time a label is seen, false is stored so the entry exists for later
            // lookups and the group starts closed.
            toggleStates[headerLabel] = toggled;
        }
        else
        {
            toggled = toggleStates[headerLabel];
        }

        // The header receives this panel along with its label and current state. OnToggleHeader
        // takes a label and a state to update toggleStates.
        header.SetUp(headerLabel, toggled, this);

        // An indent of 0 means no DebugIndent is drawn for this header.
        if (indent != 0)
        {
            DebugIndent spacer = indentPopulator.Get<DebugIndent>();

            spacer.Setup(indent, header.transform);
        }

        // Callers use the return value to decide whether to emit the group's rows.
        return toggled;
    }

    /// <summary>
    /// Stores a header's new state under its label and rebuilds everything, so the rows of the
    /// opened or closed group appear or disappear in the next pass. Any label is accepted; an
    /// unknown one just adds a new entry.
    /// </summary>
    public void OnToggleHeader(string header, bool toggled)
    {
        toggleStates[header] = toggled;
        Refresh();
    }

    /// <summary>
    /// Draws an int row from intProperties and hands it the label and both delegates. The row holds
    /// the delegates, so reads and writes happen through them against the captured object.
    /// </summary>
    private void DisplayProperty(string label, 
                                    DebugGameProperty<int>.GetValue getValue, 
                                    DebugGameProperty<int>.SetValue setValue,
                                     int indent = 0)
    {
        DebugGameIntProperty intProperty = intProperties.Get<DebugGameIntProperty>();
        intProperty.SetUp(label, getValue, setValue);

        // The indent is applied with a DebugIndent set up against the row's transform.
        // DisplayHeader and all three DisplayProperty overloads share this step.
        if (indent != 0)
        {
            DebugIndent spacer = indentPopulator.Get<DebugIndent>();

            spacer.Setup(indent, intProperty.transform);
        }
    }

    /// <summary>
    /// Float counterpart of the int overload, drawing its row from floatProperties; it is chosen
    /// whenever the setter takes a float.
    /// </summary>
    private void DisplayProperty(string label, 
                                    DebugGameProperty<float>.GetValue getValue, 
                                    DebugGameProperty<float>.SetValue setValue,
                                     int indent = 0)
    {
        DebugGameFloatProperty floatProperty = floatProperties.Get<DebugGameFloatProperty>();
        floatProperty.SetUp(label, getValue, setValue);

        if (indent != 0)
        {
            DebugIndent spacer = indentPopulator.Get<DebugIndent>();

            spacer.Setup(indent, floatProperty.transform);
        }
    }

    /// <summary>
    /// String counterpart, drawing from stringProperties; it is chosen whenever the setter takes a
    /// string.
    /// </summary>
    private void DisplayProperty(string label, 
                                    DebugGameProperty<string>.GetValue getValue, 
                                    DebugGameProperty<string>.SetValue setValue,
                                     int indent = 0)
    {
        DebugGameStringProperty stringProperty = stringProperties.Get<DebugGameStringProperty>();
        stringProperty.SetUp(label, getValue, setValue);

        if (indent != 0)
        {
            DebugIndent spacer = indentPopulator.Get<DebugIndent>();

            spacer.Setup(indent, stringProperty.transform);
        }
    }


    /// <summary>
    /// Passes straight through to GameTimeController.ResetTime and leaves the panel open.
    /// </summary>
    public void ResetTime()
    {
        GameController.Instance.GameTimeController.ResetTime();
    }

    public void SetTime1150()
    {
        // The argument is 11 * 60 + 50 = 710, eleven hours and fifty minutes counted in minutes,
        // matching the method's name.
        GameController.Instance.GameTimeController.SetTime(11 * 60 + 50);
    }

    /// <summary>
    /// Ends the game day through GameTime.End, then hides the panel.
    /// </summary>
    public void EndDay()
    {
        GameTime.End();
        Close();
    }

    public void SpawnTestCharacter()
    {
        if (null != prefab)
        {
            // Spawns at a random point from spawnArea with no rotation and no parent; each call
            // adds another character.
            Instantiate(prefab, MathUtil.RandomPointWithinArea(spawnArea), Quaternion.identity);
        }
    }

    public void SpawnCustomer()
    {
        GameSceneManager.Instance.SpawnTestCustomer();
    }

    /// <summary>
    /// Writes GameProperties.ToJson to a fixed file name under Application.dataPath, so every
    /// export targets the same path. That path is the project's Assets folder in the editor and the
    /// player's data folder in builds.
    /// </summary>
    public void ExportJson()
    {
        FileIO.WriteToFile(FileIO.UseSpecificDirectory(Application.dataPath, "gameProperties.json"), GameProperties.Instance.ToJson());
    }


    public void OpenSceneSelect()
    {
        // Shows the scene picker; GoToScene or CancelSceneChange hides it again.
        sceneSelectRoot.SetActive(true);
    }

    public void OnSceneDropdownChanged()
    {
        // Stores the dropdown's option index in the static sceneSelected for GoToScene to use.
        sceneSelected = sceneDropDown.value;
    }

    public void GoToScene()
    {
        // The stored index is cast straight to GameScene, so dropdown option N selects the
        // GameScene whose numeric value is N. The picker is hidden after the call.
        GameController.Instance.GoToGameScene((GameScene)sceneSelected, true);
        sceneSelectRoot.SetActive(false);
    }

    public void CancelSceneChange()
    {
        sceneSelectRoot.SetActive(false);
    }


    public void ResetGame()
    {
        // Body data and department are both read from the current profile before StartNewGame
        // runs, so the new game starts with the same character and department.
        var profile = GameController.Instance.GameProfile;

        GameController.Instance.StartNewGame(profile.playerBodyData, profile.managingDepartment, false);

    }

    public void SaveGame()
    {
        // Nothing is written here; the method only marks the profile dirty through GameController.
        GameController.Instance.MarkGameProfileDirty();
    }

    public void TriggerSpill()
    {
        // Switches the curve-ball controller to its spill curveball, then hides the panel.
        ChangeToCurveball(GameController.Instance.CurveBallController.SpillCurveBall);
        Close();
    }

    public void TriggerCodeWhite()
    {
        ChangeToCurveball(GameController.Instance.CurveBallController.CodeWhiteCurveBall);
        Close();   
    }

    public void TriggerCriminal()
    {
        // Criminals are created through GameSceneManager rather than the curve-ball controller,
        // unlike the other trigger actions.
        GameSceneManager.Instance.CreateCriminal();
        Close();
    }

    public void TriggerLargeItem()
    {
        ChangeToCurveball(GameController.Instance.CurveBallController.LargeItemCurveBall);
        Close();
    }

    /// <summary>
    /// Unlike the trigger actions above, this leaves the panel open.
    /// </summary>
    public void ForceAsmNote()
    {
        GameController.Instance.CurveBallController.ForceAsmNote();
    }

    /// <summary>
    /// Shared by the spill, code white and large-item triggers; it passes the chosen curveball to
    /// the curve-ball controller.
    /// </summary>
    private void ChangeToCurveball(ACurveBallBase curveBall)
    {
        GameController.Instance.CurveBallController.ChangeToCurveBall(curveBall);
    }


    public void OpenGameProfile()
    {
        gameProfileRoot.SetActive(true);

        // Newtonsoft.Json serializes the whole profile with indentation. The text is a snapshot
        // taken at this call and is not updated while the view stays open.
        string json = JsonConvert.SerializeObject(GameController.Instance.GameProfile, Formatting.Indented);

        gameProfileText.text = json;
    }

    public void CloseGameProfile()
    {
        gameProfileRoot.SetActive(false);
    }

    public void OpenLogs()
    {
        logsRoot.SetActive(true);

        // Each log entry becomes one line of the text, in list order; an empty list leaves the
        // text empty.
        var sb = new StringBuilder();
        var l = GameController.Instance.GameProfile.logs;

        foreach (var log in l)
        {
            sb.AppendLine(log);
        }
        logsText.text = sb.ToString();
    }


    public void CloseLogs()
    {
        logsRoot.SetActive(false);
    }


    /// <summary>
    /// Marks every outstanding daily task finished and reports each one to GameController. It
    /// handles overstock carts, stock picks, ASM tasks, scene sections, backstock sections and
    /// storefront aisles, then the department data lists through the FinishTasks overloads. Each
    /// completed item produces one FinishedTask call with its task type.
    /// </summary>
    public void FinishAllTasks()
    {
        GameController gameController = GameController.Instance;
        GameSceneManager gameSceneManager = GameSceneManager.Instance;
        StoreData.StoreDepartmentData dd = gameController.GetDepartmentData();

        var carts = gameController.GameProfile.overstockCarts;

        // Removes carts from the front one at a time, reporting one InventoryOverstock completion
        // per cart. Unlike FinishBackRoom, the cart's reason is not checked.
        while (carts.Count != 0)
        {
            carts.RemoveAt(0);
            gameController.FinishedTask(DailyTaskType.InventoryOverstock, true);
        }

        // The count is read before CartData.Empty, so the number of StockPicks completions equals
        // the picks present at the start. For example, 3 picks give 3 calls, and then the cart
        // data is emptied.
        int numPicks = gameController.CartData.Count;

        for (int i = 0; i < numPicks; ++i)
        {
            gameController.FinishedTask(DailyTaskType.StockPicks, true);
        }

        gameController.CartData.Empty();

        if (numPicks > 0)
        {
            // The event is sent only when there were picks to clear.
            gameController.EventManager.SendEvent("ctc");
        }

        // cannot end if there are activeAsmTasks
        while (gameController.GameProfile.activeAsmTasks.Count > 0)
        {
            // Always passes element 0, so the loop ends only once FinishedAsmTask has removed that
            // task from activeAsmTasks.
            gameController.FinishedAsmTask(gameController.GameProfile.activeAsmTasks[0]);
        }

        var sections = gameSceneManager.Sections;

        foreach (var section in sections)
        {
            // Sections with no StoreSectionInfo are skipped; the sales-floor check below reads
            // that info and needs it.
            if (section.StoreSectionInfo == null)
            {
                continue;
            }

            // Each flag is cleared before its completion is reported, one FinishedTask call per
            // flag that was set.
            if (section.NeedsChangePrice)
            {
                section.NeedsChangePrice = false;
                gameController.FinishedTask(DailyTaskType.PriceChanges, true);
            }

            if (section.NeedsSectionWork)
            {
                section.NeedsSectionWork = false;
                gameController.FinishedTask(DailyTaskType.SectionWork, true);
            }

            if (section.NeedsFeaturesScanned)
            {
                section.NeedsFeaturesScanned = false;
                
                gameController.FinishedTask(DailyTaskType.ScanFeatures, true);
            }

            // Sales-floor work is finished through the scene section itself rather than through
            // FinishedTask.
            if (section.StoreSectionInfo.HasSalesFloorTask)
            {
                section.FinishedSalesFloorTask();
            }
        }

        var backSections = gameSceneManager.BackstockSections;

        foreach (var backSection in backSections)
        {
            if (backSection.SectionInfo != null)
            {
                if (backSection.SectionInfo.NeedsCapBin)
                {
                    backSection.SectionInfo.RemoveCapBinData();
                    gameController.FinishedTask(DailyTaskType.CapBins, true);

                    // NeedsScan is cleared only when a cap bin was removed; sections without
                    // cap-bin data keep their scan flag.
                    backSection.NeedsScan = false;
                }

                if (backSection.SectionInfo.HasSalesFloorTask)
                {
                    backSection.FinishedSalesFloorTask();
                }
            }
        }


        var storeFrontAisles = gameSceneManager.StoreFrontAisles;

        foreach (var aisle in storeFrontAisles)
        {
            if (aisle.AisleData == null)
            {
                continue;
            }

            if (aisle.NeedsFillout)
            {
                aisle.DoFillout();
                // Scene aisles use DoFillout and a three-argument FinishedTask. The data-level
                // pass further down uses Clean and the two-argument form.
                gameController.FinishedTask(DailyTaskType.Fillouts, true, true);
            }
        }

        // Each department data list goes to the FinishTasks overload that matches its element
        // type, and each reports every flag still set in that data.
        FinishTasks(dd.frontSections, gameController);
        FinishTasks(dd.endcaps, gameController);
        FinishTasks(dd.features, gameController);
        FinishTasks(dd.bins, gameController);
        FinishTasks(dd.aisles, gameController);
        FinishTasks(dd.plants, gameController);
        FinishTasks(dd.displays, gameController);
    }

    /// <summary>
    /// Clears the back-room work. Overstocked carts are removed and reported, while missing-label
    /// and plugged carts are flagged for investigation and kept. Cart objects in the scene are then
    /// placed according to their reason. Finally, each bin with cap-bin data is either cleared or
    /// moved to a cart, reported, and its scene section refreshed.
    /// </summary>
    public void FinishBackRoom()
    {
        GameController gameController = GameController.Instance;
        GameSceneManager gameSceneManager = GameSceneManager.Instance;
        var dd = gameController.GetDepartmentData();

        // A copy is iterated so that carts can be removed from the profile's list inside the loop.
        List<OverstockCartData> removeCarts = new List<OverstockCartData>(gameController.GameProfile.overstockCarts);

        foreach (var cart in removeCarts)
        {
            // Only the three listed reasons are handled; a cart with any other reason is left
            // unchanged here.
            switch (cart.reason)
            {
                case InventoryOverstockReason.Overstocked:
                    gameController.GameProfile.overstockCarts.Remove(cart);
                    gameController.FinishedTask(DailyTaskType.InventoryOverstock, true, true);
                    break;
                case InventoryOverstockReason.MissingLabel:
                case InventoryOverstockReason.Plugged:
                    // These carts stay in overstockCarts; they are only marked to start
                    // investigating, and the event is sent once per such cart.
                    cart.startInvestigating = true;
                    gameController.EventManager.SendEvent("ctc");
                    break;
            }
        }

        // Unity's FindObjectsOfType returns the loaded, active OverstockCart objects; each is
        // placed by the reason stored in its Data.
        var oversocks = FindObjectsOfType<OverstockCart>();

        foreach (var os in oversocks)
        {
            if (os.Data.reason == InventoryOverstockReason.Overstocked)
            {
                os.PlaceInBin();
            }
            else
            {
                os.PlaceInCart();
            }
        }


        // Drains the copy taken at the start, making one InventoryOverstock FinishedTask call for
        // each cart it holds.
        while (removeCarts.Count != 0)
        {
            removeCarts.RemoveAt(0);
            gameController.FinishedTask(DailyTaskType.InventoryOverstock, true);
        }

        var bins = dd.bins;

        foreach (var bin in bins)
        {
            if (bin.capBinData != null)
            {
                var cbd = bin.capBinData;

                // A bin flagged ShouldBeBinned just loses its cap-bin data. Any other bin has its
                // boxes set to 0 and is passed to TransferToCart.
                if (cbd.ShouldBeBinned)
                {
                    bin.RemoveCapBinData();
                }
                else
                {
                    bin.boxes = 0;
                    gameController.TransferToCart(bin);
                }

                // Reported once per bin that had cap-bin data, whichever branch it took, and each
                // report is followed by the event.
                gameController.FinishedTask(DailyTaskType.CapBins, true, true);
                gameController.EventManager.SendEvent("ctc");

                var backStockSection = gameSceneManager.GetBackStockSection(bin.id);

                // A bin may have no scene section; when one exists, the scan flag is cleared and
                // the boxes are refreshed after the data has already changed.
                if (null != backStockSection)
                {
                    backStockSection.NeedsScan = false;
                    backStockSection.RefreshBoxes();
                }
            }
        }
    }

    /// <summary>
    /// Handles store sections at the data level. Each set flag is cleared and then reported, and
    /// the sales-floor task is handed to GameController.FinishedSalesFloorTask. A section with all
    /// four flags set plus a sales-floor task gives four FinishedTask calls and one
    /// FinishedSalesFloorTask call.
    /// </summary>
    private void FinishTasks(IEnumerable<StoreSectionInfo> sections, GameController gameController)
    {
        foreach (var section in sections)
        {
            if (section.needsChangePrice)
            {
                section.needsChangePrice = false;
                gameController.FinishedTask(DailyTaskType.PriceChanges, true);
            }

            if (section.needsSectionReview)
            {
                section.needsSectionReview = false;
                gameController.FinishedTask(DailyTaskType.SectionWork, true);
            }

            if (section.needsFeaturesScanned)
            {
                section.needsFeaturesScanned = false;
                gameController.FinishedTask(DailyTaskType.ScanFeatures, true);
            }

            if (section.HasSalesFloorTask)
            {
                gameController.FinishedSalesFloorTask(section);
            }

            if (section.needsProcessCvp)
            {
                section.needsProcessCvp = false;
                // Process CVP is the only task in this overload reported with the three-argument
                // form.
                gameController.FinishedTask(DailyTaskType.ProcessCVP, true, true);
            }
        }
    }

    /// <summary>
    /// Backstock sections at the data level: any present cap-bin data is removed and reported once,
    /// and sales-floor tasks are handed to GameController.
    /// </summary>
    private void FinishTasks(IEnumerable<BackStockSectionInfo> sections, GameController gameController)
    {
        foreach (var section in sections)
        {
            if (section.capBinData != null)
            {
                section.RemoveCapBinData();
                gameController.FinishedTask(DailyTaskType.CapBins, true);
            }

            if (section.HasSalesFloorTask)
            {
                gameController.FinishedSalesFloorTask(section);
            }
        }        
    }

    /// <summary>
    /// Aisles at the data level: each one that needs a fillout is cleaned and reported once.
    /// </summary>
    private void FinishTasks(IEnumerable<StoreFrontAisleData> aisles, GameController gameController)
    {
        foreach (var aisle in aisles)
        {
            if (aisle.NeedsFillout)
            {
                aisle.Clean();
                gameController.FinishedTask(DailyTaskType.Fillouts, true);
            }
        }
    }

    public void OnIgnoreSequenceToggle()
    {
        // Copies the checkbox into the global cheat flag; Refresh copies it the other way.
        Cheats.IgnoreSequencePenalties = ignoreSequenceToggle.isOn;
    }

    /// <summary>
    /// Raises each of the three profile scores up to its configured maximum and never lowers one.
    /// For example, with salesScoreMax 100 and a whole sales score of 72, diff is 28 and
    /// AddSalesScore(28) runs; with a score of 120, Mathf.Max gives 0 and no call is made. Each
    /// score is handled on its own.
    /// </summary>
    public void MaxScore()
    {
        int diff = 0;

        GameController gc = GameController.Instance;
        GameProperties gp = GameProperties.Instance;
        GameProfile pf = gc.GameProfile;
        
        // Mathf.Max clamps a score already above its maximum to a diff of 0, and the check below
        // then skips the Add call.
        diff = Mathf.Max(0, gp.salesScoreMax - pf.salesScore.WholeScore);

        if (diff > 0)
        {
            gc.AddSalesScore(diff);
        }

        diff = Mathf.Max(0, gp.oscaMax - pf.oscaScore.WholeScore);

        if (diff > 0)
        {
            gc.AddOscaScore(diff);
        }

        diff = Mathf.Max(0, gp.cffMax - pf.cffScore.WholeScore);

        if (diff > 0)
        {
            gc.AddCffScore(diff);
        }

    }



    public void OpenDepartments()
    {
        // Shows the department picker; PromoteToDepartment or CancelDepartments hides it again.
        departmentRoot.SetActive(true);
    }

    public void OnDepartmentChanged()
    {
        // Stores the dropdown's option index in the static departmentSelected for
        // PromoteToDepartment to use.
        departmentSelected = departmentDropDown.value;
    }

    public void PromoteToDepartment()
    {
        // Looks up the stored index in GameSettings.AvailableDepartments, promotes to that
        // department, then hides the picker.
        GameController.Instance.PromoteToDepartment(GameSettings.AvailableDepartments[departmentSelected]);
        departmentRoot.SetActive(false);
    }

    public void CancelDepartments()
    {
        departmentRoot.SetActive(false);
    }

}
