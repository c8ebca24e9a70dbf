/*
 * Drives a shopping customer's AI each frame. While unlocked, it walks to a store section to
 * collect items, remembering the target section in the customer's AIMemory. When it has no items
 * left, it goes to a free register if it must check out, or otherwise walks to a spawner and
 * leaves. Non-criminal customers also raise the ten-foot curveball when the player is close with a
 * clear line of sight, and once a second they check for slipping on an active spill. The current
 * curveball picks the indicator and click action that CheckIndicator shows, and annoyance timers
 * count down toward failure or annoyance callbacks.
 */
using UnityEngine;

public class Customer : BaseCustomerCharacter
{
    /// <summary>
    /// Ten feet is 3.048 m, so this squared threshold is about 9.29 and is compared against
    /// sqrMagnitude.
    /// </summary>
    private const float tenFootTriggerDistance = 3.048f * 3.048f;
    /// <summary>
    /// Squared radius of 2 m (value 4) around a spill within which a customer slips.
    /// </summary>
    private const float codeWhiteTriggerDistanceSq = 2f * 2f;
    public const string TenFootIndicator = "tenFoot";
    public const string DirectionsIndicator = "directions";
    public const string PersonalShopperIndicator = "personalShopper";
    public const string AssetProtectionIndicator = "assetProtection";
    public const string LargeItemIndicator = "largeItem";

    [SerializeField]
    private InteractionExchange tenFootBasicExchange;
    [SerializeField]
    private InteractionExchange assetProtectionExchange;

    [SerializeField]
    private float continuedExchangeCheckDelay = 1f;

    private float interactionDelay;
    private float nextSlipCheckTime;
    private StoreSection targetSection;
    private const string MemoryTargetSection = "targetSection";
    private bool tenFootInteraction;
    private RegisterHandler targetRegister;
    /// <summary>
    /// This placeholder is replaced in OnStart by the mask for the LineOfSight layer, which the
    /// player raycast uses.
    /// </summary>
    private int lineOfSightLayerMask = -1;

    /// <summary>
    /// Invoked once when the customer leaves and then cleared. Kids subscribe to it so they leave
    /// together with their parent.
    /// </summary>
    public System.Action onLeave;

    protected override void OnStart()
    {
        base.OnStart();

        this.lineOfSightLayerMask = LayerMask.GetMask("LineOfSight");

        // The first decision waits half a second after start.
        interactionDelay = Time.time + 0.5f;
    }

    public override void Init(CustomerData customerData)
    {
        base.Init(customerData);

        // A customer restored in the code white state slips again at once instead of only showing
        // an indicator.
        if (customerData.currentCurveBall == CustomerCurveBallType.CodeWhite)
        {
            Slip();
        }
        else
        {
            CheckIndicator();
        }

        SetEquipmentState(customerData.equipmentState);

        CheckCurveBallState();
        nextSlipCheckTime = Time.time + 1f;

        if (customerData.isCriminal)
        {
            gameObject.name = "Criminal-" + customerData.id;
        }
        else
        {
            gameObject.name = "Customer-" + customerData.id;
        }

        // Player task and menu events both clear a pending ten-foot curveball through
        // RemoveTenFootRule.
        gameSceneManager.EventManager.AddListener("playerTask", OnPlayerPerformAction);
        gameSceneManager.EventManager.AddListener("pcm", OnPlayerCheckingMenu);
    }

