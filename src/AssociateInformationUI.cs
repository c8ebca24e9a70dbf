/*
 * Popup showing an associate's name, icon and register and sales floor skill levels. Open fills
 * the fields and queues the popup with GameSceneManager instead of showing it directly, and Close
 * reports back to the manager that the popup finished.
 */
using UnityEngine;
using TMPro;
using ObleDor.Data;

public class AssociateInformationUI : SimplePopup
{
    [SerializeField] private TextMeshProUGUI nameField;
    [SerializeField] private UnityEngine.UI.Image icon;
    [SerializeField] private SkillLevelDisplay registerSkillDisplay;
    [SerializeField] private SkillLevelDisplay salesFloorSkillDisplay;

    public void Open(AssociateData associateData)
    {
        nameField.text = associateData.name;
        icon.sprite = associateData.GetIcon();
        registerSkillDisplay.Set(associateData.GetSkillLevel(SkillType.Register));
        salesFloorSkillDisplay.Set(associateData.GetSkillLevel(SkillType.SalesFloor));
        GameSceneManager.Instance.EnqueuePopup(this);
    }

    public override void Close()
    {
        base.Close();
        GameSceneManager.Instance.PopupFinished(this);
    }
}
