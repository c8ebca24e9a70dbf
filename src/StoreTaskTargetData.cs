/*
 * Holds a target's id, type and department. Unity serialization skips salesFloorTask, and Copy
 * restores it from save data.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreTaskTargetData
{
    [Guid] public string id;
    public StoreTargetType targetType;
    public Department department;

    [NonSerialized, HideInInspector]
    public SalesFloorTask salesFloorTask;

    public void Copy(StoreTaskTargetSaveData saveData) {
        salesFloorTask = saveData.salesFloorTask;
    }
}