    protected override void OnUpdate()
    {
        if (null == customerData)
        {
            return;
        }

        base.OnUpdate();

        // If the chosen section now needs an indicator, the walk is cancelled and the remembered
        // section is cleared, so the next decision picks again.
        if (null != targetSection && targetSection.NeedsIndicator)
        {
            CancelInteraction();
            targetSection = null;
            customerData.memory.SetValue<string>(MemoryTargetSection, string.Empty);
        }

        // New decisions, the ten-foot check and spill checks happen only when no character locks
        // this customer and the current curveball allows it.
        if (null == lockCharacter && IsCurveballUnlocked(customerData.currentCurveBall))
        {
            if (null == Target && interactionDelay <= Time.time)
            {
                if (customerData.items > 0)
                {
                    // The section id is kept in customerData.memory, so the choice is stored with
                    // the rest of the customer's data instead of only in targetSection.
                    string targetID = customerData.memory.GetValue<string>(MemoryTargetSection);
                    targetSection = null;
                    if (!string.IsNullOrEmpty(targetID))
                    {
                        targetSection = gameSceneManager.GetStoreSection(targetID);
                    }

                    if (null == targetSection)
                    {
                        // A random section is used when nothing is remembered or the remembered id
                        // no longer resolves.
                        targetSection = gameSceneManager.GetRandomStoreSection();
                    }
                    
                    Interact(targetSection.InteractableObject, OnGotItem);
                    customerData.memory.SetValue(MemoryTargetSection, targetSection.ID);
                }
                else if (customerData.checkOut && gameSceneManager.GetRegisterIfAvailable(out targetRegister))
                {
                    Move(targetRegister.CustomerInteractable, OnRegisterArrived);
                    targetRegister.LockCustomer(this);
                }
                else
                {
                    // Leave
                    Move(gameSceneManager.GetRandomCustomerSpawner(true).InteractableObject, OnLeave);
                }

                // Decisions are spaced at least 0.5 s apart.
                interactionDelay = Time.time + 0.5f;
            }

            if (!customerData.isCriminal)
            {
                if (!customerData.interactedWithPlayer && !gameSceneManager.CheckingMenu && gameSceneManager.IsPlayerAvailable)
                {
                    Vector3 delta = playerCharacter.CachedTransform.position - cachedTransform.position;
                    if (tenFootTriggerDistance > delta.sqrMagnitude)
                    {
                        // The Raycast only tests the LineOfSight layer, and any hit between
                        // customer and player counts as blocked sight.
                        if (!Physics.Raycast(transform.position, delta, delta.magnitude, this.lineOfSightLayerMask))
                        {
                            customerData.currentCurveBall = CustomerCurveBallType.TenFoot;
                            // annoyTime starts at the configured penalty time and counts down in
                            // the TenFoot branch below.
                            customerData.annoyTime = gameProperties.customerInteractPenaltyTime;
                            CheckIndicator();
                        }
                    }
                }

                // Only customers without a cart or basket can slip, and they check at most once a
                // second.
                if (EquipmentState.None == customerData.equipmentState && Time.time >= nextSlipCheckTime)
                {
                    nextSlipCheckTime = Time.time + 1f;
                    SpillLocation spillLocation = gameSceneManager.ActiveSpillLocation;
                    if (null != spillLocation && spillLocation.CanSlipOn)
                    {
                        float distanceSq = (cachedTransform.position - spillLocation.transform.position).sqrMagnitude;
                        if (distanceSq <= codeWhiteTriggerDistanceSq)
                        {
                            gameController.CurveBallController.SpillCurveBall.Slipped(spillLocation, this);
                        }
                    }
                }
            }
        }
        else if (CustomerCurveBallType.TenFoot == customerData.currentCurveBall)
        {
            Vector3 delta = playerCharacter.CachedTransform.position - cachedTransform.position;
            // The timer drains only while the player is unavailable or beyond ten feet; coming
            // back into range refills it. For example, with a 5 s penalty the curveball clears
            // after 5 s away, and a failure is recorded if the customer was never helped.
            if (!gameSceneManager.IsPlayerAvailable || tenFootTriggerDistance < delta.sqrMagnitude)
            {
                customerData.annoyTime -= Time.deltaTime;
                if (0f >= customerData.annoyTime)
                {
                    customerData.currentCurveBall = CustomerCurveBallType.None;
                    if (!customerData.interactedWithPlayer)
                    {
                        gameController.FailedCustomerInteraction();
                        Debug.Log("Ignored customer", this);
                    }
                    ReturnIndicator();
                }
            }
            else
            {
                customerData.annoyTime = gameProperties.customerInteractPenaltyTime;
            }
        }

        // Customers who want directions or a personal shopper lose patience whenever the player is
        // not helping them, and the controller is notified once the time reaches zero.
        if (customerData.CanBeAnnoyed && playerCharacter.HelpingCustomer != this)
        {
            customerData.annoyTime -= Time.deltaTime;
            if (customerData.annoyTime <= 0f)
            {
                gameController.CurveBallController.CustomerAnnoyed(this);
            }
        }
    }

