/*
 * Serializable record of one overstock cart: its section and backroom ids, its reason, scan and
 * investigation flags, and product counts.
 */
using System;

[Serializable]
public class OverstockCartData
{
    public string sectionId = string.Empty;
    public string backRoomId = string.Empty;
    public int cartId = 0;
    public InventoryOverstockReason reason;
    public bool scanned;
    public bool startInvestigating = false;
    public ProductData productData;
    public int binCount;
    public int salesFloorCount;
}
