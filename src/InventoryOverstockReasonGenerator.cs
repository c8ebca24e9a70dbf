/*
 * Picks a random overstock reason. Half the time it returns the enum value with underlying 0 or 1,
 * each equally likely; otherwise it returns Overstocked.
 */
using System;
using UnityEngine;

public static class InventoryOverstockReasonGenerator
{
    private static readonly InventoryOverstockReason[] reasons =
            Enum.GetValues(typeof(InventoryOverstockReason)) as InventoryOverstockReason[];

    public static InventoryOverstockReason Generate()
    {
        if (UnityEngine.Random.value < 0.5f)
        {
            int option = UnityEngine.Random.value < 0.5f ? 1 : 0;
            return (InventoryOverstockReason)option;
        }

        return InventoryOverstockReason.Overstocked;
    }
}
