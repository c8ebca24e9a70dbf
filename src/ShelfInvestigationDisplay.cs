/*
 * Shelf view for an overstock cart: opening hides every variant in all three groups, then shows
 * one variant from the group matching the cart's overstock reason, chosen from the section id.
 */
using UnityEngine;

public class ShelfInvestigationDisplay : MonoBehaviour
{
    [SerializeField] private GameObject[] pluggedDisplays = null;
    [SerializeField] private GameObject[] missingLabelDisplays = null;
    [SerializeField] private GameObject[] stockedDisplays = null;

    public void Open(OverstockCartData cartData)
    {
        gameObject.SetActive(true);

        HideAll(pluggedDisplays);
        HideAll(missingLabelDisplays);
        HideAll(stockedDisplays);

        GameObject[] displays = null;
        switch(cartData.reason)
        {
            case InventoryOverstockReason.Plugged:
                displays = pluggedDisplays;
                break;
            case InventoryOverstockReason.MissingLabel:
                displays = missingLabelDisplays;
                break;
            case InventoryOverstockReason.Overstocked:
                displays = stockedDisplays;
                break;
        }

        // The absolute hash modulo the group length picks the variant, so one section id keeps
        // showing the same variant; e.g. hash 7 with 3 variants shows index 1.
        var hash = System.Math.Abs((cartData.sectionId).GetHashCode());
        var display = displays[hash % displays.Length];
        display.SetActive(true);
    }

    private void HideAll(GameObject[] displays)
    {
        foreach(var d in displays)
        {
            d.SetActive(false);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
