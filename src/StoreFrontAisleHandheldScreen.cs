/*
 * A handheld screen for a store front aisle that offers fill-outs only when the aisle needs them.
 * Choosing fill-outs goes through PerformTask. On the player path the player walks to the aisle
 * area before the task handler runs; on the associate path the fill-out is assigned to the
 * associate.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoreFrontAisleHandheldScreen : HandheldScreen
{
    public const string StoreFrontAisleHandheldName = "frontAisleHandheld";

    [SerializeField] private GameObject fillOutsButton;
    [SerializeField] private TextMeshProUGUI fillOutsButtonText;

    private StoreFrontAisle aisle;


    public override string ScreenName => StoreFrontAisleHandheldName;

    public void OnFillOut()
    {
        gameSceneManager.PerformTask(DailyTaskType.Fillouts, PlayerDoFillOuts, AssociateDoFillOuts, aisle);
        // Closes at once; the player's walk and the task start later, from the callback.
        Close();
    }

    private void PlayerDoFillOuts()
    {
        MovePlayerToAndAct(aisle.InteractableArea, OnFillOutStarted);
    }

    private void AssociateDoFillOuts(AssociateCharacter associate, bool receivingTraining)
    {
        associate.AssignFillOut(aisle);
    }

    private void OnFillOutStarted()
    {
        gameSceneManager.PlayerTaskHandler.DoFillOuts(aisle);
        Close();
    }

    public void Open(StoreFrontAisle aisle)
    {
        this.aisle = aisle;
        StoreFrontAisleData aisleData = aisle.AisleData;

        fillOutsButton.SetActive(aisle.NeedsFillout);
        fillOutsButtonText.text = gameProperties.fillOutButtonText;


        handheldUI.Open(this);
    }
}
