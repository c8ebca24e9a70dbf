/*
 * Controls one cash register in the scene. It finds its saved register record by guid, shows an
 * indicator while no employee is assigned, and tracks who staffs it and which customer holds it.
 * Customer queue spots lie along queueDirection from the customer walk point. The validation
 * methods compare lunch times with those of the register's assigned employee, who is the player
 * (id "Player") or an associate. CheckVisibleSection decides which sections a worker here can see.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public class RegisterHandler : MonoBehaviour, IValidateSelectAssociate
{
    public const string RegisterIndicator = "register";
    
    [SerializeField]
    [Guid]
    private string guid;
    [SerializeField]
    private Department department;
    [SerializeField]
    private int[] daysOpen;
    [SerializeField]
    private AInteractableSection[] visibleSections;
    [SerializeField]
    private AInteractableAisle[] visibleAisles;
    [SerializeField]
    private Vector3 queueDirection = Vector3.forward;
    [SerializeField]
    private float distanceBetweenCustomers = 1.5f;
    [SerializeField]
    private Vector3 indicatorOffset;
    [SerializeField]
    private InteractableObject customerInteractable;
    [SerializeField]
    private InteractableObject associateInteractable;
    [SerializeField]
    private InteractableObject waitInteractable;
    
    /// <summary>
    /// Shown while unassigned; RegisterInUse returns it and clears the field.
    /// </summary>
    private Indicator indicator;
    private CashRegisterInfo cashRegisterInfo;
    private WorkingCharacter workingCharacter;
    private Customer customer;

    public Department Department => department;
    public string GUID => guid;
    public int[] DaysOpen => daysOpen;
    public InteractableObject CustomerInteractable => customerInteractable;
    public InteractableObject AssociateInteractable => associateInteractable;
    public InteractableObject WaitInteractable => waitInteractable;
    public CashRegisterInfo CashRegisterInfo => cashRegisterInfo;
    public string AssignedId => cashRegisterInfo != null ? cashRegisterInfo.assignedId : null;
    public string AdditionalAssignedId => cashRegisterInfo != null ? cashRegisterInfo.additionalAssignedId : null;

    /// <summary>
    /// Staffed while a working character is set; available while no customer is locked.
    /// </summary>
    public bool IsStaffed => null != workingCharacter;
    public bool IsAvailable => null == customer;

    private IEnumerator Start()
    {
        // Waits frame by frame until both singletons are active and the scene manager has loaded,
        // since the department data and indicator layer come from them.
        while( !Singleton<GameController>.IsActive ||
               !Singleton<GameSceneManager>.IsActive ||
               !Singleton<GameSceneManager>.Instance.IsLoaded )
        {
            yield return null;
        }

        const bool first = true;
        StoreData.StoreDepartmentData departmentData = Singleton<GameController>.Instance.GetDepartmentData();
        StoreData.GetCashRegister(guid, departmentData.registers, out cashRegisterInfo );
        // With first constant true, this holds only when a record exists and its assignedId is
        // null or empty; then the indicator is raised.
        bool needsRegister = null != cashRegisterInfo && first == string.IsNullOrEmpty(cashRegisterInfo.assignedId);
        if (needsRegister)
        {
            RegisterUnused();
        }
    }

    public void RegisterUnused()
    {
        // Clicking the indicator opens the handheld register screen for this register.
        indicator = Singleton<GameSceneManager>.Instance.IndicatorLayer.GetIndicator(RegisterIndicator, transform, indicatorOffset, OpenScreen);
    }

    private void OpenScreen()
    {
        Singleton<GameSceneManager>.Instance.HandheldUi.RegisterHandheldScreen.Open(this);
    }

    public void RegisterInUse()
    {
        if( null != indicator )
        {
            indicator.Return();
            indicator = null;
        }
    }

    public Vector3 GetPosition( int idx )
    {
        // Queue spot idx lies idx spacings from the customer walk point along queueDirection. For
        // example, idx 2 with spacing 1.5 and forward is 3 units ahead, and idx 0 is the walk
        // point itself.
        return customerInteractable.WalkTransform.position + distanceBetweenCustomers * idx * queueDirection;
    }

    public bool IsSectionVisible(AInteractableSection section)
    {
        // Reference comparison over the inspector list; false when the section is not listed.
        foreach (var visibleSection in visibleSections)
        {
            if (visibleSection == section)
            {
                return true;
            }
        }

        return false;
    }
    public bool IsAisleVisible(AInteractableAisle aisle)
    {
        foreach (var visibleAisle in visibleAisles)
        {
            if (visibleAisle == aisle)
            {
                return true;
            }
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        if( null != customerInteractable)
        {
            Gizmos.color = Color.green;
            var position = customerInteractable.WalkTransform.position;
            // Editor view: a green line three spacings long and markers for queue spots 1 to 3.
            Gizmos.DrawLine( position, position + queueDirection * 3f * distanceBetweenCustomers);
            Gizmos.color = Color.white;
            for(var idx=1; idx<4; ++idx)
            {
                Gizmos.DrawSphere(position + distanceBetweenCustomers * idx * queueDirection, 0.1f);
            }
        }
    }

    public void SetStaff(WorkingCharacter workingCharacter)
    {
        this.workingCharacter = workingCharacter;
    }
    public void LeaveStaff(WorkingCharacter workingCharacter)
    {
        // Only the recorded character can clear itself, so a leave call from another character
        // does not unstaff the register.
        if( this.workingCharacter == workingCharacter )
        {
            this.workingCharacter = null;
        }
    }

    /// <summary>
    /// Passing null frees the register again, making IsAvailable true.
    /// </summary>
    public void LockCustomer(Customer customer)
    {
        this.customer = customer;
    }

    public void CustomerAtRegister()
    {            
        // With no staff the arrival is ignored.
        if( null != workingCharacter )
        {
            workingCharacter.CustomerAtRegister(this);
        }
    }


    public bool ValidateAssociate(AssociateCharacter associate)
    {
        // An associate already on a register assignment is refused; otherwise they pass only if
        // their lunch time differs from the assigned employee's, and the unassigned value -1
        // differs from any other.
        if( DailyAssignment.Register == associate.CurrentAssigment )
        {
            return false;
        }
        int associateLunchTime = GetAssignedLunchTime();
        return associateLunchTime != associate.AssociateData.lunchTime;
    }

    public bool ValidatePlayer()
    {
        // Same rule for the player, using the department lunch time as theirs.
        if( DailyAssignment.Register == Singleton<GameController>.Instance.GameProfile.playerAssignment )
        {
            return false;
        }

        int playerLunchTime = GetAssignedLunchTime();
        return playerLunchTime != Singleton<GameController>.Instance.DepartmentProperties.lunchTime;
    }

    private int GetAssignedLunchTime()
    {
        // Returns -1 with a logged error when unassigned, the department lunch time for the
        // player, and otherwise the associate's own lunch time.
        string assignedId = AssignedId;
        if( string.IsNullOrEmpty( assignedId ) )
        {
            Debug.LogError("Unassigned employee.", this);
            return -1;
        }
        if( "Player" == assignedId )
        {
            GameController gameController = Singleton<GameController>.Instance;
            return gameController.DepartmentProperties.lunchTime;
        }
        
        var sceneManger = Singleton<GameSceneManager>.Instance;
        var associate = sceneManger.GetAssociate(AssignedId);
        return associate.AssociateData.lunchTime;
    }

    public bool IsAssignedEmployeeOnLunch()
    {
        // False with a logged error when unassigned; the player's state comes from the scene
        // manager, an associate's from whether their current task is Lunch.
        string assignedId = AssignedId;
        if( string.IsNullOrEmpty( assignedId ) )
        {
            Debug.LogError("Unassigned employee.", this);
            return false;
        }
        if( "Player" == assignedId )
        {
            GameSceneManager sceneManger = Singleton<GameSceneManager>.Instance;
            return sceneManger.PlayerOnLunch;
        }

        GameController gameController = Singleton<GameController>.Instance;
        gameController.GameProfile.GetAssociateById(assignedId, out AssociateData associateData);
        return DailyTaskType.Lunch == associateData.CurrentTaskType;
    }

    public bool CheckVisibleSection(string workerId, AInteractableSection section)
    {
        // The additional assignee sees every section while the main assignee is not on lunch.
        // Short-circuit evaluation checks lunch only when the ids match. Everyone else, and the
        // additional assignee during lunch, sees only the listed sections.
        if (AdditionalAssignedId == workerId && !IsAssignedEmployeeOnLunch())
        {
            return true;
        }
        return IsSectionVisible( section );
    }
}
