/*
 * Grocery dry goods department job that uses the base daily task generation unchanged.
 */
using UnityEngine;
using ObleDor.Data;

public class GroceryDryGoodsDepartmentJob : DepartmentJob
{
    public override Department Department { get { return global::Department.GroceryDryGoods; } }

    public override GameScene GameScene { get { return global::GameScene.GroceryDryGoods; } }
}
