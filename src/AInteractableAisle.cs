/*
 * Base for aisle-level interactables. It holds serialized department, aisle and indicator
 * references, and leaves OpenScreen to subclasses. It implements IValidateSelectAssociate by
 * asking the register assigned to the player or an associate whether this aisle is visible. When
 * the inspector leaves interactableArea empty, Awake and OnValidate take it from the same
 * GameObject.
 */
using UnityEngine;
using ObleDor.Data;

public abstract class AInteractableAisle : MonoBehaviour, IValidateSelectAssociate
{
    #region Protected Serializable Fields
    [SerializeField]
    protected Department department;

    [SerializeField]
    protected string aisle;

    [SerializeField]
    protected Transform indicatorTransform;
    
    [SerializeField]
    protected InteractableArea interactableArea;

    [SerializeField]
    protected Bounds area;
    #endregion

    #region Abstract Methods
    public abstract void OpenScreen();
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

    public Transform IndicatorTransform
    {
        get
        {
            return indicatorTransform;
        }
    }

    public InteractableArea InteractableArea
    {
        get
        {
            return interactableArea;
        }
    }
    #endregion

    void Awake()
    {
        // OnValidate fills this in the editor; Awake repeats it at runtime for instances whose
        // serialized reference is still empty.
        if (null == interactableArea)
        {
            interactableArea = GetComponent<InteractableArea>();
        }
    }

    void OnValidate()
    {
        if (null == interactableArea)
        {
            interactableArea = GetComponent<InteractableArea>();
        }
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
    /// Returns true when the id has no assigned register, so an actor without a register is not
    /// restricted; otherwise the register handler decides.
    /// </summary>
    private bool ValidateRegister(string id)
    {
        RegisterHandler handler = Singleton<GameSceneManager>.Instance.GetAssignedRegister(id);
        if (null != handler)
        {
            return handler.IsAisleVisible(this);
        }

        return true;
    }
    #endregion
}
