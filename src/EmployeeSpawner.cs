/*
 * Spawns pooled employees at this object's position and rotation, and exposes per-spawner flags
 * for lunch use and backroom access.
 */
using UnityEngine;
using ObleDor.Data;

[RequireComponent(typeof(InteractableObject))]
public class EmployeeSpawner : MonoBehaviour
{
    [SerializeField]
    private Employee employeePrefab;
    [SerializeField]
    private InteractableObject interactableObject;
    [SerializeField]
    private bool useForLunch;
    [SerializeField]
    private bool backRoomAccess;


    public InteractableObject InteractableObject { get { return interactableObject; } }
    public bool UseForLunch { get { return useForLunch; } }
    public bool BackRoomAccess { get { return backRoomAccess; } }

    /// <summary>
    /// Fills in the reference in the editor whenever values change. Awake repeats the lookup at
    /// runtime in case the reference is still null.
    /// </summary>
    private void OnValidate()
    {
        if(null == interactableObject)
        {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    private void Awake()
    {
        if (null == interactableObject)
        {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    /// <summary>
    /// Takes an Employee from the shared pool instead of instantiating one, moves it to the
    /// spawner's position and rotation, then calls Init with the equipment state, which defaults to
    /// None.
    /// </summary>
    public Employee Spawn(EquipmentState equipmentState = EquipmentState.None)
    {
        Employee employee = Singleton<GameObjectPool>.Instance.Load<Employee>(employeePrefab);
        employee.transform.SetPositionAndRotation(transform.position, transform.rotation);
        employee.Init(equipmentState);
        return employee;
    }
}
