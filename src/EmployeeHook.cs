/*
 * Links a scene-placed Employee to its saved EmployeeData through the serialized GUID id. If the
 * profile has no record for that id, one is created and registered; otherwise the saved position
 * and facing are restored unless GameSettings.Cheering is set. Once linked, LateUpdate copies the
 * transform into the record every frame, so the record holds the employee's latest position and
 * facing.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

[RequireComponent(typeof(Employee))]
public class EmployeeHook : MonoBehaviour
{
    [SerializeField]
    [Guid]
    private string id;

    private Employee employee;
    private EmployeeData employeeData;
    private Transform cachedTransform;

    private IEnumerator Start()
    {
        // Waits until both singletons are active before the code below runs.
        while (!Singleton<GameController>.IsActive || !Singleton<GameSceneManager>.IsActive)
        {
            yield return null;
        }

        employee = GetComponent<Employee>();
        employeeData = Singleton<GameController>.Instance.GameProfile.GetEmployeeData(id);
        cachedTransform = transform;

        // NOTE: If there's no employee data stored - create it
        if (employeeData == null)
        {
            employeeData = new EmployeeData();
            employeeData.id = id;
            Singleton<GameController>.Instance.GameProfile.employees.Add(employeeData);
        }
        else if (false == GameSettings.Cheering)
        {
            employee.Teleport(employeeData.position);
            cachedTransform.forward = employeeData.forward;
        }

        employeeData.employee = employee;
        employee.employeeData = employeeData;
    }

    private void LateUpdate()
    {
        // employeeData stays null until the Start coroutine finishes linking, so nothing is
        // written before then.
        if (null == employeeData)
        {
            return;
        }

        employeeData.position = cachedTransform.position;
        employeeData.forward = cachedTransform.forward;
    }
}
