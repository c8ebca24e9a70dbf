/*
 * Runs an employee character. Init clears ignored obstacles and the cleaner flag, builds the body
 * from predefinedBody when that data is valid or from employeeBodyOptions otherwise, sets
 * equipment, and marks the employee ready. A coroutine helper calls back once game time reaches a
 * given value. A cleaner that triggers the idle error with no running interaction block walks to
 * the nearest employee spawner and despawns.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class Employee : Character
{
    [HideInInspector]
    public EmployeeData employeeData;
    [HideInInspector]
    public bool isCleaner;

    [SerializeField]
    private string [] employeeBodyOptions;

    [SerializeField]
    protected BodyData predefinedBody;

    /// <summary>
    /// ID is null until an EmployeeData record is attached.
    /// </summary>
    public override string ID { get { return employeeData == null ? null : employeeData.id; } }
    public override string CharacterName { get { return ID; } }

    protected override void OnStart() { }

    [ContextMenu("Init")]
    public void Init(EquipmentState equipmentState)
    {
        ClearIgnoredObstacles();
        
        isCleaner = false;

        if (predefinedBody.Valid())
        {
            characterBody.CreateBody(predefinedBody);
        }
        else
        {
            characterBody.CreateBody(employeeBodyOptions);
        }

        SetEquipmentState(equipmentState);

        ready = true;
    }

    [ContextMenu("Random Body")]
    public void RandomBody()
    {
        if (Application.isPlaying)
        {
            characterBody.CreateBody(employeeBodyOptions);
            // The generated body is saved into predefinedBody, so a later Init rebuilds this same
            // body instead of a new random one.
            predefinedBody = characterBody.Body.GenerateBodyData();
        }
    }

    public void Despawn()
    {
        // The employee is removed from the scene manager's tracking before the object returns to
        // the pool.
        Singleton<GameSceneManager>.Instance.DespawnEmployee(this);
        Singleton<GameObjectPool>.Instance.Unload(this);
    }

    public void WaitUntilGameTime(int time, System.Action onFinished)
    {
        StartCoroutine(_WaitUntilGameTime(time, onFinished));
    }

    private IEnumerator _WaitUntilGameTime(int time, System.Action onFinished)
    {
        // Game time is checked once per frame. If it has already reached the target, the callback
        // runs on the first step without waiting a frame.
        while (GameTime.Time < time)
        {
            yield return null;
        }

        if (null != onFinished)
        {
            onFinished.Invoke();
        }
    }

    public override void CheckIdleError()
    {
        if (isCleaner && null == runningInteractionBlock)
        {
            Debug.LogError("Cleaner has no interaction. Forcing despawn.", this);
            EmployeeSpawner spawnLocation = Singleton<GameSceneManager>.Instance.GetClosestEmployeeSpawner(cachedTransform.position);
            Move(spawnLocation.InteractableObject, Despawn);
        }
    }
}
