/*
 * Shows one associate as a selectable row with name, icon, an optional skill level and an
 * unavailable marker. Setup fills it from AssociateData, and OnToggle reports the associate to
 * SelectAssociateUI, or null when switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AssociateDisplay : MonoBehaviour
{
    [SerializeField] private SelectAssociateUI selectAssociateUI;
    [SerializeField] private TextMeshProUGUI nameField;
    [SerializeField] private SkillLevelDisplay skillLevelDisplay;
    [SerializeField] private Toggle toggle;
    [SerializeField] private Image icon;
    [SerializeField] private GameObject unavailableGroup;

    private AssociateData associateData;

    public Toggle Toggle { get { return toggle; } }
    public AssociateData AssociateData { get { return associateData; } }

    /// <summary>
    /// Editor-time fallback that picks up the Toggle on this object when none is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (null == toggle)
            toggle = GetComponent<Toggle>();
    }

    public void Setup(AssociateData associateData, SkillType skillType, bool allowActiveTasks = false)
    {
        SetBase(associateData, allowActiveTasks);

        // The skill display is optional; Unity's bool check also treats a destroyed object as
        // missing.
        if (skillLevelDisplay)
        {
            int skillLevel = associateData.GetSkillLevel(skillType);
            skillLevelDisplay.Set(skillLevel);
            skillLevelDisplay.gameObject.SetActive(true);
        }
    }

    public void Setup(AssociateData associateData, bool allowActiveTasks = false)
    {
        SetBase(associateData, allowActiveTasks);

        if (skillLevelDisplay)
            skillLevelDisplay.gameObject.SetActive(false);
    }

    private void SetBase(AssociateData associateData, bool allowActiveTasks)
    {
        this.associateData = associateData;
        nameField.text = associateData.name;
        
        if (null != icon)
        {
            icon.sprite = associateData.GetIcon();
        }

        // Marked unavailable only when active tasks are not allowed and the associate is not free
        // for a task.
        if (null != unavailableGroup)
            unavailableGroup.SetActive(! allowActiveTasks && ! associateData.AvailableForTask);
    }

    public void OnToggle()
    {
        selectAssociateUI.OnAssociateToggled((toggle.isOn) ? associateData : null);
    }
}
