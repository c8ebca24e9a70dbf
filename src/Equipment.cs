/*
 * Describes one equipment item set in the inspector: the EquipmentState it serves, the prefab to
 * spawn, the attach root with a local offset and rotation, and the animator layer name. Code can
 * only read these values.
 */
using System;
using UnityEngine;

[Serializable]
public class Equipment
{
    [SerializeField]
    private EquipmentState state;
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private string animatorLayer;
    [SerializeField]
    private Vector3 localPos = Vector3.zero;
    [SerializeField]
    private Vector3 localRot = Vector3.zero;

    public EquipmentState State { get { return state; } }
    public GameObject Prefab { get { return prefab; } }
    public Transform Root { get { return root; } }
    public string AnimatorLayer { get { return animatorLayer; } }
    public Vector3 LocalPos { get { return localPos; } }
    public Vector3 LocalRot { get { return localRot; } }
}