    protected override InteractionExchange GetInteractionExchange()
    {
        // Starting an exchange removes the indicator and marks the customer as helped. Criminals
        // get the asset protection exchange, and everyone else gets the basic one.
        ReturnIndicator();
        customerData.interactedWithPlayer = true;
        
        if (customerData.isCriminal)
        {
            return assetProtectionExchange;
        }

        return tenFootBasicExchange;
    }

    protected override void OnInteractionCompleted()
    {
        targetSection = null;
    }

    public void InteractWithPlayer()
    {
        // This flag tells OnFinishExchange to count the exchange as a completed ten-foot
        // interaction; the flag is then cleared.
        tenFootInteraction = true;
        gameSceneManager.Player.ForceInteraction(this);
    }

    public void InteractWithPlayerAsCriminal()
    {
        gameSceneManager.Player.ForceInteraction(this);
    }

    public void OpenCustomerScreen()
    {
        gameSceneManager.HandheldUi.CustomerHandheldScreen.Open(this);
    }

    public void OpenLargeItemScreen()
    {
        gameController.CurveBallController.LargeItemCurveBall.OpenSelectAssistanceScreen();
    }

    public override void Assisted()
    {
        customerData.currentCurveBall = CustomerCurveBallType.None;
        base.Assisted();
    }

    public void PlayerHelping()
    {
        ReturnIndicator();
    }

    [ContextMenu("Unequip All")]
    private void UnequipAll()
    {
        SetEquipmentState(EquipmentState.None);
    }

    [ContextMenu("Equip Basket")]
    private void EquipBasket()
    {
        SetEquipmentState(EquipmentState.Basket);
    }

    [ContextMenu("Equip Cart")]
    private void EquipCart()
    {
        SetEquipmentState(EquipmentState.Cart);
    }

    protected override void OnStartExchange()
    {
        // Invoke calls by method name, so CheckForContinuedExchange must keep that exact name.
        Invoke("CheckForContinuedExchange", continuedExchangeCheckDelay);
    }

    protected override void OnFinishExchange()
    {
        base.OnFinishExchange();

        if (customerData.isCriminal)
        {
            // With items at zero and checkOut never set for criminals, the next decision sends a
            // caught criminal to leave.
            customerData.items = 0;
            gameController.FinishedAssetProtection(true, true);
            GameEvents.CriminalEvent.Send(this, GameEvents.CriminalEvent.Action.Interacted);
        }
        else if (tenFootInteraction)
        {
            gameController.FinishedCustomerInteraction();
            customerData.currentCurveBall = CustomerCurveBallType.None;
            tenFootInteraction = false;
        }
    }

    public void CheckForContinuedExchange()
    {
        gameController.CurveBallController.CheckForContinuedExchange(this);
    }
    
