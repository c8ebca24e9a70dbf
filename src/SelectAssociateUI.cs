/*
 * Popup that drives one shared set of associate displays and a do-it-yourself toggle across four
 * modes: assigning a task, choosing a trainer, picking several assistants and choosing who
 * provides assistance. Each mode-opening method closes the other panels and rebinds
 * onAssociateToggled and onDoItYourselfToggled. OnAssociateToggled and OnDoItYourselfToggled then
 * route each click to the handler of the current mode. Opening queues the popup with
 * GameSceneManager. Close reports it finished and clears selections and callbacks, and the commit
 * buttons call the stored delegates with the selection before closing.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

public class SelectAssociateUI : SimplePopup
{
    [SerializeField] private TextMeshProUGUI titleField;
    [SerializeField] private Image icon;

    [SerializeField] private SelectAssociatePanel selectAssociatePanel;
    [SerializeField] private TrainAssociatePanel trainAssociatePanel;
    [SerializeField] private AssistanceSelectPanel assistanceSelectPanel;
    [SerializeField] private ProvideAssistancePanel provideAssistancePanel;

    [SerializeField, Header("Displays")] private AssociateDisplay[] associateDisplays;
    [SerializeField] private ToggleGroup toggleGroup;

    [SerializeField] private Toggle doItYourselfToggle;
    [SerializeField] private GameObject doItYourselfToggleButton;

    /// <summary>
    /// The current pick in the assign and provide-assistance modes; OnAssign and OnTrainCommit read
    /// its guid, so it must be set before they run.
    /// </summary>
    [HideInInspector]
    public AssociateData selectedAssociate;

    [HideInInspector]
    public AssociateData trainerAssociate;

    private DailyTaskType task;

    private OnPlayerDoTask onPlayerDoTask;
    private HandleAssociateDoTask handleAssociateDoTask;
    private Action<AssociateData> onAssociateToggled;
    private Action onDoItYourselfToggled;

    /// <summary>
    /// Filters kept for the panels' Open calls; noAssignments hides anyone who already has an
    /// assignment.
    /// </summary>
    private bool noAssignments;
    private bool allowActiveTasks;

    private IValidateSelectAssociate validateSelect;

    public TextMeshProUGUI TitleField { get { return titleField; } }
    public AssociateDisplay[] AssociateDisplays { get { return associateDisplays; } }
    public Toggle DoItYourselfToggle { get { return doItYourselfToggle; } }

    public IValidateSelectAssociate ValidateSelect { get { return validateSelect; } }

    [ContextMenu("Test Open")]
    public void TestOpen()
    {
        // Editor test entry with no callbacks, so committing does nothing but close.
        Open(DailyTaskType.SectionWork, null, null, false, true, true, false);
    }

    public void Open(DailyTaskType dailyTaskType, 
        OnPlayerDoTask playerPerform, HandleAssociateDoTask associatePerform, 
        bool noAssignments, bool allowTraining, bool allowCancel, bool allowActiveTasks,
        IValidateSelectAssociate validateSelect = null)
    {
        GameSceneManager.Instance.EnqueuePopup(this);

        task = dailyTaskType;
        onPlayerDoTask = playerPerform;
        handleAssociateDoTask = associatePerform;

        this.noAssignments = noAssignments;
        this.allowActiveTasks = allowActiveTasks;
        this.validateSelect = validateSelect;

        selectAssociatePanel.allowCancel = allowCancel;
        selectAssociatePanel.allowTraining = allowTraining;

        icon.sprite = GameController.Instance.TaskIconResource.GetSprite(dailyTaskType);

        OpenSelectAssociatePanel();
    }

    private void OpenSelectAssociatePanel()
    {
        // Handlers are cleared while the panel resets its toggles, so any toggle callbacks raised
        // during the reset reach no mode handler; they are bound again once the panel is ready.
        onAssociateToggled = null;
        onDoItYourselfToggled = null;

        SetAssociate(null, false);

        selectAssociatePanel.Open(task, noAssignments, allowActiveTasks);
        trainAssociatePanel.Close();
        assistanceSelectPanel.Close();
        provideAssistancePanel.Close();

        onAssociateToggled = SelectAssociate;
        onDoItYourselfToggled = DoItYourselfSelected;

        UpdateToggleGroup(true);
    }

    private void OpenTrainPanel()
    {
        onAssociateToggled = null;
        onDoItYourselfToggled = null;

        SetTrainer(null, false);

        // TrainAssociatePanel.Open reads selectedAssociate's name, so an associate must be
        // selected before OnTrain opens this mode.
        trainAssociatePanel.Open(task, noAssignments);
        selectAssociatePanel.Close();
        assistanceSelectPanel.Close();
        provideAssistancePanel.Close();

        onAssociateToggled = SelectTrainer;
        onDoItYourselfToggled = TrainYourselfSelected;

        UpdateToggleGroup(true);
    }

    public void OpenSelectAssistance(string text, int maxCount, Action<List<AssociateData>> onAssign, IValidateSelectAssociate validateSelect = null, Sprite icon = null)
    {
        onAssociateToggled = null;
        onDoItYourselfToggled = null;

        // Clearing noAssignments stops ValidateDoItYourselfButton from hiding the player for an
        // existing assignment in this mode.
        noAssignments = false;

        this.validateSelect = validateSelect;

        GameSceneManager.Instance.EnqueuePopup(this);

        assistanceSelectPanel.Setup(text, maxCount, onAssign);
        selectAssociatePanel.Close();
        trainAssociatePanel.Close();
        provideAssistancePanel.Close();

        // Both kinds of toggle go to the assistance panel's CheckSelections rather than being
        // tracked here.
        onAssociateToggled = assistanceSelectPanel.CheckSelections;
        onDoItYourselfToggled = assistanceSelectPanel.CheckSelections;

        // The optional icon replaces the task icon and may be null.
        this.icon.sprite = icon;

        UpdateToggleGroup(false);
    }

    public void OpenProvideAssistance(OnPlayerDoTask playerPerform, HandleAssociateDoTask associatePerform, Sprite icon = null)
    {
        onAssociateToggled = null;
        onDoItYourselfToggled = null;

        noAssignments = false;
        onPlayerDoTask = playerPerform;
        handleAssociateDoTask = associatePerform;

        this.icon.sprite = icon;

        SetAssociate(null, false);

        GameSceneManager.Instance.EnqueuePopup(this);

        trainAssociatePanel.Close();
        selectAssociatePanel.Close();
        assistanceSelectPanel.Close();

        provideAssistancePanel.Open();

        onAssociateToggled = SelectAssociate;
        onDoItYourselfToggled = AssistYourselfSelected;

        UpdateToggleGroup(true);
    }

    private void UpdateToggleGroup(bool on)
    {
        // With the shared ToggleGroup only one toggle can be on; detaching it lets the assistance
        // mode select several associates.
        var group = on ? toggleGroup : null;

        foreach(var display in associateDisplays)
        {
            display.Toggle.group = group;
        }

        doItYourselfToggle.group = group;
    }

    public override void Open()
    {
        // This is a little different than normal - open has to come here because we use queuing
        base.Open();
        GameSceneManager.Instance.CheckingMenu = true;
    }

    public override void Close()
    {
        base.Close();
        // Clearing the delegates and the validator means each Open must supply them again;
        // OnAssign and OnDoIt do nothing but close after this.
        GameSceneManager.Instance.PopupFinished(this);
        GameSceneManager.Instance.CheckingMenu = false;

        selectedAssociate = null;
        trainerAssociate = null;

        onPlayerDoTask = null;
        handleAssociateDoTask = null;
        validateSelect = null;
    }

    public void OnCancel()
    {
        Close();
    }

    public void OnBackToSelect()
    {
        OpenSelectAssociatePanel();
    }

    public void OnAssign()
    {
        if(handleAssociateDoTask != null)
        {
            // Passes false for train and no trainer ID, which makes this a plain assignment.
            handleAssociateDoTask(selectedAssociate.guid, false, null);
        }

        Close();
    }

    public void OnTrain()
    {
        OpenTrainPanel();
    }

    public void OnDoIt()
    {
        if(onPlayerDoTask != null)
        {
            onPlayerDoTask();
        }

        Close();
    }

    public void OnTrainCommit()
    {
        if (handleAssociateDoTask != null)
        {
            // Passes true for train; the trainer ID is null when the player is the trainer.
            handleAssociateDoTask(selectedAssociate.guid, true, trainerAssociate != null ? trainerAssociate.guid : null);
        }

        Close();
    }

    private void DoItYourselfSelected()
    {
        SetAssociate(null, doItYourselfToggle.isOn);
    }

    private void AssistYourselfSelected()
    {
        SetAssociate(null, doItYourselfToggle.isOn);
    }

    private void TrainYourselfSelected()
    {
        SetTrainer(null, doItYourselfToggle.isOn);
    }

    private void SelectAssociate(AssociateData associateData)
    {
        // A non-null associate counts as a selection: picking an associate passes true, while
        // deselecting passes null and false.
        SetAssociate(associateData, (null != associateData));
    }

    private void SetAssociate(AssociateData associateData, bool doItYourself)
    {
        selectedAssociate = associateData;

        // Both the assign and provide-assistance panels are updated on every change.
        selectAssociatePanel.AssociateChange(associateData, doItYourself);
        provideAssistancePanel.AssociateChange(associateData, doItYourself);
    }

    private void SelectTrainer(AssociateData associateData)
    {
        SetTrainer(associateData, (null != associateData));
    }

    private void SetTrainer(AssociateData associateData, bool doTrainingYourself)
    {
        trainerAssociate = associateData;
        Debug.Log("SetTrainer - associate: " + (associateData != null ? associateData.name : "(null)") + ", doTrainingYourself: " + doTrainingYourself);
        trainAssociatePanel.TrainerChange(associateData, doTrainingYourself);
    }

    /// <summary>
    /// Entry points for the display toggles; they do nothing while no mode handler is bound.
    /// </summary>
    public void OnAssociateToggled(AssociateData associateData)
    {
        if(onAssociateToggled != null)
        {
            onAssociateToggled(associateData);
        }
    }

    public void OnDoItYourselfToggled()
    {
        if(onDoItYourselfToggled != null)
        {
            onDoItYourselfToggled();
        }
    }

    /// <summary>
    /// Hides the do-it-yourself option when the player has slipped, when noAssignments is set and
    /// the player already has an assignment, or when the validator rejects the player.
    /// </summary>
    public void ValidateDoItYourselfButton()
    {
        var profile = GameController.Instance.GameProfile;
        var show = true;

        if(profile.PlayerHasSlipped)
        {
            show = false;
        }

        if(noAssignments && profile.playerAssignment != DailyAssignment.None)
        {
            show = false;
        }

        if(validateSelect != null && !validateSelect.ValidatePlayer())
        {
            show = false;
        }

        doItYourselfToggleButton.SetActive(show);
    }

    /// <summary>
    /// Receives the associate's guid, whether this is training, and the trainer's guid or null.
    /// </summary>
    public delegate void HandleAssociateDoTask(string associateId, bool train, string trainerID);
    public delegate void OnAssociateDoTask(AssociateCharacter associate, bool receivingTraining);
    public delegate void OnPlayerDoTask();
}
