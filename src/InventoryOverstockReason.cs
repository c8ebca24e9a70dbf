/*
 * Lists three overstock reasons with the implicit values zero, one and two.
 */
using ObleDor.Data;

public enum InventoryOverstockReason
{
    Plugged,
    MissingLabel,
    Overstocked
}
