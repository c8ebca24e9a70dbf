using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObleDor.Data;
using ObleDor.UI;
using UnityEngine.EventSystems;

public class DailyProgressDisplay : MonoBehaviour
{
    [Header("Cap Bins")]
    [SerializeField]
    private Slider capBinsProgressBar;
    [SerializeField]
    private TextMeshProUGUI capBinsPercentText;

    [Header("Inventory Overstock")]
    [SerializeField]
    private Slider inventoryOverstockProgressBar;
    [SerializeField]
    private TextMeshProUGUI inventoryOverstockPercentText;

    [Header("Stock Picks")]
    [SerializeField]
    private Slider stockPicksProgressBar;
    [SerializeField]
    private TextMeshProUGUI stockPicksPercentText;

    [Header("Fill Outs")]
    [SerializeField]
    private Slider fillOutsProgressBar;
    [SerializeField]
    private TextMeshProUGUI fillOutsPercentText;

    [Header("Section Work")]
    [SerializeField]
    private Slider sectionWorkProgressBar;
    [SerializeField]
    private TextMeshProUGUI sectionWorkPercentText;
    [SerializeField]
    private GameObject sectionWorkRoot;

    [Header("Scan Features")]
    [SerializeField]
    private Slider scanFeaturesProgressBar;
    [SerializeField]
    private TextMeshProUGUI scanFeaturesPercentText;
    [SerializeField]
    private GameObject scanFeaturesRoot;

    [Header("Price Changes")]
    [SerializeField]
    private Slider priceChangesProgressBar;
    [SerializeField]
    private TextMeshProUGUI priceChangesPercentText;

    /// <summary>
    /// This override update function is override entire UI function using current GameProfile data.
    /// Since this function could be called in both InGame mode and Idle mode, that need carefully treated.
    /// </summary>
    public void Refresh()
    {
        // Reads the live profile, unlike the DayData overload used for reports.
        GameProfile gameProfile = Singleton<GameController>.Instance.GameProfile;

        HandleProgress(fillOutsProgressBar, fillOutsPercentText, gameProfile.filloutsProgress);
        HandleProgress(inventoryOverstockProgressBar, inventoryOverstockPercentText, gameProfile.inventoryOverstockProgress);
        HandleProgress(capBinsProgressBar, capBinsPercentText, gameProfile.capBinsProgress);
        HandleProgress(priceChangesProgressBar, priceChangesPercentText, gameProfile.priceChangesProgress);
        HandleProgress(stockPicksProgressBar, stockPicksPercentText, gameProfile.stockPicksProgress);

        // Some departments doesn't have section work progress. We cannot only turn off progress bar.
        if (gameProfile.sectionWorkProgress.max > 0)
        {
            sectionWorkRoot.SetActive(true);
            HandleProgress(sectionWorkProgressBar, sectionWorkPercentText, gameProfile.sectionWorkProgress);
        }
        else
        {
            sectionWorkRoot.SetActive(false);
        }

        // Some departments doesn't have scan features progress. We cannot only turn off progress bar.
        if (null != scanFeaturesRoot)
        {
            if (gameProfile.scanFeaturesProgress.max > 0)
            {
                scanFeaturesRoot.SetActive(true);
                HandleProgress(scanFeaturesProgressBar, scanFeaturesPercentText, gameProfile.scanFeaturesProgress);
            }
            else
            {
                scanFeaturesRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This refreshing UI function is using another member of GameProfile, which is dayData. We use this function in
    /// AsmReport to display data for mutliple days.
    /// </summary>
    public void Refresh(GameProfile.DayData dayData)
    {
        HandleProgress(fillOutsProgressBar, fillOutsPercentText, dayData.filloutsProgress);
        HandleProgress(inventoryOverstockProgressBar, inventoryOverstockPercentText, dayData.inventoryOverstockProgress);
        HandleProgress(capBinsProgressBar, capBinsPercentText, dayData.capBinsProgress);
        HandleProgress(priceChangesProgressBar, priceChangesPercentText, dayData.priceChangesProgress);
        HandleProgress(stockPicksProgressBar, stockPicksPercentText, dayData.stockPicksProgress);
        HandleProgress(sectionWorkProgressBar, sectionWorkPercentText, dayData.sectionWorkProgress);

        // Some departments doesn't have scan features progress. We cannot only turn off progress bar.
        if (dayData.scanFeaturesProgress.max > 0)
        {
            scanFeaturesRoot.SetActive(true);
            HandleProgress(scanFeaturesProgressBar, scanFeaturesPercentText, dayData.scanFeaturesProgress);
        }
        else
        {
            scanFeaturesRoot.SetActive(false);
        }
    }

    private void HandleProgress(Slider progressBar, TextMeshProUGUI textField, GameProfile.DailyTaskProgress taskProgress)
    {
        // Slider
        HandleProgress(progressBar, textField, taskProgress.Percent);
    }

    /// <summary>
    /// The value is a 0–1 fraction; e.g. 0.456 shows "46%" because N0 rounds to no decimals.
    /// </summary>
    private void HandleProgress(Slider progressBar, TextMeshProUGUI textField, float taskProgress)
    {
        // Slider
        progressBar.value = taskProgress;

        // Text
        textField.text = string.Format("{0:N0}%", taskProgress * 100.0f);
    }
}
