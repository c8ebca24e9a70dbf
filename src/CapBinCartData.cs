/*
 * Cart of cap bin items keyed by each item's sectionTarget, so it holds at most one entry per
 * section. Adding, removing or emptying sends itemAdded or itemRemoved to the event manager of
 * each of GameController and GameSceneManager that is active. The computed Count and HasItems are
 * kept out of JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

[Serializable]
public class CapBinCartData
{
    public const string ItemAdded = "itemAdded";
    public const string ItemRemoved = "itemRemoved";

    public Dictionary<string, CapBinData> cartData = new Dictionary<string, CapBinData>();

    #region Getters
    [Newtonsoft.Json.JsonIgnore]
    public bool HasItems
    {
        get
        {
            return cartData.Count > 0;
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public int Count
    {
        get
        {
            return cartData.Count;
        }
    }
    #endregion

    public void AddItem(CapBinData capBinData)
    {
        // Dictionary.Add throws on a duplicate sectionTarget, and no event is sent then.
        cartData.Add(capBinData.sectionTarget, capBinData);
        
        SendEvent(ItemAdded);
    }

    public bool RemoveItem(string sectionId)
    {
        bool shouldTakeSalesFloorProduct = false;

        CapBinData capBinData;
        if (cartData.TryGetValue(sectionId, out capBinData))
        {
            cartData.Remove(sectionId);
            // Returns true only when an item was removed and it was not meant to be binned. A
            // missing section returns false without an event.
            shouldTakeSalesFloorProduct = false == capBinData.ShouldBeBinned;

            SendEvent(ItemRemoved);
        }

        return shouldTakeSalesFloorProduct;
    }

    public bool ContainsItem(string sectionId)
    {
        return cartData.ContainsKey(sectionId);
    }

    public bool ShouldItemHaveBeenBinned(string sectionId)
    {
        CapBinData capBinData;
        if (cartData.TryGetValue(sectionId, out capBinData))
        {
            return capBinData.ShouldBeBinned;
        }

        return false;
    }

    public void Empty()
    {
        cartData.Clear();

        // Sends itemRemoved even when the cart was already empty.
        SendEvent(ItemRemoved);
    }

    private void SendEvent(string ev)
    {
        if (Singleton<GameController>.IsActive)
        {
            Singleton<GameController>.Instance.EventManager.SendEvent(ev);
        }

        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.SendEvent(ev);
        }
    }
}
