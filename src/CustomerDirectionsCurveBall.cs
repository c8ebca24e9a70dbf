/*
 * Customer curve ball for directions requests: takes its roll weight from GameProperties, its CFF
 * score and penalty from the task scores, and reports the Directions type.
 */
using UnityEngine;
using ObleDor;
using ObleDor.Data;

public class CustomerDirectionsCurveBall : ACurveBallCustomer
{
    public override float Chance => gameProperties.customerDirectionsChance;

    public override float Score => gameController.GetTaskScores().customerDirectionsCffScore;

    public override float Penalty => gameController.GetTaskScores().customerDirectionsCffPenalty;

    public override CustomerCurveBallType CurveBallType => CustomerCurveBallType.Directions;
}
