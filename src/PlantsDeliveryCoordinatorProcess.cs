/*
 * Runs the plant delivery event on delivery days, driven by game-time updates. It shows a warning
 * at one time, recruits eligible characters from the start time until the finish time, then
 * releases them and closes the event. Recruited characters are kept in a list so that Finish can
 * call FinishPlantDelivery on each one. Two seconds after Finish, OpenStockPlantsAvailable and
 * EndPlantsDelivery are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlantsDeliveryCoordinatorProcess : ACoordinatorProcess
{
    private PlantsDeliveryHandler plantsDeliveryHandler;

    private int startTime;

    private int finishTime;

    private List<WorkingCharacter> workingCharacters = new List<WorkingCharacter>(5);

    public bool IsActive
    {
        get
        {
            return gameProfile.HasLargeItemCurveBall;
        }
    }

    public override void Init()
    {
        base.Init();

        plantsDeliveryHandler = gameSceneManager.PlantsDeliveryHandler;

        workingCharacters.Clear();

        startTime = gameProperties.plantDeliveryTime;
        finishTime = gameProperties.PlantsDeliveryFinishTime;

        // Outside delivery days no listener is added, so time events never reach OnTimeUpdated.
        if (gameProfile.IsPlantDeliveryDay)
        {
            gameSceneManager.EventManager.AddListener("timeUpdated", OnTimeUpdated);
        }
    }

    public void OnTimeUpdated()
    {
        int time = GameTime.Time;

        // Once the profile marks the delivery as finished, every update is ignored.
        if (false == gameProfile.plantDeliveryFinished)
        {
            // Warn
            if (time == gameProperties.plantDeliveryWarningTime)
            {
                gameSceneManager.AddMessage(gameProperties.plantDeliveryWarning);
            }

            // Start
            if (time == startTime)
            {
                Begin();
                CheckCharactersForPlantDelivery();
            }

            // Check
            else if ((time >= startTime) && (time < finishTime))
            {
                // Recruiting repeats on each update strictly between the start and finish times,
                // picking up any character that now reports CanHelpPlantDelivery.
                CheckCharactersForPlantDelivery();
            }

            // Finish
            else if (time > finishTime)
            {
                // Finish runs on the first update after finishTime; an update at exactly
                // finishTime does nothing.
                Finish();
            }
        }
    }

    private void Begin()
    {
        plantsDeliveryHandler.StartPlantsDelivery();
    }

    private void Finish()
    {
        // Reset workers
        foreach (WorkingCharacter workingCharacter in workingCharacters)
        {
            workingCharacter.FinishPlantDelivery();
        }

        workingCharacters.Clear();

        // Close coordination process
        gameController.FinishedPlantsDelivery();

        // WaitForSeconds uses scaled time, so a lowered timeScale stretches the two-second delay.
        StartCoroutine(_WaitForCelebration());
    }

    private IEnumerator _WaitForCelebration()
    {
        yield return new WaitForSeconds(2f);

        gameSceneManager.OpenStockPlantsAvailable();

        plantsDeliveryHandler.EndPlantsDelivery();
    }

    /// <summary>
    /// Recruits one character: its task deadline becomes the delivery finish time, then it is given
    /// the delivery task and only then sent walking, since giving the task cancels any walk.
    /// </summary>
    private void AddWorkingCharacter(WorkingCharacter workingCharacter)
    {
        int workingCharacterCount = workingCharacters.Count;

        workingCharacters.Add(workingCharacter);

        // Change completion time according to PlantsDelivery
        workingCharacter.InteractionBrain.taskCompletionTime = gameProperties.PlantsDeliveryFinishTime;

        workingCharacter.StartPlantDelivery();

        // Tell the character to do the task
        workingCharacter.TaskHandler.DoPlantDelivery();
    }

    private void CheckCharactersForPlantDelivery()
    {
        // Check player
        if (gameSceneManager.PlayerCharacter.CanHelpPlantDelivery)
        {
            AddWorkingCharacter(gameSceneManager.PlayerCharacter);
        }

        // Check workers
        List<AssociateCharacter> associates = gameSceneManager.Associates;

        foreach (AssociateCharacter associateCharacter in associates)
        {
            // Associates must be both working and able to help; the player only needs to be able
            // to help.
            if (associateCharacter.IsWorking)
            {
                if (associateCharacter.CanHelpPlantDelivery)
                {
                    AddWorkingCharacter(associateCharacter);
                }
            }
        }
    }
}
