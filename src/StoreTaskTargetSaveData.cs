/*
 * Carries a target's salesFloorTask for saving, taking it from StoreTaskTargetData;
 * StoreTaskTargetData.Copy moves it back.
 */
using System;

using Newtonsoft.Json;

[Serializable]
public class StoreTaskTargetSaveData {
    public SalesFloorTask salesFloorTask;

    public StoreTaskTargetSaveData() { }
    public StoreTaskTargetSaveData(StoreTaskTargetData targetData) {
        Copy(targetData);
    }

    public void Copy(StoreTaskTargetData targetData) {
        salesFloorTask = targetData.salesFloorTask;
    }
}
