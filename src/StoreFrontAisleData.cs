/*
 * Serializable aisle record whose fillout count decides whether the aisle needs work and an
 * indicator.
 */
using System;
using ObleDor;

[Serializable]
public class StoreFrontAisleData
{
    public Department department;
    public string aisle;
    /// <summary>
    /// Private and not marked SerializeField, so Unity does not store it in the asset; it persists
    /// only through StoreFrontAisleSaveData.
    /// </summary>
    private int filloutCount;

    public bool NeedsFillout
    {
        get { return 0 < filloutCount; }
    }

    public bool NeedsIndicator
    {
        get { return NeedsFillout && !ObleDor.Data.Singleton<GameSceneManager>.Instance.IsAssociateTarget(this); }
    }

    public int FilloutCount
    {
        get { return filloutCount; }
        set { filloutCount = value; }
    }

    public void Clean()
    {
        filloutCount = 0;
    }

    public void Copy(StoreFrontAisleSaveData saveData)
    {
        filloutCount = saveData.filloutCount;
    }
}
