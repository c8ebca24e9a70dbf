/*
 * Popup for unassigned watering: closing reports to GameSceneManager, and OnAssign opens the
 * watering assignment before closing.
 */
using UnityEngine;
using ObleDor.Data;

public class WateringUnassignedUi : SimplePopup
{
    public override void Close()
    {
        base.Close();       
        Singleton<GameSceneManager>.Instance.PopupFinished(this);
    }

    public void OnAssign()
    {
        Singleton<GameSceneManager>.Instance.OpenWateringAssignment();
        Close();
    }
}
