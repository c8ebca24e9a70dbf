/*
 * Stores an employee's id, position and facing, plus a runtime Employee link that is not
 * serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class EmployeeData
{
    public string id;

    public Vector3 position = Vector3.zero;
    public Vector3 forward = Vector3.zero;
    [NonSerialized]
    public Employee employee;
}
