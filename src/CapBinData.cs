/*
 * Counts for one product in a section. ShouldBeBinned holds once the sales floor count reaches the
 * shelf cap, for example shelfCap 6 with salesFloorCount 6.
 */
using System;
using UnityEngine;

[Serializable]
public class CapBinData
{
    public string sectionTarget;
    public ProductData productData;
    public int binCount;
    public int salesFloorCount;

    [Newtonsoft.Json.JsonIgnore]
    public int OnHandCount
    {
        get
        {
            return binCount + salesFloorCount;
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public bool ShouldBeBinned
    {
        get
        {
            return salesFloorCount >= productData.shelfCap;
        }
    }
}
