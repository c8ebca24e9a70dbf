/*
 * Drives a back-stock shelf section in the scene from its BackStockSectionInfo. Init stores the
 * info, shows the bin-scan and sales-floor-task indicators as needed, subscribes the scan check to
 * the "recheckIndicators" event and sets how many box objects are shown. The inherited range check
 * marks an unseen sales floor task as seen once the player reaches the section, which brings up
 * its indicator. Tapping either indicator calls OpenScreen.
 */
using System;
using UnityEngine;
using ObleDor.Data;

public class BackStockSection : AInteractableSection
{
    [SerializeField]
    private GameObject[] boxes;

    private BackStockSectionInfo sectionInfo = null;

    private Indicator scanIndicator = null;
    private Indicator salesFloorTaskIndicator = null;

    private bool needsScan = false;

    private const string ScanScreenName = "Cap Bin";
    public const string ScanIndicatorType = "binScan";

    #region Getters
    public bool NeedsScan
    {
        get
        {
            return needsScan;
        }
        set
        {
            needsScan = value;
            CheckScanIndicator();
        }
    }

    public BackStockSectionInfo SectionInfo
    {
        get
        {
            return sectionInfo;
        }
    }
    #endregion

    #region Indicators
    public void CheckScanIndicator()
    {
        const bool ConversedWithCapBinNeededResult = true;
        // The scan indicator is wanted only when the section needs a scan and the game profile's
        // conversedWithCapSupervisor is true; otherwise any current one is returned and cleared.
        bool shouldHaveIndicator = needsScan && ConversedWithCapBinNeededResult == Singleton<GameController>.Instance.GameProfile.conversedWithCapSupervisor;

        if ((false == shouldHaveIndicator) && (null != scanIndicator))
        {
            scanIndicator.Return();
            scanIndicator = null;
        }
        else if (shouldHaveIndicator && (null == scanIndicator))
        {
            scanIndicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(ScanIndicatorType, transform, indicatorOffset, OpenScreen);
        }
    }

    private void CheckSalesFloorTaskIndicator()
    {
        // The task indicator stays hidden until the player has seen the task by coming into range.
        bool shouldHaveIndicator = (sectionInfo.HasSalesFloorTask && sectionInfo.salesFloorTask.seen);

        if ((false == shouldHaveIndicator) && (null != salesFloorTaskIndicator))
        {
            salesFloorTaskIndicator.Return();
            salesFloorTaskIndicator = null;
        }
        else if (shouldHaveIndicator && (null == salesFloorTaskIndicator))
        {
            salesFloorTaskIndicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator("salesFloorTask", transform, indicatorOffset, OpenScreen);
        }
    }
    #endregion

    public void Init(BackStockSectionInfo sectionInfo)
    {
        this.sectionInfo = sectionInfo;
        if (null != sectionInfo)
        {
            needsScan = sectionInfo.NeedsCapBin;
            CheckScanIndicator();
            CheckSalesFloorTaskIndicator();
            Singleton<GameSceneManager>.Instance.EventManager.AddListener("recheckIndicators", CheckScanIndicator);
        }

        RefreshBoxes();
    }

    public void RefreshBoxes()
    {
        if (null != sectionInfo)
        {
            EnableBoxes(sectionInfo.boxes);
        }
        else
        {
            // Without section info, a random fill between half and all of the boxes is shown.
            EnableBoxes(0.5f + 0.5f * UnityEngine.Random.value);
        }
    }
    
    private void EnableBoxes(float amount)
    {
        // The cast truncates: 8 boxes at amount 0.75 gives 6 active, the first six in array order.
        // An amount of 1 or more activates all of them.
        int count = (int)(amount * boxes.Length);
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].SetActive(i < count);
        }
    }

    public override void OpenScreen()
    {
        HandheldUI handheld = Singleton<GameSceneManager>.Instance.HandheldUi;
        
        // A pending sales floor task takes precedence over the scan. Otherwise the scan screen
        // gets BinMoveScreen.Open as its callback, and the bin move screen is prepared with this
        // section.
        if (sectionInfo.HasSalesFloorTask)
        {
            handheld.SalesFloorTaskHandheldScreen.Open(this);
        }
        else
        {
            handheld.ScanHandheldScreen.Open(ScanScreenName, false == sectionInfo.ShouldBeLeftInBin, InteractableObject, handheld.BinMoveScreen.Open);

            handheld.BinMoveScreen.Prep(this);
        }
    }

    public void BinOverstockCart()
    {
        sectionInfo.RandomBoxes();
        RefreshBoxes();
    }

    protected override bool NeedPlayerRangeCheck()
    {
        // The check runs only while a task exists and is unseen; once OnEnteredPlayerRange marks
        // it seen, Update stops checking.
        return (null != sectionInfo) && sectionInfo.HasSalesFloorTask && (false == sectionInfo.salesFloorTask.seen);
    }

    protected override void OnEnteredPlayerRange()
    {
        if ((null != sectionInfo) && sectionInfo.HasSalesFloorTask)
        {
            sectionInfo.salesFloorTask.seen = true;
            CheckSalesFloorTaskIndicator();
        }
    }

    protected override void OnExitedPlayerRange()
    {
        CheckSalesFloorTaskIndicator();
    }

    public override void FinishedSalesFloorTask()
    {
        Singleton<GameController>.Instance.FinishedSalesFloorTask(sectionInfo);
        CheckSalesFloorTaskIndicator();

    }
}
