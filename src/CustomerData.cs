/*
 * Holds the serializable state of one customer or kid: appearance, equipment, position, location,
 * curveball, items, annoyance time, criminal and checkout flags, and AI memory. JsonIgnore
 * properties derive flags from that state. NewCustomer rolls a fresh id, criminal status,
 * equipment and item count and places the customer at a spawner. NewKid places a child near its
 * parent and links it by parentId. The live character reference is NonSerialized.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class CustomerData
{
    public string id = string.Empty;
    public BodyData bodyData;
    public EquipmentState equipmentState;
    public Vector3 position = Vector3.zero;
    public Vector3 forward = Vector3.zero;
    public GameScene location;
    public CustomerCurveBallType currentCurveBall;
    public bool interactedWithPlayer;
    public int items;
    public float annoyTime;
    public bool isCriminal;
    public bool checkOut;
    public AIMemory memory = new AIMemory();

    /// <summary>
    /// A non-empty parentId marks this record as a kid; see IsKid.
    /// </summary>
    public string parentId = string.Empty;

    [NonSerialized]
    public BaseCustomerCharacter customerCharacter;

    [JsonIgnore]
    public bool CanBeAnnoyed { get { return (CustomerCurveBallType.Directions == currentCurveBall || CustomerCurveBallType.PersonalShopper == currentCurveBall); } }

    [JsonIgnore]
    public bool WantsLargeItem { get { return (CustomerCurveBallType.WantsLargeItem == currentCurveBall); } }

    /// <summary>
    /// Only customers with no equipment, no current curveball and no criminal flag can slip.
    /// </summary>
    [JsonIgnore]
    public bool CanSlip { get { return EquipmentState.None == equipmentState && CustomerCurveBallType.None == currentCurveBall && !isCriminal; } }

    [JsonIgnore]
    public bool IsKid { get { return !string.IsNullOrEmpty(parentId); } }

    public void NewKid(CustomerData parentData)
    {
        GameProperties gameProperties = GameProperties.Instance;

        // The id is a new GUID with its hyphens removed, giving 32 hex characters.
        id = System.Guid.NewGuid().ToString().Replace("-", string.Empty);

        location = parentData.location;

        // The offset lies within 1 unit of the parent on the XZ plane, and the kid is turned to
        // face the parent.
        Vector2 positionOffset = UnityEngine.Random.insideUnitCircle;

        position = parentData.position;
        position.x += positionOffset.x;
        position.z += positionOffset.y;

        forward = (parentData.position - position).normalized;
            
        currentCurveBall = CustomerCurveBallType.None;

        items = 0;
        parentId = parentData.id;

        memory.Clear();
    }

    public void NewCustomer(GameScene location, bool entranceExitOnly, bool allowCriminal, bool forceCriminal = false)
    {
        GameProperties gameProperties = GameProperties.Instance;
 
        id = System.Guid.NewGuid().ToString().Replace("-", string.Empty);

        // The chance is compared against Random.value. For example, a chance of 0.1 makes about
        // one in ten allowed customers criminals, and forceCriminal skips the roll.
        isCriminal = forceCriminal || (allowCriminal && gameProperties.customerCriminalChance >= UnityEngine.Random.value);

        if (isCriminal)
        {
            equipmentState = EquipmentState.None;
            Debug.Log("Spawned criminal");
        }
        else
        {
            float equipmentRand = UnityEngine.Random.value;
            // The thresholds are cumulative. For example, with a cart chance of 0.2 and a basket
            // chance of 0.3, a roll of 0.2 or less gives a cart, a roll up to 0.5 gives a basket,
            // and anything higher gives nothing.
            if (gameProperties.customerCartChance >= equipmentRand)
            {
                equipmentState = EquipmentState.Cart;
            }
            else if (gameProperties.customerCartChance + gameProperties.customerBasketChance >= equipmentRand)
            {
                equipmentState = EquipmentState.Basket;
            }
            else
            {
                equipmentState = EquipmentState.None;
            }
        }
        
        this.location = location;

        CustomerSpawnerData customerSpawnerData = StoreData.Instance.GetSpawnerForCustomer(location, entranceExitOnly);
        // Without a spawner, position and forward keep their previous values.
        if (null != customerSpawnerData)
        {
            position = customerSpawnerData.position;
            forward = customerSpawnerData.forward;
        }
        
        currentCurveBall = CustomerCurveBallType.None;


        if (isCriminal)
        {
            items = gameProperties.criminalItems;
        }
        else
        {
            // The integer Random.Range excludes its maximum, so the +1 makes customerMaxItems
            // reachable. For example, min 1 and max 3 gives 1, 2 or 3.
            items = UnityEngine.Random.Range(gameProperties.customerMinItems, gameProperties.customerMaxItems + 1);
            checkOut = true;
        }

        memory.Clear();
    }

    public void SetWantsLargeItem()
    {
        // A customer who wants a large item drops its equipment and items and counts as already
        // helped, so the ten-foot check skips it.
        currentCurveBall = CustomerCurveBallType.WantsLargeItem;
        equipmentState = EquipmentState.None;
        items = 0;
        interactedWithPlayer = true;
    }
}
