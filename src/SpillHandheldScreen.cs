/*
 * Offers two ways to handle a spill, guarding it or cleaning it; each starts with an
 * emergency-speed walk to the spill. Guarding starts an open-ended action and an interaction
 * chosen by spill type, flags the spill and the spill curve ball as being worked, and puts the
 * player in a guarding state. Guarding ends when OnEmployeeArrived schedules a finish at a
 * game-clock time; the finish stops guarding, marks the curve ball guarded and stops the action.
 * Cleaning starts a timed action plus a coroutine that ends it at a random real-time fraction of
 * the clean length, then cleans the spill.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

public class SpillHandheldScreen : HandheldScreen
{
    public const string SpillName = "spill";

    [SerializeField] private TextMeshProUGUI guardButtonText;
    [SerializeField] private TextMeshProUGUI cleanButtonText;
    private InteractionBlock cleanInteraction;

    private SpillLocation spillLocation;


    public override string ScreenName => SpillName;

    public void OnGuard()
    {
        MovePlayerToAndAct(spillLocation.InteractableObject, OnStartGuard, PlayerCharacterSpeed.Emergency);
    }

    private void OnStartGuard()
    {
        PlayerCharacter playerCharacter = gameSceneManager.PlayerCharacter;

        gameSceneManager.DoAction(gameProperties.spillGuardActionText, gameProperties.spillGuardAccel);

        InteractionBlock guardInteraction = null;
        switch (spillLocation.SpillType)
        {
            case SpillType.Water:
                guardInteraction = Library<TaskInteractionList>.Instance.SpillGuardWaterInteraction;
                break;
            case SpillType.Dirt:
                guardInteraction = Library<TaskInteractionList>.Instance.SpillGuardDirtInteraction;
                break;
            // An unknown spill type is logged and falls back to the water interaction, so guarding
            // still plays.
            default:
                Debug.LogError("Unkwown spill: " + spillLocation.SpillType);
                guardInteraction = Library<TaskInteractionList>.Instance.SpillGuardWaterInteraction;
                break;
        }

        Singleton<InteractionHandlerMaster>.Instance.Play(guardInteraction, playerCharacter,
            spillLocation.InteractableObject);

        spillLocation.BeingCleaned = true;
        gameController.CurveBallController.SpillCurveBall.PlayerWorking = true;

        playerCharacter.StartGuardingSpill();
        Close();
    }

    public void OnEmployeeArrived(Character character)
    {
        // Completion is measured on the game clock. For example, GameTime.Time 500 and
        // spillGuardClockTime 30 give a finish at 530.
        int completion = GameTime.Time + gameProperties.spillGuardClockTime;

        character.InteractionBrain.taskCompletionTime = completion;
        gameSceneManager.StartCoroutine(
            _Wait(completion)
        );

        if (character is Employee)
        {
            (character as Employee).isCleaner = true;
        }
    }

    private IEnumerator _Wait(int completionTime)
    {
        // Checks once per frame until the game clock reaches the completion time.
        while (GameTime.Time < completionTime)
        {
            yield return null;
        }

        OnGuardFinished();
    }

    private void OnGuardFinished()
    {
        gameSceneManager.PlayerCharacter.StopGuardingSpill();

        gameController.CurveBallController.SpillCurveBall.Guard();
        gameSceneManager.StopAction();
    }

    public void OnClean()
    {
        MovePlayerToAndAct(spillLocation.InteractableObject, OnStartClean, PlayerCharacterSpeed.Emergency);
    }

    private void OnStartClean()
    {
        cleanInteraction = Library<TaskInteractionList>.Instance.SpillCleanInteraction;
        gameSceneManager.DoAction(gameProperties.spillCleanLength, gameProperties.spillCleanClockTime,
            gameProperties.spillCleanActionText,
            null, cleanInteraction, spillLocation.InteractableObject);

        // Stops after 30% to 90% of spillCleanLength in real seconds; for example, a length of 10
        // stops between 3 and 9 seconds. WaitForSecondsRealtime ignores the time scale.
        gameSceneManager.StartCoroutine(
            OnCleanFinished(Random.Range(0.3f, 0.9f) * gameProperties.spillCleanLength)
        );

        spillLocation.BeingCleaned = true;
        gameController.CurveBallController.SpillCurveBall.PlayerWorking = true;

        Close();
    }

    private IEnumerator OnCleanFinished(float shutdownTime)
    {
        yield return new WaitForSecondsRealtime(shutdownTime);
        gameSceneManager.StopAction();
        gameSceneManager.PlayerCharacter.CancelInteraction();

        gameSceneManager.PlayerCharacter.Celebrate(false);

        gameController.CurveBallController.SpillCurveBall.Clean(spillLocation);

        // The interaction stored in OnStartClean is stopped here after the spill is cleaned.
        if (null != cleanInteraction)
        {
            cleanInteraction.Stop();
        }
    }

    public void OnCancel()
    {
        Close();
    }

    public void Open(SpillLocation spillLocation)
    {
        this.spillLocation = spillLocation;

        // Each button label inserts its clock time into the configured format string.
        guardButtonText.text = string.Format(gameProperties.spillGuardButtonText, gameProperties.spillGuardClockTime);
        cleanButtonText.text = string.Format(gameProperties.spillCleanButtonText, gameProperties.spillCleanClockTime);

        handheldUI.Open(this);
        UIUtil.RebuildLayoutGroups(transform);
    }
}
