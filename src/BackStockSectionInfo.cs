/*
 * Per-section back-stock state. The serialized department, aisle and id identify the section. Cap
 * bin data, box fill fraction and sales floor task are runtime fields: Copy restores them from
 * BackStockSectionInfoSaveData and Clean clears them. A null capBinData or salesFloorTask means no
 * such work.
 */
using System;
using UnityEngine;
using ObleDor.Data;

[Serializable]
public class BackStockSectionInfo
{
    #region Public Serializable Fields
    public Department department;
    public string aisle;
    public string id;
    #endregion

    #region Public Non-Serialized Fields
    // Data that will not be automatically saved
    [NonSerialized]
    [HideInInspector]
    public CapBinData capBinData;  // null = no scan needed

    [NonSerialized]
    [HideInInspector]
    public float boxes;

    [NonSerialized]
    [HideInInspector]
    public SalesFloorTask salesFloorTask;  // null = no task needed
    #endregion

    #region Getters
    public bool NeedsCapBin
    {
        get
        {
            return false == (null == capBinData);
        }
    }

    public bool ShouldBeLeftInBin
    {
        get
        {
            return (null != capBinData) && capBinData.ShouldBeBinned;
        }
    }

    public bool HasSalesFloorTask
    {
        get
        {
             return false == (null == salesFloorTask);
        }
    }
    #endregion

    public void Clean()
    {
        RemoveCapBinData();
        boxes = 0;
        salesFloorTask = null;
    }

    public void Copy(BackStockSectionInfoSaveData saveData)
    {
        capBinData = saveData.capBinData;
        boxes = saveData.boxes;
        salesFloorTask = saveData.salesFloorTask;
    }

    public void RandomBoxes()
    {
        // A random value below 0.2 is raised to 0.2, keeping the fill fraction between 0.2 and 1.
        boxes = Mathf.Max(UnityEngine.Random.value, 0.2f);
    }

    public void RemoveCapBinData()
    {
        capBinData = null;
    }

    public bool HasAnyTask()
    {
        GameProfile gameProfile = Singleton<GameController>.Instance.GameProfile;

        // A section also counts as having a task while the game profile holds a cart for this
        // backroom id.
        return (null != capBinData)
                || (null != salesFloorTask)
                || (false == (null == gameProfile.GetCartByBackroomId(id)));
    }
}
