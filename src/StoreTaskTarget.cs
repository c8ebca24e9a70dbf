/*
 * Tags a scene object as a store task target and exposes the id, target type and data from its
 * serialized StoreTaskTargetData. It fills in the required InteractableObject reference in the
 * editor and again on Awake if that reference is unset.
 */
using ObleDor.Data;
using UnityEngine;

[RequireComponent(typeof(InteractableObject))]
public class StoreTaskTarget : MonoBehaviour {
    public InteractableObject interactableObject;

    [SerializeField] private StoreTaskTargetData targetData;
    public InteractableObject InteractableObject { get => interactableObject; }
    public string Id { get => targetData.id; }
    public StoreTargetType TargetType { get => targetData.targetType; }
    public StoreTaskTargetData TargetData { get => targetData; }



    void OnValidate() {
        if(null == interactableObject) {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    void Awake() {
        if(null == interactableObject) {
            interactableObject = GetComponent<InteractableObject>();
        }
    }
}
