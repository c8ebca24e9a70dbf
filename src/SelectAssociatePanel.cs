/*
 * Fills the shared associate list for choosing who performs a daily task. Open sets the title,
 * prompt and recommended skill display and hides every display. It then filters the scene's
 * associates by availability, existing assignment and an optional validator, and shows as many as
 * there are displays. SelectAssociateUI calls AssociateChange whenever the selection changes; this
 * swaps between the do-it-yourself and associate-selected groups and decides whether training is
 * offered.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class SelectAssociatePanel: MonoBehaviour
{
    [SerializeField] private SelectAssociateUI selectAssociateUI;
    [SerializeField] private TextMeshProUGUI assignText;
    [SerializeField] private TextMeshProUGUI skillField;
    [SerializeField] private SkillLevelDisplay recommendedSkillLevelDisplay;
    [SerializeField] private GameObject associateSelectedGroup;
    [SerializeField] private GameObject doItYourSelfGroup;
    [SerializeField] private GameObject trainButton;
    [SerializeField] private GameObject cancelButton;

    private AssociateData selectedAssociate;
    private SkillType skill;

    private const string TitleTextFormat = "Task Assignment - {0}";
    private const string AssignTextFormat = "Assign the {0} Task to an Associate - or do it yourself!";
    private const string SkillTextFormat = "{0}:";

    /// <summary>
    /// SelectAssociateUI sets these before each Open; allowCancel controls the cancel button and
    /// allowTraining the train button.
    /// </summary>
    [HideInInspector]
    public bool allowCancel = true;

    [HideInInspector]
    public bool allowTraining = true;

    public void Open(DailyTaskType dailyTaskType, bool noAssignments, bool allowActiveTasks)
    {
        skill = SkillResource.GetSkill(dailyTaskType);
        recommendedSkillLevelDisplay.Set(SkillResource.GetSkillLevel(dailyTaskType));

        string taskString = StringDictionary.GetTasksString(dailyTaskType);

        selectAssociateUI.TitleField.text = string.Format(TitleTextFormat, taskString);
        assignText.text = string.Format(AssignTextFormat, taskString);
        skillField.text = string.Format(SkillTextFormat, StringDictionary.GetSkillString(skill));

        // All displays are reset first so that associates from an earlier opening do not linger.
        var displays = selectAssociateUI.AssociateDisplays;
        foreach(var display in displays)
        {
            display.Toggle.isOn = false;
            display.gameObject.SetActive(false);
        }

        selectAssociateUI.DoItYourselfToggle.isOn = false;

        var associates = GameSceneManager.Instance.Associates;
        var list = new List<AssociateData>(associates.Count);

        foreach(var associate in associates)
        {
            if (!CheckAssociateAvailablity(associate.AssociateData, allowActiveTasks)) continue;
            if (noAssignments && associate.AssociateData.assignment != DailyAssignment.None) continue;
            if (selectAssociateUI.ValidateSelect != null && !selectAssociateUI.ValidateSelect.ValidateAssociate(associate)) continue;

            list.Add(associate.AssociateData);
        }

        // Only the first min(eligible, displays) associates are shown: 7 eligible associates with
        // 5 displays shows 5, and the rest are dropped.
        var low = Mathf.Min(list.Count, displays.Length);
        for(int i = 0; i < low; i++)
        {
            var associateDisplay = displays[i];
            var associateData = list[i];
            associateDisplay.gameObject.SetActive(true);
            associateDisplay.Setup(associateData, skill, allowActiveTasks);
        }

        selectAssociateUI.ValidateDoItYourselfButton();

        cancelButton.SetActive(allowCancel);

        gameObject.SetActive(true);
    }

    private bool CheckAssociateAvailablity(AssociateData associateData, bool allowActiveTasks)
    {
        // Associates that are null or not working are never listed; active tasks are accepted only
        // when allowActiveTasks is set, and otherwise AvailableForTask decides.
        if (associateData == null || !associateData.isWorking) return false;

        if (!allowActiveTasks)
        {
            return associateData.AvailableForTask;
        }

        return true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void AssociateChange(AssociateData associateData, bool doItYourself)
    {
        selectedAssociate = associateData;

        // With no associate, the do-it-yourself group follows the toggle state and the selected
        // group is hidden.
        if (selectedAssociate == null)
        {
            doItYourSelfGroup.SetActive(doItYourself);
            associateSelectedGroup.SetActive(false);
        }
        else
        {
            doItYourSelfGroup.SetActive(false);
            associateSelectedGroup.SetActive(true);

            // Training is offered only for skill levels of 2 or lower, matching the level 3
            // minimum that TrainAssociatePanel requires of trainers; level 3 hides the button.
            trainButton.SetActive(allowTraining && associateData.GetSkillLevel(skill) <= 2);
        }
    }
}
