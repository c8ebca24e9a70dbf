/*
 * Serializable snapshot of an aisle's fillout count, used to save and restore StoreFrontAisleData.
 */
using System;

[Serializable]
public class StoreFrontAisleSaveData
{
    public int filloutCount;

    public StoreFrontAisleSaveData()
    { }

    public StoreFrontAisleSaveData(StoreFrontAisleData aisleData)
    {
        Copy(aisleData);
    }

    public void Copy(StoreFrontAisleData aisleData)
    {
        filloutCount = aisleData.FilloutCount;
    }
}
