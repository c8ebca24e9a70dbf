/*
 * Fills the shared associate list with possible trainers for the associate picked in
 * SelectAssociateUI. Open shows a required level of 3 and hides every display. It keeps associates
 * that are available, have skill level 3 or more, fit the assignment filter and pass the optional
 * validator, then shows as many as there are displays. TrainerChange shows the train button once a
 * trainer is chosen or the player chooses to train.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class TrainAssociatePanel: MonoBehaviour
{
    [SerializeField] private SelectAssociateUI selectAssociateUI;
    [SerializeField] private TextMeshProUGUI trainText;
    [SerializeField] private TextMeshProUGUI skillField;
    [SerializeField] private SkillLevelDisplay requiredSkillLevelDisplay;
    [SerializeField] private GameObject trainButton;

    private AssociateData selectedAssociate;
    private SkillType skill;

    private const string TitleTextFormat = "Select Trainer - {0}";
    private const string TrainTextFormat = "Select another associate to train {0} - or do it yourself!";
    private const string SkillTextFormat = "{0}:";

    public void Open(DailyTaskType dailyTaskType, bool noAssignments)
    {
        skill = SkillResource.GetSkill(dailyTaskType);
        requiredSkillLevelDisplay.Set(3);

        string taskString = StringDictionary.GetTasksString(dailyTaskType);

        selectAssociateUI.TitleField.text = string.Format(TitleTextFormat, taskString);
        // Requires selectAssociateUI.selectedAssociate to be set, because its name goes into the
        // prompt.
        trainText.text = string.Format(TrainTextFormat, selectAssociateUI.selectedAssociate.name);
        skillField.text = string.Format(SkillTextFormat, StringDictionary.GetSkillString(skill));

        var displays = selectAssociateUI.AssociateDisplays;
        foreach (var display in displays)
        {
            display.Toggle.isOn = false;
            display.gameObject.SetActive(false);
        }

        selectAssociateUI.DoItYourselfToggle.isOn = false;

        var associates = GameSceneManager.Instance.Associates;
        var list = new List<AssociateData>(associates.Count);

        foreach (var associate in associates)
        {
            // Availability is read from the associate itself, and active tasks are not allowed
            // here, matching the false passed to Setup.
            if (!associate.AvailableForTask) continue;
            if (associate.AssociateData.GetSkillLevel(skill) < 3) continue;
            if (noAssignments && associate.AssociateData.assignment != DailyAssignment.None) continue;
            if (selectAssociateUI.ValidateSelect != null && !selectAssociateUI.ValidateSelect.ValidateAssociate(associate)) continue;

            list.Add(associate.AssociateData);
        }

        // Trainers beyond the number of displays are not shown: 4 trainers with 3 displays shows
        // 3.
        var low = Mathf.Min(list.Count, displays.Length);
        for (int i = 0; i < low; i++)
        {
            var associateDisplay = displays[i];
            var associateData = list[i];
            associateDisplay.gameObject.SetActive(true);
            associateDisplay.Setup(associateData, skill, false);
        }

        selectAssociateUI.ValidateDoItYourselfButton();

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void TrainerChange(AssociateData associateData, bool doTrainingYourself)
    {
        // validSelect is always true, so the button shows when an associate is given or
        // doTrainingYourself is true.
        var validSelect = true;
        trainButton.SetActive(associateData != null || validSelect == doTrainingYourself);
    }
}
