/*
 * Ties the department job base to the Apparel department and its game scene.
 */
using UnityEngine;

public class ApparelDepartmentJob : DepartmentJob
{
    public override Department Department => Department.Apparel;

    public override GameScene GameScene => GameScene.Apparel;
}
