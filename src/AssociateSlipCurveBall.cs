/*
 * Runs the associate slip curve ball: an associate falls, the store loses sales and CFF at once,
 * and lunch stays blocked until the player assists. Its Chance is zero, so the controller's random
 * roll never picks it. It starts only through ConvertToAssociateSlip, which stores the fallen
 * character and makes this the active curve ball.
 */
using UnityEngine;
using ObleDor;
using ObleDor.Data;

public class AssociateSlipCurveBall : ACurveBallBase
{
    private Character targetAssociate;
    private bool blocksLunch = true;

    public override float Chance => 0f;

    public override int PenaltyTimer => 0;

    public override bool HasPenaltyTimer => false;

    public override bool BlocksLunch => blocksLunch;

    public override void Penalize()
    {
        GameProperties gp = GameProperties.Instance;
        gameController.Penalize("Associate Slip", gp.associateSlipSalesPenalty, 0, gp.associateSlipCffPenalty);
    }

    public override void Begin()
    {
        Debug.Log("Starting Associate Slip - Associate: " + targetAssociate.ID, targetAssociate);

        gameProfile.associateSlipId = targetAssociate.ID;
        targetAssociate.Slip();

        PlayerWorking = false;
        blocksLunch = true;

        Penalize();
    }

    /// <summary>
    /// Clears the slip id saved on the profile and unblocks lunch before reporting the task
    /// finished.
    /// </summary>
    public void Assisted()
    {
        blocksLunch = false;

        gameProfile.associateSlipId = null;

        targetAssociate.Assisted();

        gameController.FinishedTask("Associate Slip", 0, 0, 0, true, false);
        Finished();
    }

    /// <summary>
    /// Restores the target character without calling Begin, so the slip and its penalty are not
    /// applied a second time.
    /// </summary>
    public void ReconnectCharacter(Character character)
    {
        targetAssociate = character;
    }

    public override void Fail()
    {
        gameController.FinishedTask("Associate Slip Fail", gameProperties.associateSlipSalesPenalty, 0, gameProperties.associateSlipCffPenalty, false, false);
        Finished();
    }

    public void ConvertToAssociateSlip(Character character)
    {
        targetAssociate = character;
        CurveBallController.ChangeToCurveBall(this);
    }
}
