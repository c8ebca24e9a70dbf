/*
 * Routes the help popup's three buttons to the scene manager: replaying the intro, opening the
 * inventory overstock help, and playing the opening tutorials.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ObleDor.Data;

public class HelpPopup : SimplePopup
{
    public void OnReplayIntroduction()
    {
        Singleton<GameSceneManager>.Instance.ReplayIntro();
    }

    public void OnInventoryOverstock()
    {
        Singleton<GameSceneManager>.Instance.TutorialController.OpenInventoryOverstockHelp();
    }

    public void OnHelpControls()
    {
        Singleton<GameSceneManager>.Instance.TutorialController.PlayOpeningTutorials();
    }
}
