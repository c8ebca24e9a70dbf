using UnityEngine;

public abstract class WorkingCharacter : Character
{
    protected GameController gameController;
    protected GameSceneManager gameSceneManager;

    #region Props
    public abstract BaseTaskHandler TaskHandler { get; }
    public abstract DailyTaskType CurrentTask { get; }
    public abstract DailyAssignment CurrentAssigment { get; }
    /// <summary>
    /// A Register assignment always blocks helping; otherwise the character must have no current
    /// task (INVALID).
    /// </summary>
    public bool CanHelpPlantDelivery
    {
        get
        {
            if (CurrentAssigment == DailyAssignment.Register)
            {
                return false;
            }

            return DailyTaskType.INVALID == CurrentTask;
        }
    }
    #endregion

    #region Abstract/Virtual
    public abstract void StartPlantDelivery();
    public abstract void FinishPlantDelivery();
    #endregion
    
    #region Private Methods
    /// <summary>
    /// Opens the need slip assistance screen.
    /// </summary>
    protected void OpenNeedSlipAssistanceScreen()
    {
        gameSceneManager.SelectAssociateUI.OpenProvideAssistance( PlayerAssistSlip, AssociateAssistSlip,
            gameController.TaskIconResource.FallenIcon );
    }

    /// <summary>
    /// Helper function to allow the player to choose to assist this character. 
    /// </summary>
    protected void PlayerAssistSlip()
    {
        // The player handles the assist regardless of which character slipped.
        gameSceneManager.PlayerCharacter.TaskHandler.AssistFallen( this );
    }

    /// <summary>
    /// Helper function to allow the player to choose the assistant. 
    /// </summary>
    /// <param name="associateId">The associate chosen to assist help</param>
    /// <param name="train">Whether the player should train the associate that calls for help.</param>
    /// <param name="trainerID">The id of the trainer character, if any.</param>
    protected void AssociateAssistSlip(string associateId, bool train, string trainerID)
    {
        AssociateCharacter associate = gameSceneManager.GetAssociate( associateId );
        associate.AssignAssist( this );
        
        //Hide Fallen Indicator
        CheckIndicator();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Called when a Customer starts a transaction at a register that this character has access to.
    /// </summary>
    /// <param name="register"></param>
    public void CustomerAtRegister(RegisterHandler register)
    {
        Interact( register.AssociateInteractable, null );
    }
    #endregion
}
