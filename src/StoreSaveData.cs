/*
 * Serializable snapshot of one department's store state, kept as id-keyed dictionaries that
 * Json.NET can write. Save pulls each live record from StoreData's department data into these
 * dictionaries, and StoreData.Load reads them back through the TryGet methods using the same keys.
 * Reusing an instance updates matching entries in place and adds new ones, but never removes
 * entries whose record has gone.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoreSaveData
{
    /// <summary>
    /// Excluded from JSON because the private field below is serialized instead.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public Department Department
    {
        get
        {
            return department;
        }
    }

    /// <summary>
    /// JsonProperty makes Json.NET serialize these private fields; Unity's own serializer does not
    /// handle Dictionary fields. department stays GroceryDryGoods until Save sets it.
    /// </summary>
    [SerializeField, JsonProperty]
    private Department department = Department.GroceryDryGoods;
    /// <summary>
    /// One dictionary holds all five section kinds, so a section id must be unique across them or a
    /// later list overwrites the earlier one's state.
    /// </summary>
    [SerializeField, JsonProperty]
    private Dictionary<string, StoreSectionInfoSaveData> frontSections = new Dictionary<string, StoreSectionInfoSaveData>();
    [SerializeField, JsonProperty]
    private Dictionary<string, StoreFrontAisleSaveData> frontAisles = new Dictionary<string, StoreFrontAisleSaveData>();
    [SerializeField, JsonProperty]
    private Dictionary<string, BackStockSectionInfoSaveData> backRoomSections = new Dictionary<string, BackStockSectionInfoSaveData>();
    [SerializeField, JsonProperty]
    private Dictionary<string, StoreTaskTargetSaveData> storeTargetSaveData = new Dictionary<string, StoreTaskTargetSaveData>();
    [SerializeField, JsonProperty]
    private Dictionary<string, WaterAreaData> waterAreaSaveData = new Dictionary<string, WaterAreaData>();
    [SerializeField, JsonProperty]
    private Dictionary<string, CashRegisterInfoSaveData> cashRegisterSaveData = new Dictionary<string, CashRegisterInfoSaveData>();

    /// <summary>
    /// Records the department and copies its data; it needs one of the five departments
    /// GetDepartmentData maps, since the result is used directly.
    /// </summary>
    public void Save(StoreData storeData, Department department)
    {
        this.department = department;
        StoreData.StoreDepartmentData storeDepartmentData = storeData.GetDepartmentData(department);

        AddStoreSectionInfos(storeDepartmentData.frontSections);
        AddStoreSectionInfos(storeDepartmentData.endcaps);
        AddStoreSectionInfos(storeDepartmentData.features);
        AddStoreSectionInfos(storeDepartmentData.plants);
        AddStoreSectionInfos(storeDepartmentData.displays);
        AddBackRoomSectionInfos(storeDepartmentData.bins);
        AddStoreFrontAisles(storeDepartmentData.aisles);
        AddStoreTaskTargets(storeDepartmentData.storeTaskTargetData);
        AddWaterAreas(storeDepartmentData.waterAreas);
        AddCashRegisters(storeDepartmentData.registers);
    }

    /// <summary>
    /// Entries already present are refreshed with Copy rather than replaced; records with an empty
    /// id are not saved.
    /// </summary>
    private void AddStoreSectionInfos(List<StoreSectionInfo> arr)
    {
        StoreSectionInfoSaveData saveData;

        foreach (StoreSectionInfo item in arr)
        {
            if (!string.IsNullOrEmpty(item.id))
            {
                if (frontSections.TryGetValue(item.id, out saveData))
                {
                    saveData.Copy(item);
                }
                else
                {
                    frontSections.Add(item.id, new StoreSectionInfoSaveData(item));
                }
            }
        }
    }

    /// <summary>
    /// Keyed by the aisle string, mirroring StoreData's LoadStoreAisles.
    /// </summary>
    private void AddStoreFrontAisles(StoreFrontAisleData[] arr)
    {
        StoreFrontAisleSaveData saveData;

        foreach (StoreFrontAisleData item in arr)
        {
            if (!string.IsNullOrEmpty(item.aisle))
            {
                if (frontAisles.TryGetValue(item.aisle, out saveData))
                {
                    saveData.Copy(item);
                }
                else
                {
                    frontAisles.Add(item.aisle, new StoreFrontAisleSaveData(item));
                }
            }
        }
    }

    private void AddBackRoomSectionInfos(BackStockSectionInfo[] arr)
    {
        BackStockSectionInfoSaveData saveData;

        foreach (BackStockSectionInfo item in arr)
        {
            if (!string.IsNullOrEmpty(item.id))
            {
                if (backRoomSections.TryGetValue(item.id, out saveData))
                {
                    saveData.Copy(item);
                }
                else
                {
                    backRoomSections.Add(item.id, new BackStockSectionInfoSaveData(item));
                }
            }
        }
    }

    /// <summary>
    /// Lookups used by StoreData.Load; each returns false when the key is absent.
    /// </summary>
    public bool TryGetStoreSectionInfo(string id, out StoreSectionInfoSaveData retSaveData)
    {
        return frontSections.TryGetValue(id, out retSaveData);
    }

    public bool TryGetFrontAisleInfo(string id, out StoreFrontAisleSaveData retSaveData)
    {
        return frontAisles.TryGetValue(id, out retSaveData);
    }

    public bool TryGetBackRoomSectionInfo(string id, out BackStockSectionInfoSaveData retSaveData)
    {
        return backRoomSections.TryGetValue(id, out retSaveData);
    }

    public bool TryGetStoreTaskTargetData(string id, out StoreTaskTargetSaveData retSaveData)
    {
        return storeTargetSaveData.TryGetValue(id, out retSaveData);
    }


    public bool TryGetWaterAreaData(string id, out WaterAreaData retSaveData)
    {
        return waterAreaSaveData.TryGetValue(id, out retSaveData);
    }

    public bool TryGetCashRegisterSaveData(string id, out CashRegisterInfoSaveData retSaveData)
    {
        return cashRegisterSaveData.TryGetValue(id, out retSaveData);
    }

    private void AddStoreTaskTargets(StoreTaskTargetData[] arr)
    {
        StoreTaskTargetSaveData taskTargetData;

        foreach (StoreTaskTargetData item in arr)
        {
            if (!string.IsNullOrEmpty(item.id))
            {
                if (storeTargetSaveData.TryGetValue(item.id, out taskTargetData))
                {
                    taskTargetData.Copy(item);
                }
                else
                {
                    storeTargetSaveData.Add(item.id, new StoreTaskTargetSaveData(item));
                }
            }
        }
    }

    /// <summary>
    /// Stores each WaterAreaData item itself under its id, replacing any earlier entry.
    /// </summary>
    private void AddWaterAreas(IEnumerable<WaterAreaData> waterAreas)
    {
        foreach (WaterAreaData item in waterAreas)
        {
            waterAreaSaveData[item.id] = item;
        }
    }

    /// <summary>
    /// Each register gets a new save object under its guid, replacing any earlier one instead of
    /// copying into it.
    /// </summary>
    private void AddCashRegisters(IEnumerable<CashRegisterInfo> cashRegisters)
    {
        foreach (CashRegisterInfo item in cashRegisters)
        {
            cashRegisterSaveData[item.guid] = new CashRegisterInfoSaveData(item);
        }
    }
}
