/*
 * Lunch break prompt that remembers which worker it concerns, either an associate's guid or the
 * literal Player, and shows the matching text. OnAssign passes that id to the scene manager's
 * register lunch assignment and then closes. Close also reports to the scene manager that the
 * popup has finished.
 */
using TMPro;
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// IU popup for when associate is in the correct spot for the lunch break.
/// </summary>
public class RegisterLunchAssignmentUi : SimplePopup
{
    [SerializeField] private TextMeshProUGUI textField = null;

    private string workerId = null;

    #region Public Methods

    public void Prep(AssociateData associate)
    {
        workerId = associate.guid;
        textField.text = GameProperties.Instance.registerLunchBreakText.Replace("{name}", associate.name);
    }

    public void PrepPlayer()
    {
        workerId = "Player";
        textField.text = GameProperties.Instance.registerLunchBreakPlayerText;
    }

    #endregion

    #region Unity Methods

    public override void Close()
    {
        base.Close();
        GameSceneManager.Instance.PopupFinished(this);
    }

    #endregion

    #region Internal Methods & Event Handlers

    public void OnAssign()
    {
        GameSceneManager.Instance.OpenRegisterLunchAssignment(workerId);
        Close();
    }

    #endregion
}
