/*
 * Sets which task icons are visible over one store section from its StoreSectionInfo, the
 * StoreSection and the game profile's display switches. Price change, section work and scan
 * features need both the section flag and the profile switch, and show the carry-over age in days
 * next to the icon.
 */
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class SectionIndicator : MonoBehaviour
{
    [SerializeField] private GameObject changePrice = null;    
    [SerializeField] private CarryOverDisplay changePriceCarryOverDisplay = null;
    [SerializeField] private GameObject stock = null;
    [SerializeField] private GameObject sectionWork = null;    
    [SerializeField] private CarryOverDisplay sectionWorkCarryOverDisplay = null;
    [SerializeField] private GameObject scanFeatures = null;    
    [SerializeField] private CarryOverDisplay scanFeaturesCarryOverDisplay = null;
    [SerializeField] private GameObject overstock = null;
    [SerializeField] private GameObject asmTask = null;
    [SerializeField] private CarryOverDisplay asmTaskCarryOverDisplay = null;
    [SerializeField] private GameObject salesFloorTask = null;
    [SerializeField] private GameObject merchandisingStock = null;
    [SerializeField] private GameObject processCvp = null;

    /// <summary>
    /// Day format for carry-over ages, e.g. 3 becomes "3d".
    /// </summary>
    public const string CarryOverDayFormat = "{0}d";

    public void Refresh(StoreSectionInfo storeSectionInfo, StoreSection section)
    {
        // Compared below with the sales-floor task's seen flag, so that icon shows only for a task
        // already marked seen.
        bool seen = true;
        var gameProfile = Singleton<GameController>.Instance.GameProfile;

        if (storeSectionInfo.needsChangePrice && gameProfile.displayPriceChanges)
        {
            changePrice.SetActive(true);
            // Each carry-over counter is set only while its icon is visible; hidden icons keep
            // their last day.
            changePriceCarryOverDisplay.SetDay(storeSectionInfo.priceChangeDay);
        }
        else
        {
            changePrice.SetActive(false);
        }
        
        // Stock and overstock follow the section flags alone, with no profile switch.
        stock.SetActive(storeSectionInfo.NeedsStock);
        
        if (storeSectionInfo.needsSectionReview && gameProfile.displaySectionWork)
        {
            sectionWork.SetActive(true);
            sectionWorkCarryOverDisplay.SetDay(storeSectionInfo.sectionWorkAge);
        }
        else
        {
            sectionWork.SetActive(false);
        }

        if (storeSectionInfo.needsFeaturesScanned && gameProfile.displayScanFeatures)
        {
            scanFeatures.SetActive(true);
            scanFeaturesCarryOverDisplay.SetDay(storeSectionInfo.scanFeaturesAge);
        }
        else
        {
            scanFeatures.SetActive(false);
        }

        overstock.SetActive(storeSectionInfo.NeedsInventoryOverstockIndicator);

        AsmTask activeAsmTask = null;
        // The icon needs a non-null task whose display flag is set; its age counter is optional.
        storeSectionInfo.GetActiveAsmTask(out activeAsmTask);

        if (null != activeAsmTask && activeAsmTask.display)
        {
            asmTask.SetActive(true);

            if (null != asmTaskCarryOverDisplay)
            {
                asmTaskCarryOverDisplay.SetDay(activeAsmTask.age);
            }
        }
        else
        {
            asmTask.SetActive(false);
        }
        
        salesFloorTask.SetActive(storeSectionInfo.HasSalesFloorTask && seen == storeSectionInfo.salesFloorTask.seen);
        // The null check comes first, so a section without activity data hides the icon instead of
        // dereferencing null.
        merchandisingStock.SetActive(null != storeSectionInfo.activityData && StoreSectionActivityState.NeedsStock == storeSectionInfo.activityData.activityState);

        // Read from the StoreSection itself rather than its info.
        processCvp.SetActive(section.NeedsProcessCvp);
    }
}
