/*
 * Electronics department job that uses the base daily task generation unchanged.
 */
using UnityEngine;
using ObleDor.Data;

public class ElectronicsDepartmentJob : DepartmentJob
{
    public override Department Department { get { return global::Department.Electronics; } }

    public override GameScene GameScene { get { return global::GameScene.Electronics; } }
}