    /// <summary>
    /// Maps the current curveball to an indicator key and click action and shows that indicator.
    /// For None, or for a large item while the profile already has a large item assignment, it only
    /// removes the existing indicator. An unknown value logs an error and keeps the current
    /// indicator.
    /// </summary>
    public override void CheckIndicator()
    {
        string indicator;
        System.Action action = null;
        switch (customerData.currentCurveBall)
        {
            case CustomerCurveBallType.None:
                ReturnIndicator();
                return;
            case CustomerCurveBallType.TenFoot:
                indicator = TenFootIndicator;
                action = InteractWithPlayer;
                break;
            case CustomerCurveBallType.CodeWhite:
                indicator = "slipped";
                action = OpenCustomerScreen;
                break;
            case CustomerCurveBallType.Directions:
                indicator = DirectionsIndicator;
                action = OpenCustomerScreen;
                break;
            case CustomerCurveBallType.PersonalShopper:
                indicator = PersonalShopperIndicator;
                action = OpenCustomerScreen;
                break;
            case CustomerCurveBallType.AssetProtection:
                indicator = AssetProtectionIndicator;
                action = InteractWithPlayerAsCriminal;
                break;
            case CustomerCurveBallType.WantsLargeItem:
                // Only show large item curveball if currently not assisting a large item
                if (gameController.GameProfile.HasLargeItemAssingment)
                {
                    ReturnIndicator();
                    return;
                }
                indicator = LargeItemIndicator;
                action = OpenLargeItemScreen;
                break;
            default:
                Debug.LogError("Can't find curveball indicator: " + customerData.currentCurveBall);
                return;
        }

        // Any existing indicator is returned before a new one is requested, so a customer shows at
        // most one.
        ReturnIndicator();

        this.indicator = gameSceneManager.IndicatorLayer.GetIndicator(indicator, cachedTransform, this.indicatorOffset, action);
    }

    public void CheckCurveBallState()
    {
        // Customers who want directions or a personal shopper follow the player.
        if (customerData.currentCurveBall == CustomerCurveBallType.Directions || customerData.currentCurveBall == CustomerCurveBallType.PersonalShopper)
        {
            FollowPlayer();
        }
    }

    public void FollowPlayer()
    {
        Follow(playerCharacter, true);
    }

    public void StopFollowingPlayer()
    {
        CancelInteraction();
        // The lock is cleared as well, so OnUpdate resumes normal decisions for this customer.
        lockCharacter = null;
    }

    private void OnGotItem()
    {
        // The remembered section is cleared once an item is collected, so the next decision picks
        // a section again.
        customerData.memory.RemoveValue(MemoryTargetSection);

        if (customerData.isCriminal)
        {
            // A criminal who has not yet dealt with the player is revealed on its first pickup.
            // Its item count only drops once the tutorial reveal flag is set, so until then it
            // keeps visiting sections.
            if (!customerData.interactedWithPlayer)
            {
                RevealCriminal();
            }

            if (gameController.GameProfile.tutorialCriminalRevealed)
            {
                customerData.items -= 1;
            }
        }
        else
        {
            customerData.items -= 1;
        }
    }

    public void RevealCriminal()
    {
        if (!customerData.isCriminal)
        {
            return;
        }

        customerData.currentCurveBall = CustomerCurveBallType.AssetProtection;
        CheckIndicator();
        GameEvents.CriminalEvent.Send(this, GameEvents.CriminalEvent.Action.Revealed);
    }

    private void OnRegisterArrived()
    {
        // The register is told the customer has arrived before the checkout interaction starts.
        targetRegister.CustomerAtRegister();
        Interact(targetRegister.CustomerInteractable, OnRegisterFinished);
    }

    private void OnRegisterFinished()
    {
        // Clearing checkOut and unlocking the register means the next decision, with items at
        // zero, sends the customer to leave.
        customerData.checkOut = false;
        customerData.interactedWithPlayer = true;
        targetRegister.LockCustomer(null);
    }

    private void OnLeave()
    {
        ReturnIndicator();
        Leave();

        // onLeave is cleared after it runs, so its subscribers are called at most once.
        if (null != onLeave)
        {
            onLeave.Invoke();
            onLeave = null;
        }
    }

    [ContextMenu("Output Target")]
    public void OutputTarget()
    {
        if (null == targetSection)
        {
            Debug.Log("Target: (null)");
            return;
        }

        Debug.Log("Target: " + targetSection.name, targetSection);
    }

    private void OnPlayerPerformAction()
    {
        RemoveTenFootRule();
    }

    private void OnPlayerCheckingMenu()
    {
        RemoveTenFootRule();
    }

    private void RemoveTenFootRule()
    {
        // Returns when no customer data is attached, because the check below reads it.
        if (customerData == null)
        {
            return;
        }

        if (customerData.currentCurveBall == CustomerCurveBallType.TenFoot)
        {
            customerData.currentCurveBall = CustomerCurveBallType.None;
            CheckIndicator();
        }
    }
}
