using ObleDor.Data;
using UnityEngine;

/// <summary>
/// What the store scenes hold beside their manager, built from the store data as the editor's tools
/// match the two (StoreData.cs): in a department's scene an object for each entry of its data, in the
/// back room the bins and carts of each department it serves and their cap supervisor (the hand cart
/// and the large-item cart are the scene manager's own fields). Each stands on the flat floor with its
/// walk spot; the player starts the day at the origin.
/// </summary>
public static partial class GameHost
{
    static readonly Quaternion FacingEast = Quaternion.Euler(0f, 90f, 0f);
    static readonly Quaternion FacingSouth = Quaternion.Euler(0f, 180f, 0f);

    static void CreateStoreContent(GameSceneInfo info)
    {
        var root = new GameObject("Layout").transform;
        root.gameObject.SetActive(false);
        if (info.gameScene == GameScene.BackRoom)
        {
            for (int d = 0; d < info.managingDepartments.Count; d++)
            {
                BackRoom(root, info.managingDepartments[d], 3f + 3f * d);
            }
            CapSupervisor(root);
        }
        else
        {
            DepartmentFloor(root, info.managingDepartments[0], StoreData.Instance.GetStoreSceneData(info.gameScene));
        }
        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// A department's floor: its aisles east of the start with their sections facing in and an end cap
    /// at each head, features, displays and plants to the west, registers and spills to the south. The
    /// feature row stands far west, so two walk spots lie more than 16 m apart: from any point one lies
    /// more than 8 m away, as a lead's next stop must (PlayerCharacter.DoLead).
    /// </summary>
    static void DepartmentFloor(Transform root, Department department, StoreData.StoreSceneData sceneData)
    {
        var data = StoreData.Instance.GetDepartmentData(department);
        var shelves = new List<StoreSection>();
        for (int a = 0; a < data.aisles.Length; a++)
        {
            string id = data.aisles[a].aisle;
            float x = 3f + 4f * a;
            var aisle = Place<StoreFrontAisle>(root, new Vector3(x, 0f, 5f), ("department", department), ("aisle", id));
            Set(aisle.InteractableArea, "area", new Bounds(Vector3.zero, new Vector3(2f, 2f, 8f)));
            var sections = data.frontSections.Where(s => s.aisle == id).ToList();
            for (int i = 0; i < sections.Count; i++)
            {
                shelves.Add(Section(root, department, sections[i], StoreSectionType.Standard, new Vector3(x - 1f, 0f, 2f + 2f * i), FacingEast));
            }
        }
        // The other sections in rows: each kind from its first place, a step apart.
        var plants = new List<StoreSection>();
        foreach (var (infos, type, first, step, facing) in new[] {
                     (data.endcaps, StoreSectionType.EndCap, new Vector3(3f, 0f, 0f), new Vector3(4f, 0f, 0f), FacingSouth),
                     (data.features, StoreSectionType.Feature, new Vector3(-11f, 0f, 2f), new Vector3(0f, 0f, 2f), FacingEast),
                     (data.displays, StoreSectionType.Display, new Vector3(-3f, 0f, -2f), new Vector3(0f, 0f, -2f), FacingEast),
                     (data.plants, StoreSectionType.Plants, new Vector3(-6f, 0f, 6f), new Vector3(-2f, 0f, 0f), FacingSouth) })
        {
            for (int i = 0; i < infos.Count; i++)
            {
                var section = Section(root, department, infos[i], type, first + step * i, facing);
                if (section.ContainsPlants)
                {
                    plants.Add(section);
                }
            }
        }
        foreach (var water in data.waterAreas)
        {
            Place<WaterArea>(root, new Vector3(-8f, 0f, 3f), ("id", water.id), ("department", department), ("sections", plants.ToArray()));
        }
        for (int i = 0; i < data.registers.Length; i++)
        {
            var register = Place<RegisterHandler>(root, new Vector3(-4f - 5f * i, 0f, -6f), ("guid", data.registers[i].guid), ("department", department),
                ("queueDirection", Vector3.back));
            Set(register, "customerInteractable", Spot(typeof(InteractableObject), register.transform, new Vector3(0f, 0f, -1f)));
            Set(register, "associateInteractable", Spot(typeof(InteractableObject), register.transform, new Vector3(0f, 0f, 1f)));
            Set(register, "waitInteractable", Spot(typeof(InteractableObject), register.transform, new Vector3(1.5f, 0f, 1f)));
        }
        for (int i = 0; i < data.spillsIds.Length; i++)
        {
            Place<SpillLocation>(root, new Vector3(2f + 2f * i, 0f, -3f), ("id", data.spillsIds[i]), ("department", department));
        }
        foreach (var spawner in sceneData.customerSpawners)
        {
            var placed = Place<CustomerSpawner>(root, spawner.position, ("spawnerData", spawner));
            placed.transform.forward = spawner.forward;
        }
        Place<DayStartSpawnPoint>(root, Vector3.zero);
        Place<GoBacksHandler>(root, new Vector3(-1f, 0f, -3f), ("department", department));
        Set(Place<AssociateRoamArea>(root, Vector3.zero), "areas", new[] { new Bounds(new Vector3(0f, 0f, 2f), new Vector3(16f, 0f, 12f)) });
        // The UI that shows each associate's skill ups over them.
        Place<AssociateScoreQueueCreator>(root, Vector3.zero);
        if (department == Department.LawnGarden)
        {
            Place<PatioHandler>(root, new Vector3(-8f, 0f, 9f));
            Place<PlantsDeliveryHandler>(root, new Vector3(-12f, 0f, 9f));
        }
        else if (department == Department.Electronics)
        {
            Place<EnsureElectronicsHandler>(root, new Vector3(1f, 0f, 3f), ("targets", shelves.ToArray()));
        }
        // The scene's coordinator runs the department's large-item process: a TV fetched from the back room in Electronics, else a heavy item carted from its section.
        Set(GameSceneManager.Instance.Coordinator, "largeItemCoordinator", department == Department.Electronics
            ? (Component)Place<LargeTvItemCoordinatorProcess>(root, Vector3.zero) : Place<HeavyItemCoordinatorProcess>(root, Vector3.zero));
    }

    /// <summary>A section of the department's data, its fields set from its entry, facing its walk spot a step in front.</summary>
    static StoreSection Section(Transform root, Department department, StoreSectionInfo info, StoreSectionType type, Vector3 position, Quaternion facing)
    {
        return Facing(Place<StoreSection>(root, position, ("department", department), ("id", info.id), ("aisle", info.aisle),
            ("storeSectionType", type), ("containsLargeItem", info.containsLargeItem), ("allowPriceChangeTask", info.allowPriceChangeTask)), facing);
    }

    /// <summary>A section turned to face its walk spot, a step in front of it.</summary>
    static T Facing<T>(T section, Quaternion facing) where T : AInteractableSection
    {
        section.transform.rotation = facing;
        section.InteractableObject.transform.localPosition = Vector3.forward;
        return section;
    }

    /// <summary>A department's row of bins in the back room, each with the overstock cart that brings its boxes.</summary>
    static void BackRoom(Transform root, Department department, float z)
    {
        var bins = StoreData.Instance.GetDepartmentData(department).bins;
        var carts = new List<OverstockCart>();
        for (int i = 0; i < bins.Length; i++)
        {
            var bin = Facing(Place<BackStockSection>(root, new Vector3(2f * i - 3f, 0f, z), ("department", department), ("id", bins[i].id), ("aisle", bins[i].aisle)),
                FacingSouth);
            carts.Add(Place<OverstockCart>(root, new Vector3(2f * i - 3f, 0f, z - 1.5f), ("targetBackstockSection", bin)));
        }
        Place<OverstockCartSpawner>(root, new Vector3(0f, 0f, z), ("carts", carts.ToArray()));
    }

    /// <summary>The cap supervisor: an employee who walks in from the door to his post for the day, where the player talks to him.</summary>
    static void CapSupervisor(Transform root)
    {
        var employee = Place<Employee>(root, new Vector3(5f, 0f, 0f));
        var converse = Place<CapSupervisorConverse>(root, Vector3.zero, ("indicatorType", "capSupervisor"), ("character", employee));
        var state = Place<ConverseAtPositionTimeAIState>(root, Vector3.zero, ("startTime", GameTime.StartTime), ("endTime", GameTime.EndTime),
            ("converse", converse), ("startPosition", Spot(typeof(InteractableObject), root, new Vector3(5f, 0f, 0f))),
            ("targetPosition", Spot(typeof(InteractableObject), root, new Vector3(2f, 0f, 1f))));
        Place<TimeAIController>(root, Vector3.zero, ("states", new TimeAIState[] { state }), ("character", employee));
    }

    /// <summary>A scene object at a position with the given fields; the rest filled as the scene holds them (walk spots on the object).</summary>
    static T Place<T>(Transform root, Vector3 position, params (string, object)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(root, false);
        go.transform.position = position;
        var component = go.AddComponent<T>();
        // A walk spot that the type requires on its own object stands there.
        foreach (var spot in go.GetComponents<InteractableObject>())
        {
            Stand(spot);
        }
        foreach (var (name, value) in fields)
        {
            Set(component, name, value);
        }
        Dress(component);
        Fill(component, go.transform, new Dictionary<Type, Component>());
        return component;
    }

    /// <summary>A walk spot (InteractableObject or InteractableArea) at a point of its owner: where characters stand and look.</summary>
    static Component Spot(Type type, Transform parent, Vector3 localPosition)
    {
        var spot = new GameObject(type.Name).AddComponent(type);
        spot.transform.SetParent(parent, false);
        spot.transform.localPosition = localPosition;
        Stand(spot);
        return spot;
    }

    /// <summary>Characters walk to the spot's own object and look there.</summary>
    static void Stand(Component spot)
    {
        Set(spot, "targetPosition", spot.transform);
        Set(spot, "lookPosition", spot.transform);
    }
}
