/*
 * Popup whose continue button tells the scene manager the cheer is finished.
 */
using UnityEngine;
using ObleDor.Data;

public class CheerUI: SimplePopup
{
    public void OnContinue()
    {
        GameSceneManager.Instance.FinishCheer();
    }
}
