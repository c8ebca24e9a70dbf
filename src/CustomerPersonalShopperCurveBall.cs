/*
 * Customer curve ball for personal shopper requests: takes its roll weight from GameProperties,
 * its CFF score and penalty from the task scores, and reports the PersonalShopper type.
 */
using UnityEngine;
using ObleDor;
using ObleDor.Data;

public class CustomerPersonalShopperCurveBall : ACurveBallCustomer
{
    public override float Chance => gameProperties.customerPersonalShopperChance;

    public override float Score => gameController.GetTaskScores().customerPersonalShopperCffScore;

    public override float Penalty => gameController.GetTaskScores().customerPersonalShopperCffPenalty;

    public override CustomerCurveBallType CurveBallType => CustomerCurveBallType.PersonalShopper;
}
