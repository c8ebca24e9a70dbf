using System;
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Register data; only guid, department and daysOpen are serialized directly.
/// </summary>
[Serializable]
public class CashRegisterInfo
{
    public string guid;
    public Department department;
    public int[] daysOpen;

    // Data that will not be automatically saved
    [NonSerialized]
    [HideInInspector]
    public string assignedId;

    [NonSerialized]
    [HideInInspector]
    public string additionalAssignedId;	// * associate helper

    [NonSerialized]
    [HideInInspector]
    public int nextPenaltyTime;

    public void Copy(CashRegisterInfoSaveData saveData)
    {
        assignedId = saveData.assignedId;
        additionalAssignedId = saveData.additionalAssignedId;
        nextPenaltyTime = saveData.nextPenaltyTime;
    }

    public void NewDayClean()
    {
        assignedId = null;
        additionalAssignedId = null;
        // -1 marks no pending penalty time.
        nextPenaltyTime = -1;
    }

    /// <summary>
    /// Blocks a new asm task when the profile already records one for this register guid.
    /// </summary>
    public bool CanHaveAsmTask()
    {
        // also already have an asm task on the same register
        // in a previous shift

        GameController gc = Singleton<GameController>.Instance;
        GameProfile gameProfile = gc.GameProfile;
        return false == gameProfile.HasAsmTask(guid);
    }
}
