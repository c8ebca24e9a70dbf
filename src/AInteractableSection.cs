/*
 * Base for shelf-section interactables that can react when the player walks up to them. Start
 * waits for the GameSceneManager singleton, then one more frame, before caching the player's
 * transform, and Update does nothing until then. Each frame, a subclass whose NeedPlayerRangeCheck
 * returns true gets OnEnteredPlayerRange when the player is close and in the section's field of
 * view. It gets OnExitedPlayerRange when the player moves too far away. Selection validation
 * defers to the register assigned to the actor.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public abstract class AInteractableSection : MonoBehaviour, IValidateSelectAssociate
{
    #region Protected Serializable Fields
    [SerializeField]
    protected Department department;

    [SerializeField]
    protected string aisle;

    [SerializeField]
    protected string id;

    [SerializeField]
    protected Vector3 indicatorOffset;

    [SerializeField]
    protected InteractableObject interactableObject;

    /// <summary>
    /// Compared against a squared distance, so the default 16 means 4 world units.
    /// </summary>
    [SerializeField]
    protected float checkPlayerDistSq = 16f;

    [SerializeField]
    protected float checkPlayerFov = 75f;
    #endregion

    #region Protected Fields
    protected bool hasAsmTask = false;
    protected bool inPlayerRange = false;
    protected Transform playerCharacterTransform;
    protected Transform cachedTransform;
    #endregion

    #region Getters
    public Department Department
    {
        get
        {
            return department;
        }
    }

    public string Aisle
    {
        get
        {
            return aisle;
        }
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public InteractableObject InteractableObject
    {
        get
        {
            return interactableObject;
        }
    }

    public Vector3 IndicatorOffset
    {
        get
        {
            return indicatorOffset;
        }
    }

    public bool HasAsmTask
    {
        get
        {
            return hasAsmTask;
        }
    }

    public bool InPlayerRange
    {
        get
        {
            return inPlayerRange;
        }
    }
    #endregion

    #region Abstract Methods
    public abstract void OpenScreen();
    #endregion

    void Awake()
    {
        if (null == interactableObject)
        {
            interactableObject = GetComponent<InteractableObject>();
        }

        cachedTransform = transform;
    }

    void OnValidate()
    {
        if (null == interactableObject)
        {
            interactableObject = GetComponent<InteractableObject>();
        }
    }

    IEnumerator Start()
    {
        while (false == Singleton<GameSceneManager>.IsActive)
        {
            yield return null;
        }

        // delay for 1 more frame because register handler code maybe is not
        // completely set up yet
        yield return null;

        playerCharacterTransform = Singleton<GameSceneManager>.Instance.PlayerCharacter.transform;
    }

    /// <summary>
    /// Defaults to false, so sections that don't override it skip the per-frame distance work
    /// entirely.
    /// </summary>
    protected virtual bool NeedPlayerRangeCheck()
    {
        return false;
    }

    void Update()
    {
        bool needsChecking = NeedPlayerRangeCheck();
        // Bails out before Start has cached the player transform, and whenever the subclass needs
        // no check.
        if ((null == playerCharacterTransform) || (false == needsChecking))
        {
            return;
        }

        Vector3 objPosition = cachedTransform.position;
        Vector3 playerPosition = playerCharacterTransform.position;
        float distSq = PhysicsUtil.DistanceSquare(objPosition, playerPosition);

        // Example: a player 3 units away gives distSq 9, inside the default 16. Entry also needs
        // line of sight within checkPlayerFov from the section's forward direction, and it fires
        // only once until an exit.
        if (distSq <= checkPlayerDistSq)
        {
            if ((false == inPlayerRange)
                    && PhysicsUtil.InLineOfSight(
                            objPosition,
                            playerPosition,
                            cachedTransform.forward,
                            checkPlayerFov))
            {
                inPlayerRange = true;
                OnEnteredPlayerRange();
            }
        }
        else if (inPlayerRange)
        {
            // Exit depends on distance alone: turning away while still within range keeps
            // inPlayerRange true.
            inPlayerRange = false;
            OnExitedPlayerRange();
        }
    }

    protected virtual void OnEnteredPlayerRange()
    {
    }
    protected virtual void OnExitedPlayerRange()
    {
    }

    public virtual void FinishedSalesFloorTask()
    {
    }

    #region IValidateSelectAssociate Methods
    public bool ValidateAssociate(AssociateCharacter associate)
    {
        return ValidateRegister(associate.ID);
    }

    public bool ValidatePlayer()
    {
        return ValidateRegister("Player");
    }

    /// <summary>
    /// Here id is the parameter (the associate's ID or "Player"), not the section's id field. With
    /// no assigned register the selection is allowed.
    /// </summary>
    private bool ValidateRegister(string id)
    {
        RegisterHandler handler = Singleton<GameSceneManager>.Instance.GetAssignedRegister(id);
        if (null != handler)
        {
            return handler.CheckVisibleSection(id, this);
        }

        return true;
    }
    #endregion
}
