/*
 * Serializable snapshot of the runtime fields of BackStockSectionInfo. The parameterless
 * constructor serves deserialization, and the other copies from a live section info.
 */
using System;
using UnityEngine;

[Serializable]
public class BackStockSectionInfoSaveData
{
    public CapBinData capBinData;
    public float boxes;
    public SalesFloorTask salesFloorTask;

    public BackStockSectionInfoSaveData()
    {
    }

    public BackStockSectionInfoSaveData(BackStockSectionInfo sectionInfo)
    {
        Copy(sectionInfo);
    }

    public void Copy(BackStockSectionInfo sectionInfo)
    {
        capBinData = sectionInfo.capBinData;
        boxes = sectionInfo.boxes;
        salesFloorTask = sectionInfo.salesFloorTask;
    }
}
