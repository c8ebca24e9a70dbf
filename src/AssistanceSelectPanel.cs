/*
 * Lets the player pick up to a set number of associates for an assistance request and returns the
 * picks through a callback. Setup resets every display and the do-it-yourself toggle, fills the
 * displays with associates that are free for a task and pass the optional validator, then shows
 * the panel. CheckSelections keeps the selected list in step with the toggles and switches off the
 * oldest picks beyond the limit. OnAssign turns the selected toggles into associate data, invokes
 * the callback and closes the shared UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObleDor.Data;

public class AssistanceSelectPanel : MonoBehaviour
{
    [SerializeField] private SelectAssociateUI selectAssociateUI;
    [SerializeField] private TextMeshProUGUI textField;
    /// <summary>
    /// Stored by Setup and invoked by OnAssign with the chosen associates.
    /// </summary>
    private Action<List<AssociateData>> onAssign;

    private List<Toggle> toggles = new List<Toggle>(4);
    /// <summary>
    /// Toggles in the order they were found switched on; index 0 is the oldest and is dropped first
    /// when over the limit.
    /// </summary>
    private List<Toggle> selected = new List<Toggle>(4);
    private int maxSelection = 1;
    private const string AssistanceTitle = "Select Assistance";

    /// <summary>
    /// Set while CheckSelections switches toggles off itself, so any nested call made during that
    /// loop returns at once.
    /// </summary>
    private bool freeze;

    [ContextMenu("Test")]
    public void Test()
    {
        selectAssociateUI.OpenSelectAssistance("Test", 2, null);
    }

    public void Setup(string text, int maxSelection, Action<List<AssociateData>> onAssign)
    {
        textField.text = text;
        selectAssociateUI.TitleField.text = AssistanceTitle;
        this.maxSelection = maxSelection;
        this.onAssign = onAssign;

        toggles.Clear();
        selected.Clear();

        AssociateDisplay[] displays = selectAssociateUI.AssociateDisplays;

        //disable all displays.
        foreach (AssociateDisplay display in displays)
        {
            display.Toggle.isOn = false;
            display.gameObject.SetActive(false);
            toggles.Add(display.Toggle);
        }

        // turn off do it yourself
        selectAssociateUI.DoItYourselfToggle.isOn = false;
        // The do-it-yourself toggle is tracked last and counts toward maxSelection like any
        // associate toggle.
        toggles.Add(selectAssociateUI.DoItYourselfToggle);

        List<AssociateCharacter> gameAssociates = GameSceneManager.Instance.Associates;
        List<AssociateData> availableAssociates = new List<AssociateData>(gameAssociates.Count);
        foreach (AssociateCharacter associate in gameAssociates)
        {
            if (associate.AvailableForTask)
            {
                if (selectAssociateUI.ValidateSelect != null && !selectAssociateUI.ValidateSelect.ValidateAssociate(associate))
                    continue;

                availableAssociates.Add(associate.AssociateData);
            }
        }

        // Associates beyond the number of displays are not shown; for example, 6 available with 4
        // displays fills only 4.
        int associateCount = Mathf.Min(availableAssociates.Count, displays.Length);
        for (int associateIndex = 0; associateIndex < associateCount; ++associateIndex)
        {
            AssociateDisplay display = displays[associateIndex];
            AssociateData associateData = availableAssociates[associateIndex];

            display.gameObject.SetActive(true);
            display.Setup(associateData);
        }

        selectAssociateUI.ValidateDoItYourselfButton();

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The argument is ignored; every toggle is read again.
    /// </summary>
    public void CheckSelections(AssociateData associateData)
    {
        CheckSelections();
    }

    public void CheckSelections()
    {
        if (freeze)
            return;

        foreach (Toggle toggle in toggles)
        {
            if (toggle.isOn)
            {
                if (!selected.Contains(toggle))
                    selected.Add(toggle);
            }
            else if (selected.Contains(toggle))
                selected.Remove(toggle);
        }

        freeze = true;
        // Example with maxSelection 1: A is selected, then B is switched on, giving [A, B]; A is
        // removed and switched off, leaving [B].
        while (selected.Count > maxSelection)
        {
            Toggle toggle = selected[0];
            selected.RemoveAt(0);
            toggle.isOn = false;
        }
        freeze = false;
    }

    public void OnAssign()
    {
        List<AssociateData> assignedAssociates = new List<AssociateData>(maxSelection);

        foreach (Toggle toggle in selected)
        {
            AssociateDisplay display = toggle.GetComponent<AssociateDisplay>();
            // A toggle without an AssociateDisplay adds a null entry, so the list keeps one entry
            // per selected toggle.
            if (null != display)
                assignedAssociates.Add(display.AssociateData);
            else
                assignedAssociates.Add(null);
        }

        onAssign?.Invoke(assignedAssociates);
        selectAssociateUI.Close();
    }
}
