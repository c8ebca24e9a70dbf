/*
 * Lists associates free for a task so the player can choose who gives assistance, and switches
 * between a selected-associate view and a do-it-yourself view. Open resets every display and the
 * do-it-yourself toggle, checks the do-it-yourself button, fills displays with available
 * associates in scene order and shows the panel. AssociateChange receives the current pick and
 * decides which group is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ObleDor.Data;

public class ProvideAssistancePanel : MonoBehaviour
{
    [SerializeField] private SelectAssociateUI selectAssociateUI;
    [SerializeField] private GameObject associateSelectedGroup;
    [SerializeField] private GameObject doItYourSelfGroup;

    private AssociateData selectedAssociate;

    private const string TitleTextFormat = "Provide Assistance";

    public void Open()
    {
        selectAssociateUI.TitleField.text = TitleTextFormat;
        AssociateDisplay[] displays = selectAssociateUI.AssociateDisplays;

        //disable all displays.
        foreach (AssociateDisplay display in displays)
        {
            display.Toggle.isOn = false;
            display.gameObject.SetActive(false);
        }

        // turn off do it yourself
        selectAssociateUI.DoItYourselfToggle.isOn = false;

        List<AssociateCharacter> gameAssociates = GameSceneManager.Instance.Associates;
        List<AssociateData> availableAssociates = new List<AssociateData>(gameAssociates.Count);
        foreach (AssociateCharacter associate in gameAssociates)
        {
            if (associate.AvailableForTask)
                availableAssociates.Add(associate.AssociateData);
        }

        selectAssociateUI.ValidateDoItYourselfButton();
        // Only as many associates as there are displays are shown; the rest are left out.
        int associateCount = Mathf.Min(availableAssociates.Count, displays.Length);
        for (int associateIndex = 0; associateIndex < associateCount; ++associateIndex)
        {
            AssociateDisplay display = displays[associateIndex];
            AssociateData associateData = availableAssociates[associateIndex];

            display.gameObject.SetActive(true);
            display.Setup(associateData);
        }

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void AssociateChange(AssociateData associateData, bool doItYourself)
    {
        selectedAssociate = associateData;

        // With no associate the do-it-yourself group follows the flag, so both groups can end up
        // hidden.
        if (selectedAssociate == null)
        {
            doItYourSelfGroup.SetActive(doItYourself);
            associateSelectedGroup.SetActive(false);
        }
        else
        {
            doItYourSelfGroup.SetActive(false);
            associateSelectedGroup.SetActive(true);
        }
    }
}
