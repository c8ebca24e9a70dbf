using UnityEngine;

/// <summary>
/// Displays the Merchandising Indicator based off if the store section is underperforming or well performing
/// </summary>
public class MerchandisingIndicator : MonoBehaviour
{
    [SerializeField] private GameObject underperformingIcon = null;

    /// <summary>
    /// The icon is shown only when the section is flagged underperforming.
    /// </summary>
    public void Refresh(StoreSectionInfo sectionInfo)
    {
        underperformingIcon.SetActive(sectionInfo.activityData.underperforming);
    }
}
