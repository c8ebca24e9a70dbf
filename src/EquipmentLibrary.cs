/*
 * Provides a library asset that looks up equipment definitions by state.
 */
using UnityEngine;
using ObleDor.Data;

[CreateAssetMenu(menuName = "Libary/EquipmentLibrary", fileName = "EquipmentLibrary")]
public class EquipmentLibrary : Library<EquipmentLibrary>
{
    [SerializeField]
    private Equipment[] equipmentPrefabList;

    /// <summary>
    /// Scans the list in order and returns the first entry whose State matches, or null when no
    /// entry does.
    /// </summary>
    public Equipment GetEquipmentPreab(EquipmentState state)
    {
        foreach (Equipment equipment in equipmentPrefabList)
        {
            if (equipment.State == state)
            {
                return equipment;
            }
        }

        return null;
    }
}
