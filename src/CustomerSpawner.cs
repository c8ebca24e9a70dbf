/*
 * Marks a point in a scene where customers appear or leave. The serializable data record keeps an
 * id, the point's position and facing, two exit flags and a scene. The component exposes these
 * fields read-only and, in the editor, keeps the stored pose matched to its transform.
 */
using UnityEngine;

[System.Serializable]
public class CustomerSpawnerData
{
    [Guid]
    public string id;
    
    public Vector3 position;
    public Vector3 forward;
    public bool isEntranceExit;
    public bool isBuildingExit;
    public GameScene scene;
}

[RequireComponent(typeof(InteractableObject))]
public class CustomerSpawner : MonoBehaviour
{
    [SerializeField]
    private InteractableObject interactableObject;
    [SerializeField]
    private CustomerSpawnerData spawnerData;

    public InteractableObject InteractableObject => interactableObject;
    public bool IsEntranceExit => spawnerData.isEntranceExit;
    public bool IsBuildingExit => spawnerData.isBuildingExit;
    public string Id => spawnerData.id;
    public GameScene Scene => spawnerData.scene;

    /// <summary>
    /// Unity calls this in the editor on load or inspector change. The data is created first
    /// because the two copies below would throw on null, and they keep the saved pose equal to the
    /// transform.
    /// </summary>
    private void OnValidate()
    {
        if (interactableObject == null)
        {
            interactableObject = GetComponent<InteractableObject>();
        }

        if (spawnerData == null)
        {
            spawnerData = new CustomerSpawnerData();
        }

        spawnerData.position = transform.position;
        spawnerData.forward = transform.forward;
    }

    private void Awake()
    {
        // Fills the reference at runtime if it was never serialized; RequireComponent guarantees
        // one exists on the object.
        if (interactableObject == null)
        {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    private void OnDrawGizmos()
    {
        // Scene-view marker: white for entrance exits, yellow for every other spawner.
        Gizmos.color = IsEntranceExit ? Color.white : Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.25f);
    }
}
