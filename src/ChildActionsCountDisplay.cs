/*
 * Shows a count badge of cap bin cart entries plus overstock carts under investigation, recomputed
 * whenever the game controller raises the "ctc" event. A Start coroutine waits for the game
 * controller, subscribes and refreshes once; OnDestroy unsubscribes while the controller is still
 * active. When set to be department-specific, the display hides outright for any department other
 * than the one being managed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class ChildActionsCountDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private TextMeshProUGUI countDisplay;

    [SerializeField]
    private bool departmentSpecific;
    [SerializeField]
    private Department department;

    /// <summary>
    /// Editor-time default: with no root assigned, the badge toggles this object itself.
    /// </summary>
    private void OnValidate()
    {
        if (null == root)
        {
            root = gameObject;
        }
    }

    private System.Collections.IEnumerator Start()
    {
        while (!Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        Singleton<GameController>.Instance.EventManager.AddListener("ctc", Refresh);

        Refresh();
    }

    private void OnDestroy()
    {
        if (Singleton<GameController>.IsActive)
        {
            Singleton<GameController>.Instance.EventManager.RemoveListener("ctc", Refresh);
        }
    }

    private void Refresh()
    {
        GameProfile gameProfile = Singleton<GameController>.Instance.GameProfile;

        if (departmentSpecific)
        {
            if (department != gameProfile.managingDepartment)
            {
                // This hides the whole object, not just root, and returns before any count is
                // computed.
                gameObject.SetActive(false);
                return;
            }
        }

        // For example, two entries in the cap bin cart and one overstock cart under investigation
        // give a badge of 3.
        int count = gameProfile.capBinCart.Count;

        List<OverstockCartData> overstockCarts = gameProfile.overstockCarts;

        foreach (OverstockCartData overStockCart in overstockCarts)
        {
            if (overStockCart.startInvestigating)
            {
                count++;
            }
        }

        // Hiding comes first; the text is rewritten only for a positive count, so a hidden badge
        // keeps its last number.
        root.SetActive(0 != count);

        if (count > 0)
        {
            countDisplay.text = count.ToString();
        }
    }
}
