/*
 * Serializable copy of the three runtime fields that CashRegisterInfo marks NonSerialized.
 * CashRegisterInfo.Copy reads them back from an instance of this class.
 */
using System;
using UnityEngine;

[Serializable]
public class CashRegisterInfoSaveData
{
    public string assignedId;
    public string additionalAssignedId;
    public int nextPenaltyTime;

    public CashRegisterInfoSaveData()
    {
    }

    public CashRegisterInfoSaveData(CashRegisterInfo cashRegisterInfo)
    {
        Copy(cashRegisterInfo);
    }

    public void Copy(CashRegisterInfo cashRegisterInfo)
    {
        assignedId = cashRegisterInfo.assignedId;
        additionalAssignedId = cashRegisterInfo.additionalAssignedId;
        nextPenaltyTime = cashRegisterInfo.nextPenaltyTime;
    }
}
