/*
 * Runs the spill curveball. Begin picks one of the department's spill ids at random, writes it
 * with fail and immunity deadlines to the shared game profile, and sends the begin event that
 * spill locations listen for. The round ends through Guard or Success, which score it, or through
 * Clean, Slipped and AutoFail, which fail it and hand the location to the code white curveball.
 * Every ending passes through CleanUp.
 */
using Newtonsoft.Json;
using UnityEngine;
using ObleDor.Data;

public class SpillCurveBall : ACurveBallBase
{
    public const string SpillBeginEvent = "spillBegin";
    public const string SpillEndEvent = "spillEnd";

    /// <summary>
    /// Guard clears this just before succeeding; Begin sets it back.
    /// </summary>
    private bool blocksLunch = true;

    public override float Chance => gameProperties.spillChance;

    public override bool BlocksLunch => blocksLunch;

    public override int PenaltyTimer => gameProperties.spillTimerRate;

    public override bool CanDoCurveball()
    {
        var data = gameController.GetDepartmentData();
        // With no spill ids configured, Begin could not pick a location, so the curveball is not
        // offered.
        if (data.spillsIds == null || data.spillsIds.Length == 0)
            return false;

        return true;
    }

    public override void Penalize()
    {
        // Profiles with the tutorial flag take a score penalty and a message. Otherwise the
        // auto-fail deadline is moved later by the penalty timer.
        if (gameProfile.tutorialSpill == true)
        {
            gameController.Penalize("Spill", 0, 0, gameProperties.spillTimerCffPenalty);
            gameSceneManager.AddMessage(gameProperties.spillPenaltyMessage, MessageUIType.Negative);
        }
        else
        {
            gameProfile.spillFailTime += PenaltyTimer;
        }
    }

    public override void Begin()
    {
        Debug.Log("Starting Spill curve ball");

        var data = gameController.GetDepartmentData();
        // pick a random spill
        var id = data.spillsIds[Random.Range(0, data.spillsIds.Length)];
        gameProfile.spillLocationId = id;
        // set up autofail time
        gameProfile.spillFailTime = GameTime.Time + gameProperties.spillAutoFailTime;

        // set immunity time
        var immunityTime = GameTime.Time + gameProperties.spillImmunityTime;
        // Kept on the static field read by SpillLocation.HasImmunity and also on the profile.
        SpillLocation.SpillImmunityTime = immunityTime;
        gameProfile.spillImmunityTime = immunityTime;

        gameController.EventManager.SendEvent(SpillBeginEvent);

        PlayerWorking = false;
        blocksLunch = true;
    }

    public void Clean(SpillLocation spillLocation)
    {
        // Fail clears the spill state and sends the end event before the location is converted to
        // code white.
        Fail();

        curveBallController.CodeWhiteCurveBall.ConvertToCodeWhite(spillLocation, null);
        gameSceneManager.AddMessage(gameProperties.spillFailCodeWhiteMsg, MessageUIType.Negative);
    }

    public void Slipped(SpillLocation spillLocation, Customer customer)
    {
        Fail();

        curveBallController.CodeWhiteCurveBall.ConvertToCodeWhite(spillLocation, customer);
    }

    public void AutoFail(SpillLocation spillLocation)
    {
        Fail();

        curveBallController.CodeWhiteCurveBall.ConvertToCodeWhite(spillLocation, null);
    }

    public void Guard()
    {
        blocksLunch = false;
        Success();
    }

    public void Success()
    {
        gameController.FinishedTask("Code White", 0, 0, gameController.GetTaskScores().spillCffScore, true, true);
        CleanUp();
    }

    public override void Fail()
    {
        gameController.Penalize("Code White Fail", 0, 0, gameController.GetTaskScores().spillCffPenalty);
        CleanUp();
    }

    private void CleanUp()
    {
        // Clearing the id makes each SpillLocation's CheckSpill, run by the end event below, hide
        // its spill.
        gameProfile.spillLocationId = string.Empty;
        gameProfile.spillImmunityTime = 0;
        gameProfile.spillFailTime = 0;

        gameController.EventManager.SendEvent(SpillEndEvent);
        Finished();
    }
}
