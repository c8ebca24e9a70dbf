/*
 * Runs the Code White curve ball: a customer slips, CFF drops every penalty period until the
 * player assists, and lunch stays blocked until then. A roll picks a random customer in the
 * player's current area who can slip. ConvertToCodeWhite instead supplies the spill location and,
 * optionally, the customer, then makes this the active curve ball.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor;
using ObleDor.Data;

public class CodeWhiteCurveBall : ACurveBallBase
{
    private SpillLocation spillLocation;
    private Customer targetCustomer;
    private bool blocksLunch = true;

    public override float Chance => gameProperties.codeWhiteChance;

    public override int PenaltyTimer => gameProperties.codeWhiteTimerRate;

    public override bool BlocksLunch => blocksLunch;

    public override void Penalize()
    {
        gameController.Penalize("Code White", 0, 0, gameController.GetTaskScores().codeWhiteTimerCffPenalty);
    }

    /// <summary>
    /// Uses targetCustomer when one was converted in. Otherwise it makes up to 20 random picks from
    /// the profile's customers, looking for one that can slip in the current scene. If the list is
    /// empty or every pick misses, it asks the scene manager for a new Code White customer.
    /// </summary>
    public override void Begin()
    {
        List<CustomerData> customers = gameController.GameProfile.customers;
        int attempts = 20;
        CustomerData customer = null;
        GameScene currentArea = gameController.CurrentSceneInfo.gameScene;
        if (null != targetCustomer)
        {
            customer = targetCustomer.CustomerData;
        }
        else
        {
            if (customers.Count > 0)
            {
                do
                {
                    customer = customers[Random.Range(0, customers.Count)];
                    if (customer.CanSlip && customer.location == currentArea)
                    {
                        break;
                    }
                    customer = null;
                }
                while (--attempts > 0);
            }

            if (customer == null || attempts == 0)
            {
                customer = gameSceneManager.CreateCodeWhiteCustomer();
            }
        }

        customer.currentCurveBall = CustomerCurveBallType.CodeWhite;

        Debug.Log("Starting Code White, customer: " + customer.id, customer.customerCharacter);

        // A customer without a spawned character still gets tagged with the curve ball, but
        // nothing plays a slip.
        if (null != customer.customerCharacter)
        {
            customer.customerCharacter.Slip(spillLocation);
        }

        // The spill location and the target customer are used once. Clearing them means a later
        // roll that was not converted passes null to Slip and picks a customer of the store.
        spillLocation = null;
        targetCustomer = null;
        blocksLunch = true;
        PlayerWorking = false;
    }

    /// <summary>
    /// Clearing the curve ball type and marking the customer as interacted with happen before
    /// FinishedTask reports success.
    /// </summary>
    public void Assisted(CustomerData customer)
    {
        blocksLunch = false;
        customer.currentCurveBall = CustomerCurveBallType.None;
        customer.interactedWithPlayer = true;
        gameController.FinishedTask(CustomerCurveBallType.CodeWhite, true, true);
        Finished();
    }

    public override void Fail()
    {
        gameController.FinishedTask(CustomerCurveBallType.CodeWhite, false, true);
        Finished();
    }

    public void ConvertToCodeWhite(SpillLocation spillLocation, Customer customer = null)
    {
        this.spillLocation = spillLocation;
        targetCustomer = customer;
        CurveBallController.ChangeToCurveBall(this);
    }
}
