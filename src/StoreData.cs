/*
 * Holds the per-department and per-scene store state as one ScriptableObject asset, reached
 * through a lazily loaded static Instance. Saved state comes in through Load(storeSaveData,
 * department), which matches each live section, bin, aisle, task target, water area and register
 * to its saved entry by id and copies it across; StoreSaveData.Save walks the same lists the other
 * way. NewStore and NewDay reset live state between sessions and days, and the static GetX lookups
 * let scene objects find their data record by id. The context-menu methods are editor diagnostics
 * that scan the loaded scenes for duplicate ids, unmatched sections and unreachable interactables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using ObleDor;

[CreateAssetMenu(menuName = "storeData", fileName = "storeData")]
public class StoreData : ScriptableObject
{
    /// <summary>
    /// Backing field for Instance; stays null until Load assigns it, after which further Load calls
    /// do nothing.
    /// </summary>
    private static StoreData instance = null;

    /// <summary>
    /// First access triggers Load, so callers need not load explicitly; if Load leaves the field
    /// null, each later access tries again.
    /// </summary>
    public static StoreData Instance
    {
        get
        {
            if (null == instance)
            {
                Load();
            }

            return instance;
        }
    }

    /// <summary>
    /// FormerlySerializedAs keeps values stored under the older field names loading into these
    /// fields, so existing assets keep their data after the rename.
    /// </summary>
    [Header("Department Data")]
    [FormerlySerializedAs("groceryDryGoodsData")]
    [SerializeField]
    private StoreDepartmentData groceryDepartmentData;
    [FormerlySerializedAs("lawnGardenData")]
    [SerializeField]
    private StoreDepartmentData lawnGardenDepartmentData;
    [FormerlySerializedAs("electronicsData")]
    [SerializeField]
    private StoreDepartmentData electronicsDepartmentData;
    [FormerlySerializedAs("apparelData")]
    [SerializeField]
    private StoreDepartmentData apparelDepartmentData;
    /// <summary>
    /// One record per Department value except Invalid; GetDepartmentData maps the enum onto these
    /// five fields.
    /// </summary>
    [SerializeField]
    private StoreDepartmentData registersDepartmentData;

    /// <summary>
    /// Per-scene spawner lists, mapped from GameScene by GetStoreSceneData.
    /// </summary>
    [Header("Scene")]
    [SerializeField]
    private StoreSceneData grocerySceneData;
    [SerializeField]
    private StoreSceneData backRoomSceneData;
    [SerializeField]
    private StoreSceneData lawnSceneData;
    [SerializeField]
    private StoreSceneData electronicsSceneData;
    [SerializeField]
    private StoreSceneData apparelSceneData;
    [SerializeField]
    private StoreSceneData registersSceneData;

    /// <summary>
    /// Loads the asset named "storeData" only when none is held yet, so repeated calls keep the
    /// first instance.
    /// </summary>
    public static void Load()
    {
        if (null == instance)
        {
            AssetManager.InstantiateAsset("storeData", out instance);
        }
    }

    /// <summary>
    /// Resets every department for a fresh store: each section list, bin and aisle is cleaned and
    /// each register gets its daily clean. Load only overwrites records that have a saved match, so
    /// without this reset leftover state from an earlier session survives on the rest.
    /// </summary>
    public void NewStore()
    {
        groceryDepartmentData.Clean();
        lawnGardenDepartmentData.Clean();
        electronicsDepartmentData.Clean();
        apparelDepartmentData.Clean();
        registersDepartmentData.Clean();
    }

    /// <summary>
    /// Only registers are reset between days; sections, bins and aisles carry their state over.
    /// </summary>
    public void NewDay()
    {
        groceryDepartmentData.NewDay();
        lawnGardenDepartmentData.NewDay();
        electronicsDepartmentData.NewDay();
        apparelDepartmentData.NewDay();
        registersDepartmentData.NewDay();
    }

    /// <summary>
    /// Applies one department's saved state to its live records, matching by id. Records with an
    /// empty id or no saved entry are left untouched. All five section lists look up the same saved
    /// dictionary, so a section id reused across standard, endcap, feature, plant and display lists
    /// receives the same saved state in each.
    /// </summary>
    public void Load(StoreSaveData storeSaveData, Department department)
    {
        StoreDepartmentData storeDepartmentData = GetDepartmentData(department);

        LoadStoreSections(storeSaveData, storeDepartmentData.frontSections);
        LoadStoreSections(storeSaveData, storeDepartmentData.endcaps);
        LoadStoreSections(storeSaveData, storeDepartmentData.features);
        LoadStoreSections(storeSaveData, storeDepartmentData.plants);
        LoadStoreSections(storeSaveData, storeDepartmentData.displays);
        // Spill ids are not restored here.
        LoadBackRoomSections(storeSaveData, storeDepartmentData.bins);
        LoadStoreAisles(storeSaveData, storeDepartmentData.aisles);
        LoadStoreTaskTargets(storeSaveData, storeDepartmentData.storeTaskTargetData);
        LoadWaterAreas(storeSaveData, storeDepartmentData.waterAreas);
        LoadCashRegisters(storeSaveData, storeDepartmentData.registers);
    }

    /// <summary>
    /// Shared by all five section kinds; the empty-id guard keeps unnamed sections from being
    /// looked up at all.
    /// </summary>
    private void LoadStoreSections(StoreSaveData storeSaveData, List<StoreSectionInfo> arr)
    {
        StoreSectionInfoSaveData storeSectionInfoSaveData;

        foreach (StoreSectionInfo item in arr)
        {
            if (!string.IsNullOrEmpty(item.id) && storeSaveData.TryGetStoreSectionInfo(item.id, out storeSectionInfoSaveData))
            {
                item.Copy(storeSectionInfoSaveData);
            }
        }
    }

    /// <summary>
    /// Aisles are keyed by their aisle string rather than an id field, matching how StoreSaveData
    /// stores them.
    /// </summary>
    private void LoadStoreAisles(StoreSaveData storeSaveData, StoreFrontAisleData[] arr)
    {
        StoreFrontAisleSaveData storeFrontAisleSaveData;

        foreach (StoreFrontAisleData item in arr)
        {
            if (!string.IsNullOrEmpty(item.aisle) && storeSaveData.TryGetFrontAisleInfo(item.aisle, out storeFrontAisleSaveData))
            {
                item.Copy(storeFrontAisleSaveData);
            }
        }
    }

    private void LoadBackRoomSections(StoreSaveData storeSaveData, BackStockSectionInfo[] arr)
    {
        BackStockSectionInfoSaveData backStockSectionInfoSaveData;

        foreach (BackStockSectionInfo item in arr)
        {
            if (!string.IsNullOrEmpty(item.id) && storeSaveData.TryGetBackRoomSectionInfo(item.id, out backStockSectionInfoSaveData))
            {
                item.Copy(backStockSectionInfoSaveData);
            }
        }
    }

    private void LoadStoreTaskTargets(StoreSaveData storeSaveData, StoreTaskTargetData[] arr)
    {
        StoreTaskTargetSaveData storeTaskTargetSaveData;

        foreach (StoreTaskTargetData item in arr)
        {
            if (!string.IsNullOrEmpty(item.id) && storeSaveData.TryGetStoreTaskTargetData(item.id, out storeTaskTargetSaveData))
            {
                item.Copy(storeTaskTargetSaveData);
            }
        }
    }

    /// <summary>
    /// Water areas are saved as WaterAreaData itself, so the saved object is copied straight into
    /// the live one.
    /// </summary>
    private void LoadWaterAreas(StoreSaveData storeSaveData, WaterAreaData[] arr)
    {
        WaterAreaData saveData;

        foreach (WaterAreaData item in arr)
        {
            if (!string.IsNullOrEmpty(item.id) && storeSaveData.TryGetWaterAreaData(item.id, out saveData))
            {
                item.Copy(saveData);
            }
        }
    }

    /// <summary>
    /// Registers are matched by guid, the same key AddCashRegisters uses when saving.
    /// </summary>
    private void LoadCashRegisters(StoreSaveData storeSaveData, CashRegisterInfo[] arr)
    {
        CashRegisterInfoSaveData cashRegisterSaveData = null;

        foreach (CashRegisterInfo item in arr)
        {
            if (!string.IsNullOrEmpty(item.guid) && storeSaveData.TryGetCashRegisterSaveData(item.guid, out cashRegisterSaveData))
            {
                item.Copy(cashRegisterSaveData);
            }
        }
    }

    /// <summary>
    /// Resolves against whichever department GameController currently reports, not the section's
    /// own Department.
    /// </summary>
    public bool GetSectionInfo(StoreSection storeSection, out StoreSectionInfo storeSectionInfo)
    {
        return GetSectionInfo(ObleDor.Data.Singleton<GameController>.Instance.GetDepartmentData(), storeSection, out storeSectionInfo);
    }

    public bool GetSectionInfo(StoreDepartmentData storeDepartmentData, StoreSection storeSection, out StoreSectionInfo storeSectionInfo)
    {
        List<StoreSectionInfo> sectionInfos = null;
        // Picks the list by section type; an unknown type logs an error and reports not found
        // instead of searching.
        switch (storeSection.StoreSectionType)
        {
            case StoreSectionType.Standard:
                sectionInfos = storeDepartmentData.frontSections;
                break;
            case StoreSectionType.EndCap:
                sectionInfos = storeDepartmentData.endcaps;
                break;
            case StoreSectionType.Feature:
                sectionInfos = storeDepartmentData.features;
                break;
            case StoreSectionType.Plants:
                sectionInfos = storeDepartmentData.plants;
                break;
            case StoreSectionType.Display:
                sectionInfos = storeDepartmentData.displays;
                break;
            default:
                Debug.LogError("Unknown section type: " + storeSection.StoreSectionType);
                storeSectionInfo = null;
                return false;
        }

        return GetSectionInfo(storeSection.ID, sectionInfos, out storeSectionInfo);
    }

    /// <summary>
    /// Linear search returning the first record whose id equals the given id; a null collection or
    /// no match yields false and a null result. Duplicate ids therefore resolve to the earliest
    /// entry.
    /// </summary>
    public static bool GetSectionInfo(string id, IEnumerable<StoreSectionInfo> sectionInfos, out StoreSectionInfo storeSectionInfo)
    {
        if (null == sectionInfos)
        {
            storeSectionInfo = null;
            return false;
        }
        foreach (var item in sectionInfos)
        {
            if (item.id == id)
            {
                storeSectionInfo = item;
                return true;
            }
        }
        storeSectionInfo = null;
        return false;
    }

    /// <summary>
    /// Same first-match linear search as GetSectionInfo, keyed on the aisle string.
    /// </summary>
    public static bool GetAisleData(string aisleId, IEnumerable<StoreFrontAisleData> aisleDatas, out StoreFrontAisleData aisleData)
    {
        if (null == aisleDatas)
        {
            aisleData = null;
            return false;
        }
        foreach (var item in aisleDatas)
        {
            if (item.aisle == aisleId)
            {
                aisleData = item;
                return true;
            }
        }
        aisleData = null;
        return false;
    }

    /// <summary>
    /// Same first-match linear search, over back-room bins.
    /// </summary>
    public static bool GetBackStockInfo(string id, IEnumerable<BackStockSectionInfo> backStockInfos, out BackStockSectionInfo backStockInfo)
    {
        if (null == backStockInfos)
        {
            backStockInfo = null;
            return false;
        }
        foreach (var item in backStockInfos)
        {
            if (item.id == id)
            {
                backStockInfo = item;
                return true;
            }
        }
        backStockInfo = null;
        return false;
    }

    /// <summary>
    /// Same first-match search; a null collection falls through to the not-found result.
    /// </summary>
    public static bool GetWaterArea(string id, IEnumerable<WaterAreaData> waterAreas, out WaterAreaData waterAreaData)
    {
        if (null != waterAreas)
        {
            foreach (var item in waterAreas)
            {
                if (item.id == id)
                {
                    waterAreaData = item;
                    return true;
                }
            }
        }
        waterAreaData = null;
        return false;
    }

    /// <summary>
    /// Same first-match search, keyed on the register guid.
    /// </summary>
    public static bool GetCashRegister(string guid, IEnumerable<CashRegisterInfo> cashRegisters, out CashRegisterInfo cashRegisterInfo)
    {
        if (null == cashRegisters)
        {
            cashRegisterInfo = null;
            return false;
        }
        foreach (CashRegisterInfo item in cashRegisters)
        {
            if (item.guid == guid)
            {
                cashRegisterInfo = item;
                return true;
            }
        }
        cashRegisterInfo = null;
        return false;
    }

    /// <summary>
    /// True only when the scene's spawner array exists and has at least one entry; the scene must
    /// be one GetStoreSceneData maps, since its result is dereferenced directly.
    /// </summary>
    public bool HasSpawners(GameScene gameScene)
    {
        CustomerSpawnerData[] arr = GetStoreSceneData(gameScene).customerSpawners;

        return null != arr && 0 < arr.Length;
    }

    /// <summary>
    /// Returns a random spawner in the given scene, optionally limited to entrance/exit spawners,
    /// or null when none is found.
    /// </summary>
    public CustomerSpawnerData GetSpawnerForCustomer(GameScene gameScene, bool needsEntranceExit)
    {
        CustomerSpawnerData[] arr = GetStoreSceneData(gameScene).customerSpawners;

        // Pick a spawner
        if (null == arr || 0 == arr.Length)
        {
            Debug.LogError("GameScene has no customer spawners: " + gameScene);
            return null;
        }

        // Random sampling is capped at 100 draws. With 4 spawners of which 1 qualifies, each draw
        // succeeds with chance 1/4, so all 100 failing has odds of (3/4)^100, about 3e-13; with no
        // qualifying spawner every draw fails.
        int i = 100; // just in case
        CustomerSpawnerData spawnerData = null;
        bool valid = false;
        do
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays within
            // 0 to Length - 1.
            spawnerData = arr[UnityEngine.Random.Range(0, arr.Length)];
            // A spawner qualifies if it belongs to this scene and, when an entrance/exit is
            // required, is flagged as one; without that requirement any spawner in the scene will
            // do.
            valid = spawnerData.scene == gameScene
                && (!needsEntranceExit || needsEntranceExit == spawnerData.isEntranceExit);
            if (valid)
            {
                break;
            }
        }
        while (0 < --i);

        // i reaches 0 only after all 100 draws failed; a success on the last draw breaks with i
        // still at 1.
        if (i == 0)
        {
            Debug.Log("Failed to find customer spanwer for section" + gameScene);
            return null;
        }

        return spawnerData;
    }

    [ContextMenu("Scan Scene")]
    public void ScanScene()
    {
    }

    /// <summary>
    /// Runs all three duplicate checks without short-circuiting, so each one logs its findings;
    /// returns true only when none found a duplicate.
    /// </summary>
    [ContextMenu("Find Dupes")]
    public bool FindDupes()
    {
        bool safe = true;

        if (!FindDupesAInteractable())
        {
            safe = false;
        }

        if (!FindDupesSpills())
        {
            safe = false;
        }

        if (!FindCustomerSpawnerDupes())
        {
            safe = false;
        }

        return safe;
    }

    /// <summary>
    /// Groups every AInteractableSection in the loaded scenes by ID. Empty ids are only counted and
    /// logged; any non-empty ID held by two or more sections is logged once per object, with that
    /// object as log context so it can be selected from the console. Returns false if any duplicate
    /// was found.
    /// </summary>
    private bool FindDupesAInteractable()
    {
        Dictionary<string, List<AInteractableSection>> dict = new Dictionary<string, List<AInteractableSection>>();

        AInteractableSection[] arr = FindObjectsOfType<AInteractableSection>();

        List<AInteractableSection> list;
        foreach (AInteractableSection seciton in arr)
        {
            if (!dict.TryGetValue(seciton.ID, out list))
            {
                list = new List<AInteractableSection>(10);
                dict[seciton.ID] = list;
            }

            list.Add(seciton);
        }

        bool found = false;
        foreach (var item in dict)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                Debug.Log("Empty ids count: " + item.Value.Count);
            }
            else if (item.Value.Count > 1)
            {
                found = true;
                foreach (var section in item.Value)
                {
                    Debug.Log("Dupe section id: " + item.Key, section);
                }
            }
        }

        if (!found)
        {
            Debug.Log("No section dupes found. Checked: " + arr.Length);
        }

        return !found;
    }

    /// <summary>
    /// Same grouping and reporting as FindDupesAInteractable, applied to SpillLocation ids.
    /// </summary>
    private bool FindDupesSpills()
    {
        Dictionary<string, List<SpillLocation>> dict = new Dictionary<string, List<SpillLocation>>();

        SpillLocation[] arr = FindObjectsOfType<SpillLocation>();

        List<SpillLocation> list;
        foreach (SpillLocation spill in arr)
        {
            if (!dict.TryGetValue(spill.Id, out list))
            {
                list = new List<SpillLocation>(10);
                dict[spill.Id] = list;
            }

            list.Add(spill);
        }

        bool found = false;
        foreach (var item in dict)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                Debug.Log("Empty ids count: " + item.Value.Count);
            }
            else if (item.Value.Count > 1)
            {
                found = true;
                foreach (var spill in item.Value)
                {
                    Debug.Log("Dupe spill id: " + item.Key, spill);
                }
            }
        }

        if (!found)
        {
            Debug.Log("No spill dupes found. Checked: " + arr.Length);
        }

        return !found;
    }

    /// <summary>
    /// Same grouping and reporting as FindDupesAInteractable, applied to CustomerSpawner ids.
    /// </summary>
    private bool FindCustomerSpawnerDupes()
    {
        Dictionary<string, List<CustomerSpawner>> dict = new Dictionary<string, List<CustomerSpawner>>();

        CustomerSpawner[] arr = FindObjectsOfType<CustomerSpawner>();

        List<CustomerSpawner> list;
        foreach (CustomerSpawner spawner in arr)
        {
            if (!dict.TryGetValue(spawner.Id, out list))
            {
                list = new List<CustomerSpawner>(10);
                dict[spawner.Id] = list;
            }

            list.Add(spawner);
        }

        bool found = false;
        foreach (var item in dict)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                Debug.Log("Empty ids count: " + item.Value.Count);
            }
            else if (item.Value.Count > 1)
            {
                found = true;
                foreach (var spawner in item.Value)
                {
                    Debug.Log("Dupe customer spawner id: " + item.Key, spawner);
                }
            }
        }

        if (!found)
        {
            Debug.Log("No customer spawner dupes found. Checked: " + arr.Length);
        }

        return !found;
    }

    /// <summary>
    /// Logs, for each department, every scene section found in its data lists and every one missing
    /// from them.
    /// </summary>
    [ContextMenu("Roll Call")]
    public void RollCall()
    {
        RollCall(groceryDepartmentData, Department.GroceryDryGoods, true);
        RollCall(lawnGardenDepartmentData, Department.LawnGarden, true);
        RollCall(electronicsDepartmentData, Department.Electronics, true);
        RollCall(apparelDepartmentData, Department.Apparel, true);
        RollCall(registersDepartmentData, Department.Registers, true);
    }

    /// <summary>
    /// Same scan as RollCall, but logs only sections missing from the data.
    /// </summary>
    [ContextMenu("Roll Call - Absent")]
    public void RollCallAbsent()
    {
        RollCall(groceryDepartmentData, Department.GroceryDryGoods, false);
        RollCall(lawnGardenDepartmentData, Department.LawnGarden, false);
        RollCall(electronicsDepartmentData, Department.Electronics, false);
        RollCall(apparelDepartmentData, Department.Apparel, false);
        RollCall(registersDepartmentData, Department.Registers, false);

        Debug.Log("~Finished");
    }

    /// <summary>
    /// Checks each loaded StoreSection, sorted by ID, against this department's list for its
    /// section type. Sections of other departments or with an empty ID are skipped; a found section
    /// is logged only when all is true, a missing one always. The scene is rescanned and resorted
    /// on every call, so one roll call runs five scans.
    /// </summary>
    private void RollCall(StoreDepartmentData storeDepartmentData, Department department, bool all)
    {
        List<StoreSection> storeSections = new List<StoreSection>(FindObjectsOfType<StoreSection>());

        StoreSectionInfo storeSectionInfo = null;
        List<StoreSectionInfo> arr = null;

        storeSections.Sort(SortBySectionID);
        foreach (StoreSection section in storeSections)
        {
            switch (section.StoreSectionType)
            {
                case StoreSectionType.Standard:
                    arr = storeDepartmentData.frontSections;
                    break;
                case StoreSectionType.EndCap:
                    arr = storeDepartmentData.endcaps;
                    break;
                case StoreSectionType.Feature:
                    arr = storeDepartmentData.features;
                    break;
                case StoreSectionType.Plants:
                    arr = storeDepartmentData.plants;
                    break;
                case StoreSectionType.Display:
                    arr = storeDepartmentData.displays;
                    break;
                default:
                    Debug.LogError("Unknown section type: " + section.StoreSectionType);
                    continue;
            }

            if (department == section.Department && !string.IsNullOrEmpty(section.ID))
            {
                if (GetSectionInfo(section.ID, arr, out storeSectionInfo))
                {
                    if (all)
                    {
                        Debug.Log("Found section: " + section.ID + ", department: " + department, section);
                    }
                }
                else
                {
                    Debug.Log("Did NOT find section: " + section.ID + ", department: " + department, section);
                }
            }
        }
    }

    /// <summary>
    /// string.CompareTo orders by text, not number, so "10" sorts before "9" in the log.
    /// </summary>
    private static int SortBySectionID(StoreSection a, StoreSection b)
    {
        return a.ID.CompareTo(b.ID);
    }

    /// <summary>
    /// Logs how many StoreSection and StoreFrontAisle objects in the loaded scenes belong to each
    /// of the four sales departments.
    /// </summary>
    [ContextMenu("Department Counts")]
    public void DepartmentCounts()
    {
        Dictionary<Department, int> department = new Dictionary<Department, int>();
        department[Department.GroceryDryGoods] = 0;
        department[Department.LawnGarden] = 0;
        department[Department.Electronics] = 0;
        department[Department.Apparel] = 0;

        StoreSection[] storeSections = FindObjectsOfType<StoreSection>();
        foreach (var item in storeSections)
        {
            department[item.Department]++;
        }

        Debug.Log(
            string.Format(
                "Section Counts - grocery: {0}, lawn: {1}, electronics: {2}, apparel: {3}",
                department[Department.GroceryDryGoods],
                department[Department.LawnGarden],
                department[Department.Electronics],
                department[Department.Apparel]),
            this);

        // The same dictionary is zeroed and reused for the aisle count.
        department[Department.GroceryDryGoods] = 0;
        department[Department.LawnGarden] = 0;
        department[Department.Electronics] = 0;
        department[Department.Apparel] = 0;

        StoreFrontAisle[] storeFrontAisles = FindObjectsOfType<StoreFrontAisle>();
        foreach (var item in storeFrontAisles)
        {
            department[item.Department]++;
        }

        Debug.Log(
            string.Format(
                "Aisle Counts - grocery: {0}, lawn: {1}, electronics: {2}, apparel: {3}",
                department[Department.GroceryDryGoods],
                department[Department.LawnGarden],
                department[Department.Electronics],
                department[Department.Apparel]),
            this);
    }

    /// <summary>
    /// Flags each InteractableObject whose walk point has no navmesh position within 0.5 units on
    /// any area, and separately logs ones with zero stopping distance; only the reachability check
    /// affects the closing summary line.
    /// </summary>
    [ContextMenu("Check Interactables")]
    public void CheckInteractables()
    {
        InteractableObject[] arr = FindObjectsOfType<InteractableObject>();
        NavMeshHit hit;

        bool found = false;
        foreach (InteractableObject item in arr)
        {
            if (!NavMesh.SamplePosition(item.WalkTransform.position, out hit, 0.5f, NavMesh.AllAreas))
            {
                Debug.Log("Potentially unreachable", item);
                found = true;
            }

            if (item.StoppingDistance == 0)
            {
                Debug.Log(item.name + " 0 stopping distance", item);
            }
        }

        if (!found)
        {
            Debug.Log("No interactables unreachable.");
        }
    }

    private void FillData(StoreDepartmentData storeDepartmentData, Department department)
    {
    }

    /// <summary>
    /// Maps a scene to its spawner data; unlisted scenes return null.
    /// </summary>
    public StoreSceneData GetStoreSceneData(GameScene gameScene)
    {
        switch (gameScene)
        {
            case GameScene.GroceryDryGoods:
                return grocerySceneData;
            case GameScene.BackRoom:
                return backRoomSceneData;
            case GameScene.Apparel:
                return apparelSceneData;
            case GameScene.Electronics:
                return electronicsSceneData;
            case GameScene.LawnGarden:
                return lawnSceneData;
            case GameScene.Registers:
                return registersSceneData;
            default:
                return null;
        }
    }

    /// <summary>
    /// Invalid and any unlisted value yield null; Load and StoreSaveData.Save use the result
    /// directly, so they need one of the five mapped departments.
    /// </summary>
    public StoreDepartmentData GetDepartmentData(Department department)
    {
        switch (department)
        {
            case Department.Invalid:
                return null;
            case Department.GroceryDryGoods:
                return groceryDepartmentData;
            case Department.LawnGarden:
                return lawnGardenDepartmentData;
            case Department.Electronics:
                return electronicsDepartmentData;
            case Department.Apparel:
                return apparelDepartmentData;
            case Department.Registers:
                return registersDepartmentData;
            default:
                return null;
        }
    }

    /// <summary>
    /// Scene-level data holding the customer spawners that GetSpawnerForCustomer samples from.
    /// </summary>
    [Serializable]
    public class StoreSceneData
    {
        public CustomerSpawnerData[] customerSpawners;
    }

    /// <summary>
    /// Serialized record of one department's stateful objects, each identified by an id, aisle
    /// string or guid that links it to its scene object and its StoreSaveData entry.
    /// </summary>
    [Serializable]
    public class StoreDepartmentData
    {
        public List<StoreSectionInfo> frontSections;
        public List<StoreSectionInfo> endcaps;
        public List<StoreSectionInfo> features;
        public List<StoreSectionInfo> plants;
        public List<StoreSectionInfo> displays;
        /// <summary>
        /// Keeps data stored under the old field name loading into bins.
        /// </summary>
        [FormerlySerializedAs("backRoom")]
        public BackStockSectionInfo[] bins;
        public StoreFrontAisleData[] aisles;
        /// <summary>
        /// Clean leaves these ids as they are.
        /// </summary>
        public string[] spillsIds;
        public StoreTaskTargetData[] storeTaskTargetData;
        public WaterAreaData[] waterAreas;
        public CashRegisterInfo[] registers;

        /// <summary>
        /// Resets every section list, bin and aisle, and gives registers their daily clean; task
        /// targets, water areas and spill ids are left as they are. Every list must be non-null,
        /// since each is iterated directly.
        /// </summary>
        public void Clean()
        {
            foreach (var storeSection in frontSections)
            {
                storeSection.Clean();
            }

            foreach (var storeSection in endcaps)
            {
                storeSection.Clean();
            }

            foreach (var storeSection in features)
            {
                storeSection.Clean();
            }

            foreach (var storeSection in plants)
            {
                storeSection.Clean();
            }

            foreach (var storeSection in displays)
            {
                storeSection.Clean();
            }

            foreach (var backStockSection in bins)
            {
                backStockSection.Clean();
            }

            foreach (var storeFrontAisleData in aisles)
            {
                storeFrontAisleData.Clean();
            }

            foreach (var cashRegister in registers)
            {
                cashRegister.NewDayClean();
            }
        }

        /// <summary>
        /// The daily reset touches registers only.
        /// </summary>
        public void NewDay()
        {
            foreach (var cashRegister in registers)
            {
                cashRegister.NewDayClean();
            }
        }

        /// <summary>
        /// Returns the first bin with a matching id, or null.
        /// </summary>
        public BackStockSectionInfo GetBackStockSectionInfo(string id)
        {
            foreach (var item in bins)
            {
                if (item.id == id)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// A worker matches a register through either its main or its additional assigned id; the
        /// first register in array order wins.
        /// </summary>
        public bool GetAssignedRegister(string workerId, out CashRegisterInfo retCashRegister)
        {
            foreach (var cashRegister in registers)
            {
                if (workerId == cashRegister.assignedId || workerId == cashRegister.additionalAssignedId)
                {
                    retCashRegister = cashRegister;
                    return true;
                }
            }
            retCashRegister = null;
            return false;
        }
    }
}
