/*
 * Builds the handheld menu for one store section and shows only the tasks that section needs now.
 * Open stores the section and shows or hides each task row based on section flags, profile display
 * settings, cart contents, the section's asm task and its activity data. It then adds the embedded
 * sales floor row, opens the screen and rebuilds the layout. Most task buttons go through
 * PerformTask with a player callback and an associate callback, then close the screen. Change
 * prices goes straight to the player, and overstock and merchandising first walk the player to the
 * section.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;
using Debug = UnityEngine.Debug;

public class SectionHandheldScreen : HandheldScreen
{
    public const string HandheldName = "handheld";

    [Header("Change Prices")]
    [SerializeField] private HandheldScreenTaskDisplay changePricesTaskDisplay;

    [Header("Stock Picks")]
    [SerializeField] private HandheldScreenTaskDisplay stockPicksTaskDisplay;

    [Header("Section Work")]
    [SerializeField] private HandheldScreenTaskDisplay sectionWorkTaskDisplay;

    [Header("Scan Features")]
    [SerializeField] private HandheldScreenTaskDisplay scanFeaturesTaskDisplay;

    [Header("Investigate Overstock")]
    [SerializeField] private TextMeshProUGUI investigateOverstockButtonText;

    [SerializeField] private HandheldScreenTaskDisplay investigateOverstockTaskDisplay;

    [Header("Asm Task")]
    [SerializeField] private HandheldScreenTaskDisplay asmTaskTaskDisplay;

    [Header("Stock - Merchandising Event")]
    [SerializeField] private HandheldScreenTaskDisplay merchandisingStockTaskDisplay;

    [Header("Sales Floor Task")]
    [SerializeField] private SalesFloorTaskTaskDisplay salesFloorTaskTaskDisplay;

    [Header("Process CVP")]
    [SerializeField] private HandheldScreenTaskDisplay processCvpTaskDisplay;

    private StoreSection section;
    private AsmTask asmTask;


    public override string ScreenName => HandheldName;

    /// <summary>
    /// The embedded sales floor display is not a screen itself, so its chat bubble is returned
    /// here.
    /// </summary>
    public override void TransitionOut()
    {
        base.TransitionOut();
        salesFloorTaskTaskDisplay.TransitionOut();
    }

    public void OnChangePrices()
    {
        // Change prices has no associate option; the player task handler does it directly.
        PlayerDoChangePrices();
        Close();
    }

    private void PlayerDoChangePrices()
    {
        gameSceneManager.PlayerTaskHandler.DoChangePrices(section);
    }

    public void OnStockPicks()
    {
        gameSceneManager.PerformTask(DailyTaskType.StockPicks, PlayerDoStockPicks, AssociateDoStockPicks, section);
        Close();
    }

    private void PlayerDoStockPicks()
    {
        gameSceneManager.PlayerTaskHandler.DoStockPicks(section);
    }

    /// <summary>
    /// Each associate callback refreshes the section's indicator right after the assignment.
    /// </summary>
    private void AssociateDoStockPicks(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignTask(section, DailyTaskType.StockPicks);
        section.CheckIndicator();
    }

    public void OnSectionWork()
    {
        gameSceneManager.PerformTask(DailyTaskType.SectionWork, PlayerDoSectionWork, AssociateDoSectionWork, section);
        Close();
    }

    private void PlayerDoSectionWork()
    {
        gameSceneManager.PlayerTaskHandler.DoSectionWork(section);
    }

    private void AssociateDoSectionWork(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignTask(section, DailyTaskType.SectionWork);
        section.CheckIndicator();
    }

    public void OnScanFeatures()
    {
        gameSceneManager.PerformTask(DailyTaskType.ScanFeatures, PlayerDoScanFeatures, AssociateDoScanFeatures,
            section);
        Close();
    }

    private void PlayerDoScanFeatures()
    {
        gameSceneManager.PlayerTaskHandler.DoScanFeatures(section);
    }

    private void AssociateDoScanFeatures(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignTask(section, DailyTaskType.ScanFeatures);
        section.CheckIndicator();
    }

    public void OnInvestigateOverstock()
    {
        // The current player task is set as soon as the walk begins, before the overstock screen
        // opens on arrival.
        MovePlayerToAndAct(section.InteractableObject, OnInvestigateOverstockStarted);
        gameSceneManager.CurrentPlayerTask = DailyTaskType.InventoryOverstock;
    }

    private void OnInvestigateOverstockStarted()
    {
        handheldUI.HandleOverstockHandheldScreen.Open(section);
    }

    public void OnAsmTask()
    {
        gameSceneManager.PerformTask(DailyTaskType.AsmTask, PlayerDoAsmTask, AssociateDoAsmTask, section);
        Close();
    }

    private void PlayerDoAsmTask()
    {
        // Uses the asmTask that GetAsmTask filled during the last Open.
        gameSceneManager.PlayerTaskHandler.DoAsmTask(section, asmTask);
    }

    private void AssociateDoAsmTask(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignAsmTask(section, asmTask);
        section.CheckIndicator();
    }

    public void OnStockMerchandising()
    {
        MovePlayerToAndAct(section.InteractableObject, OnStockMerchandisingStarted);
        gameSceneManager.CurrentPlayerTask = DailyTaskType.StockMerchandising;
    }

    private void OnStockMerchandisingStarted()
    {
        // Runs a timed action with the merchandising interaction at the section. When it finishes,
        // OnStockMerchandisingFinished runs.
        GameProperties properties = GameProperties.Instance;
        gameSceneManager.DoAction(properties.merchandisingStockLength,
            properties.merchandisingStockClockTime, properties.merchandisingStockActionText,
            OnStockMerchandisingFinished,
            Library<TaskInteractionList>.Instance.MerchandisingStockInteraction,
            section.InteractableObject);

        Close();
    }

    private void OnStockMerchandisingFinished()
    {
        // Marking the section stocked hides the merchandising row on the next Open, because that
        // row requires the NeedsStock state.
        section.StoreSectionInfo.activityData.activityState =
            StoreSectionActivityState.Stocked;
        section.CheckIndicator();
        // Resets the current player task that OnStockMerchandising set.
        gameSceneManager.CurrentPlayerTask = DailyTaskType.INVALID;
    }

    public void OnProcessCvp()
    {
        gameSceneManager.PerformTask(DailyTaskType.ProcessCVP, PlayerDoPProcessCvp, AssociateDoProcessCvp, section);
        Close();
    }

    private void PlayerDoPProcessCvp()
    {
        gameSceneManager.PlayerTaskHandler.DoProcessCvp(section);
    }

    private void AssociateDoProcessCvp(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignTask(section, DailyTaskType.ProcessCVP);
        section.CheckIndicator();
    }


    public void Open(StoreSection section)
    {
        GameProfile profile = gameProfile;
        GameProperties properties = gameProperties;

        // A constant true, so each comparison below simply checks that the profile's display flag
        // is set.
        const bool interactable = true;
        this.section = section;

        changePricesTaskDisplay.Toggle(
            section.NeedsChangePrice && interactable == profile.displayPriceChanges,
            properties.changePriceButtonText,
            OnChangePrices
        );

        // Stock picks appear only when the cart holds an item with this section's ID, whatever the
        // profile settings are.
        stockPicksTaskDisplay.Toggle(
            gameController.CartData.ContainsItem(section.ID),
            properties.stockPicksStockButtonText,
            OnStockPicks
        );

        sectionWorkTaskDisplay.Toggle(
            section.NeedsSectionWork && interactable == profile.displaySectionWork,
            properties.sectionWorkButtonText,
            OnSectionWork
        );

        scanFeaturesTaskDisplay.Toggle(
            section.NeedsFeaturesScanned && interactable == profile.displayScanFeatures,
            properties.scanFeaturesButtonText,
            OnScanFeatures
        );

        // Overstock investigation depends only on the section flag.
        investigateOverstockTaskDisplay.Toggle(
            section.NeedsOverstockInvestigation,
            properties.inventoryOverstockInvestigateButtonText,
            OnInvestigateOverstock
        );

        // GetAsmTask fills asmTask for this section. The row shows only when such a task exists
        // and its display flag is set.
        bool hasAsmTaskTask = gameProfile.GetAsmTask(
            section.ID,
            out asmTask
        );
        if (hasAsmTaskTask && asmTask.display)
        {
            // buttonText is used as a format string, and its first placeholder receives
            // details.time.
            asmTaskTaskDisplay.Open(string.Format(asmTask.details.buttonText, asmTask.details.time),
                OnAsmTask);
        }
        else
        {
            asmTaskTaskDisplay.Hide();
        }

        // Null activity data counts as not needing merchandising.
        bool needMerchandising = null != section.StoreSectionInfo.activityData &&
                                 StoreSectionActivityState.NeedsStock ==
                                 section.StoreSectionInfo.activityData.activityState;
        if (needMerchandising)
        {
            // The product list from the activity data fills the merchandising button's format
            // string.
            string productList = string.Format(
                properties.merchandisingStockButtonText,
                section.StoreSectionInfo.activityData.GetProductList());
            merchandisingStockTaskDisplay.Open(productList, OnStockMerchandising);
        }
        else
        {
            merchandisingStockTaskDisplay.Hide();
        }

        salesFloorTaskTaskDisplay.Open(section);

        processCvpTaskDisplay.Toggle(
            section.NeedsProcessCvp,
            properties.processCvpButtonText,
            OnProcessCvp
        );

        // The layout is rebuilt after opening because rows were shown and hidden above.
        handheldUI.Open(this);
        UIUtil.RebuildLayoutGroups(transform);
    }
}
