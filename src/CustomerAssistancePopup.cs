/*
 * A popup for the large-item curve ball that shows assistance text chosen by the department's
 * large item type and the item's weight. Closing reports the popup as finished to the scene
 * manager, and assigning the task opens the assistance selection screen before closing.
 */
using UnityEngine;
using TMPro;
using ObleDor.UI;
using ObleDor.Data;

public class CustomerAssistancePopup : SimplePopup
{
    [SerializeField]
    private TextMeshProUGUI assistanceText;
    [SerializeField]
    private TextMeshProUGUI weightField;

    private const string WeightFormat = "Item weight: {0} lbs";

    public override void Open()
    {
        base.Open();

        // Determine item type and get associated text.
        assistanceText.text = GetText(Singleton<GameController>.Instance.DepartmentProperties.largeItemType);
        // The weight comes from the profile, so for a weight of 50 the field reads "Item weight:
        // 50 lbs".
        weightField.text = string.Format(WeightFormat, Singleton<GameController>.Instance.GameProfile.largeItemWeight);
    }

    public override void Close()
    {
        base.Close();

        // Every close, including the one from OnAssignTask, reports the popup finished after the
        // base close.
        Singleton<GameSceneManager>.Instance.PopupFinished(this);
    }

    public void OnAssignTask()
    {
        Singleton<GameController>.Instance.CurveBallController.LargeItemCurveBall.OpenSelectAssistanceScreen();

        // The selection screen is opened first, then this popup closes and reports itself
        // finished.
        Close();
    }

    private string GetText(LargeItemType largeItemType)
    {
        switch (largeItemType)
        {
            case LargeItemType.TV:
                return GameProperties.Instance.largeItemTvText;
            // Every type other than TV uses the heavy-item text.
            default:
                return GameProperties.Instance.largeItemHeavyItemText;
        }
    }
}
