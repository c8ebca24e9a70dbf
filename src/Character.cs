/*
 * Shared base for characters that walk on the nav mesh, approach interactables and play
 * interactions on arrival. Move, Interact and Follow set a target and a destination through
 * SetMovementTarget. Each frame, Update detects when the agent stops, fires the stored
 * onMovementComplete callback once and keeps re-aiming at a target that may move. When the target
 * is another character, both sides are linked: the target waits via lockCharacter, and on arrival
 * both play mirrored handlers from an InteractionExchange. CancelInteraction is the single reset
 * point that nearly every entry point calls first, and Start holds off OnStart until the game and
 * scene singletons report loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ObleDor.Data;

public abstract class Character : MonoBehaviour, IInteractable
{
    /// <summary>
    /// Animator parameter hashes, computed once and shared by all characters.
    /// </summary>
    public static readonly int LocomotionHash = Animator.StringToHash("Locomotion");
    public static readonly int DailyCheerAnim = Animator.StringToHash("DailyCheer");
    public static readonly int SquiglyAnim = Animator.StringToHash("Squiggly");
    public static readonly int GoToWorkAnim = Animator.StringToHash("GoToWork");
    public static readonly int FallenDownHash = Animator.StringToHash("FallenDown");

    [SerializeField] protected NavigationAgent agent;
    [SerializeField] protected bool calculatePathsImmediately;
    [SerializeField] private Animator animator;
    [SerializeField] public CharacterAudio characterAudio;
    [SerializeField] protected CharacterBody characterBody;

    [SerializeField] private Equipment[] equipmentList;
    [SerializeField] private bool playInteractions = true;
    [SerializeField] protected Vector3 indicatorOffset;
    /// <summary>
    /// While following, the path is recalculated only once the target is farther than this; the
    /// default 1.5 compares against a squared distance of 2.25.
    /// </summary>
    [SerializeField] protected float followDistance = 1.5f;

    protected Transform cachedTransform;
    protected CharacterIdleCheck idleCheck;
    
    private Coroutine interactionRoutine;
    private bool moving;
    private bool positionLocked;
    protected bool forceMovement;
    protected bool playingInteraction;
    protected InteractionHandler interactionHandler;
    private InteractionBrain interactionBrain = new InteractionBrain();
    /// <summary>
    /// True when equipmentInstance came from GameObjectPool and must be unloaded to it; false when
    /// a caller supplied the object, which is then only detached.
    /// </summary>
    private bool managedInstance = true;
    /// <summary>
    /// Obstacles that a plain RemoveIgnoredObstacle call leaves ignored; only a forced removal or
    /// ClearIgnoredObstacles releases them.
    /// </summary>
    private List<NavigationAgent> maintainedObstacleIgnoredList = new List<NavigationAgent>();
    private CharacterObserver observer;
    private IInteractable targetInteractable;
    private InteractableObject targetObject;
    private Character targetCharacter;
    protected Character lockCharacter;
    /// <summary>
    /// One-shot callback that Update fires on the first frame the character is not moving, then
    /// clears.
    /// </summary>
    protected Action onMovementComplete;
    protected Action onInteractionCompleted;
    protected InteractionBlock runningInteractionBlock;
    protected bool isPerformingAction;
    protected bool isPerformingTask;
    public Coroutine currentInteraction;
    private EquipmentState equipmentState;
    private GameObject equipmentInstance;
    protected bool followingCharacter;
    protected ChatDisplay chatBox;
    protected bool ready;
    protected GameObject spillBlocker;
    protected Indicator indicator;

    public abstract string ID { get; }

    public abstract string CharacterName { get; }

    public Animator Animator => animator;
    public IInteractable Target => targetInteractable;
    public Transform WalkTransform => transform;
    public Transform CachedTransform => cachedTransform;
    public float StoppingDistance { 
        get
        {
            return 1.5f;
        }
    }
    public string Name => name;
    public Transform LookTransform => transform;
    public InteractionBrain InteractionBrain => interactionBrain;
    public bool IsPerformingAction => isPerformingAction;

    public Vector3 IndicatorOffset => indicatorOffset;

    /// <summary>
    /// The setter keeps isPerformingAction in step, so assigning null makes the character count as
    /// not performing an action.
    /// </summary>
    public virtual InteractionBlock RunningInteractionBlock
    {
        get => runningInteractionBlock;
        set
        {
            runningInteractionBlock = value;
            isPerformingAction = null != runningInteractionBlock;
        }
    }

    public Character TargetCharacter => targetCharacter;

    public bool FollowingCharacter => followingCharacter;
    /// <summary>
    /// True only with no action, no running block and no task.
    /// </summary>
    public bool IsAvailable => !isPerformingAction && null == runningInteractionBlock && !isPerformingTask;
    public bool Ready => ready;
    public bool Moving => moving;

    public NavigationAgent Agent => agent;

    private void OnValidate()
    {
        if (null == characterBody) {
            characterBody = GetComponent<CharacterBody>();
        }
    }

    public void SetObserver(CharacterObserver observer) {
        this.observer = observer;
    }

    private void Awake() {
        cachedTransform = transform;

        idleCheck = GetComponent<CharacterIdleCheck>();

    }

    /// <summary>
    /// Polls every frame until the game controller and scene manager exist and the scene is loaded,
    /// so OnStart overrides may rely on them.
    /// </summary>
    private IEnumerator Start()
    {
        while (!Singleton<GameController>.IsActive
               || !Singleton<GameSceneManager>.IsActive
               || !Singleton<GameSceneManager>.Instance.IsLoaded)
        {
            yield return null;
        }

        OnStart();
    }

    protected virtual void OnStart() {
        ready = true;
    }

    // Update is called once per frame
    private void Update()
    {
        // Measured before any state changes this frame; the route is refreshed below only when the
        // followed target has drifted past followDistance.
        bool reCalculatedRoute = false;
        if (followingCharacter) {
            var targetPosition = targetInteractable.WalkTransform.position;
            var deltaPosition = MathUtil.DistanceSq(targetPosition, cachedTransform.position);
            reCalculatedRoute = deltaPosition > followDistance * followDistance;
        }
        
        bool isMoving = agent.Moving;
        bool isLocked = null != agent.Blocker;
        // Treats the character as stopped once it is inside the target's area, even if the agent
        // is still travelling toward its stopping point.
        if (null != targetInteractable && moving && isMoving && targetInteractable.WithinArea(cachedTransform.position)) {
            isMoving = false;
        }

        // Animator and observer are updated only on a change. Locomotion is on only when moving
        // and not held by a blocker, and the observer hears about stops.
        if (isMoving != moving || isLocked != positionLocked) {
            if (null != animator) {
                animator.SetBool(LocomotionHash, isMoving && !isLocked);
            }

            moving = isMoving;
            positionLocked = isLocked;
            if (!moving && null != observer) {
                observer.MoveComplete();
            }
        }

        if (!moving && null != onMovementComplete) {
            // The callback is cleared before it is invoked, so a callback that starts a new move
            // or interaction can store its own callback without it being wiped.
            var cb = onMovementComplete;
            onMovementComplete = null;
            cb();
        }

        // A followed target is re-pathed only when too far away; any other moving target is
        // re-aimed every frame, since it may have moved.
        if (followingCharacter) {
            if(reCalculatedRoute) {
                SetDestination(targetInteractable.WalkTransform.position, false);
            }
        } else if(moving && null != targetInteractable) {
            SetDestination(targetInteractable.WalkTransform.position, false);
        }

        // Reset every frame before OnUpdate, so the flag lasts only from a move call to the next
        // Update.
        forceMovement = false;
        OnUpdate();

    }

    protected virtual void OnUpdate() {
    }

    public virtual void CheckIdle() {
    }

    public virtual void CheckIdleError() {
    }

    /// <summary>
    /// The agent always gets the destination. With immediate paths enabled, a full nav mesh path is
    /// also computed now and its corners handed over; if that fails, only an error is logged and
    /// the agent keeps the plain destination.
    /// </summary>
    protected void SetDestination(Vector3 position, bool immediateAllowed = true) {
        agent.SetDestination(position);
        
        if (immediateAllowed && calculatePathsImmediately) {
            NavMeshPath immediatePath = new NavMeshPath();
            NavMesh.CalculatePath(cachedTransform.position, position, NavMesh.AllAreas, immediatePath);
            if (immediatePath.status == NavMeshPathStatus.PathComplete) {
                agent.SetPath(immediatePath.corners);
            } else {
                Debug.LogError("Could not calculate path.", this);
            }
        }
    }

    /// <summary>
    /// Refuses while an interaction plays. It also checks reachability before cancelling, so an
    /// unreachable position leaves the current interaction untouched and returns false.
    /// </summary>
    public bool Move(Vector3 position, Action onMovementComplete = null)
    {
        if (playingInteraction) {
            return false;
        }
        
        NavMeshPath immediatePath = new NavMeshPath();
        if (NavMesh.CalculatePath(agent.transform.position, position, NavMesh.AllAreas, immediatePath) && immediatePath.status == NavMeshPathStatus.PathComplete) {
            CancelInteraction();
            SetDestination(position);
            this.onMovementComplete = onMovementComplete;
            forceMovement = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Teleport(IInteractable target) {
        if (target == null) {
            Debug.LogError("Missing target");
            return;
        }
        Teleport(target.WalkTransform.position);
        cachedTransform.LookAt(target.LookTransform);
    }

    /// <summary>
    /// Zero stopping distance and a destination at the new spot are set before Warp, so the agent
    /// does not walk back toward its previous goal.
    /// </summary>
    public void Teleport(Vector3 position) {
        CancelInteraction();
        agent.stoppingDistance = 0;
        SetDestination(position, false);
        agent.Warp(position);
        if (null != observer) {
            observer.MoveComplete();
        }
        forceMovement = false;
    }

    public bool Move(IInteractable target, Action onMovementComplete) {
        CancelInteraction();

        SetMovementTarget(target);

        // With immediate paths, an agent still stopped after targeting is treated as already
        // arrived: the callback runs now and the method returns false.
        if (calculatePathsImmediately && !agent.Moving) {
            if (onMovementComplete != null) {
                onMovementComplete();
            }
            
            return false;
        } else {
            this.onMovementComplete = onMovementComplete;

            if (null != observer) {
                observer.MoveComplete();
            }
            forceMovement = true;
            return true;
        }

    }

    /// <summary>
    /// CancelInteraction clears followingCharacter first, so SetMovementTarget's check sees false
    /// and stopTargetCharacter alone decides whether the target waits. The stopping distance is
    /// assigned after targeting, so it replaces the target's own value.
    /// </summary>
    public void Follow(Character target, bool stopTargetCharacter = true) {
        CancelInteraction();
        SetMovementTarget(target, stopTargetCharacter);
        agent.stoppingDistance = followDistance;
        followingCharacter = true;
        forceMovement = true;
    }

    public void Interact(IInteractable target, Action onInteractionCompleted = null) {
        CancelInteraction();
        SetMovementTarget(target);
        // Arrival triggers PlayInteraction through the one-shot callback in Update.
        onMovementComplete = PlayInteraction;
        this.onInteractionCompleted = onInteractionCompleted;
        if (null != observer) {
            observer.MoveComplete();
        }
        forceMovement = true;
    }

    /// <summary>
    /// A targeted character is asked to wait unless this one is following, and its agent is ignored
    /// as an obstacle so the two can get close. The stopping distance comes from the target.
    /// </summary>
    private void SetMovementTarget(IInteractable target, bool stopTargetCharacter = true)
    {
        targetInteractable = target;
        agent.SetLookTarget(target.LookTransform);
        targetObject = target as InteractableObject;
        targetCharacter = target as Character;

        if (null != targetCharacter)
        {
            if (!followingCharacter && stopTargetCharacter) {
                targetCharacter.WaitForCharacter(this);
            }
            AddIgnoredObstacle(targetCharacter.agent);
        }
        agent.stoppingDistance = targetInteractable.StoppingDistance;
        SetDestination(targetInteractable.WalkTransform.position);
    }

    /// <summary>
    /// Single reset point for targets, coroutines, animator work flag and agent goals. A waiting
    /// target character is released and its obstacle un-ignored unless maintained. The agent is
    /// cleared only while enabled, since Slip disables it.
    /// </summary>
    public virtual void CancelInteraction()
    {
        if (null != interactionRoutine) {
            StopCoroutine(interactionRoutine);
            interactionRoutine = null;
        }

        if (targetInteractable != null) {
            targetInteractable = null;
        }

        if (null != targetObject) {
            targetObject = null;
        }

        if (null != targetCharacter) {
            targetCharacter.CancelWait(this);
            RemoveIgnoredObstacle(targetCharacter.agent);
            targetCharacter = null;
        }

        if (null != animator) {
            animator.SetBool(GoToWorkAnim, false);
        }
        
        if (null != currentInteraction) {
            StopCoroutine(currentInteraction);
            currentInteraction = null;
        }

        if (agent.enabled) {
            agent.ClearDestination();
            agent.ClearLookTarget();
            agent.stoppingDistance = 0;
        }
        playingInteraction = false;
        onMovementComplete = null;
        followingCharacter = false;
        forceMovement = false;
        lockCharacter = null;
        onInteractionCompleted = null;
        StopInteractionHandler();
    }

    protected void StopInteractionHandler()
    {
        if (null != interactionHandler)
        {
            if (!interactionHandler.Finished) {
                interactionHandler.Stop();
            }

            interactionHandler = null;
        }
    }

    /// <summary>
    /// Three outcomes: an object with a handler plays it; a character with an exchange stops both
    /// handlers and starts mirrored handlers, each finishing through its own OnFinishExchange;
    /// anything else releases a waiting character and completes at once.
    /// </summary>
    private void PlayInteraction()
    {
        if (null != targetObject && null != targetObject.InteractionHandler && playInteractions) {
            playingInteraction = true;
            StopInteractionHandler();
            interactionHandler = Singleton<InteractionHandlerMaster>.Instance.Play(targetObject.InteractionHandler, this, targetObject, onInteractionCompleted);
        } else if (null != targetCharacter) {
            InteractionExchange exchange = targetCharacter.GetInteractionExchange();
            if (null != exchange) {
                playingInteraction = true;

                StopInteractionHandler();
                targetCharacter.StopInteractionHandler();

                interactionHandler = Singleton<InteractionHandlerMaster>.Instance.Play(exchange.PlayerInteraction, this, targetCharacter, OnFinishExchange);
                targetCharacter.interactionHandler = Singleton<InteractionHandlerMaster>.Instance.Play(exchange.AiInteraction, targetCharacter, this, targetCharacter.OnFinishExchange);

                OnStartExchange();
                targetCharacter.OnStartExchange();
            }
            else {
                targetCharacter.CancelWait(this);
                CompleteInteraction(targetInteractable);
            }
        }
        else {
            CompleteInteraction(targetInteractable);
        }
    }

    public void CompleteInteraction(IInteractable target) {
        CancelInteraction();
        OnInteractionCompleted();
    }

    protected virtual void OnInteractionCompleted() {
    }

    /// <summary>
    /// Becomes the locked partner: CancelInteraction drops this character's own task, then it faces
    /// the approaching character while the coroutine lets any current movement run out.
    /// </summary>
    public void WaitForCharacter(Character target) {
        CancelInteraction();

        lockCharacter = target;
        agent.SetLookTarget(target.LookTransform);

        interactionRoutine = StartCoroutine(WaitForInteraction());
    }

    private IEnumerator WaitForInteraction() {
        forceMovement = agent.Moving;
        while (agent.Moving) {
            yield return null;
        }
        forceMovement = false;
        yield break;
    }

    /// <summary>
    /// Only the character being waited for can release the wait, and only before an exchange
    /// handler has started.
    /// </summary>
    public void CancelWait(Character target) {
        if (target == lockCharacter && null == interactionHandler) {
            CancelInteraction();
        }
    }

    protected virtual InteractionExchange GetInteractionExchange() {
        return null;
    }

    public void PlayCharacterAudio(CharacterAudioType audioType) {
        if (null != characterAudio) {
            characterAudio.Play(audioType);
        }
    }

    /// <summary>
    /// The equipment state is unchanged, so SetEquipmentState skips re-attachment and only
    /// reapplies animator layer weights for the new body.
    /// </summary>
    public void UpdateBody(Body body)
    {
        characterAudio = body.characterAudio;
        SetEquipmentState(equipmentState);
    }

    /// <summary>
    /// On a state change, the old item goes back to the pool or, if it came from the caller, is
    /// just detached. The new item is placed at the equipment's root offset, and only cart states
    /// hand it to the agent. Layer weights are set every call: 1 for the current state's layer and
    /// 0 for the rest.
    /// </summary>
    public virtual void SetEquipmentState(EquipmentState targetState, GameObject equipmentItem = null)
    {
        if (targetState != equipmentState) {
            if (null != equipmentInstance) {
                if (managedInstance) {
                    Singleton<GameObjectPool>.Instance.Unload(equipmentInstance);
                } else {
                    equipmentInstance.transform.SetParent(null, false);
                }
                equipmentInstance = null;
                agent.SetEquipment(null);
            }

            if (GetEquipment(targetState, out Equipment equipment)) {
                managedInstance = null == equipmentItem;
                equipmentInstance = managedInstance ? Singleton<GameObjectPool>.Instance.Load(equipment.Prefab) : equipmentItem;
                equipmentInstance.transform.SetParent(equipment.Root, false);
                equipmentInstance.transform.localPosition = equipment.LocalPos;
                equipmentInstance.transform.localRotation = Quaternion.Euler(equipment.LocalRot);

                if (targetState == EquipmentState.Cart || targetState == EquipmentState.LCart) {
                    agent.SetEquipment(equipmentInstance.transform);
                }
            }
            equipmentState = targetState;
        }

        foreach (Equipment equipment in equipmentList) {
            ToggleAnimatorLayer(equipment.AnimatorLayer, equipment.State == equipmentState);
        }

    }

    /// <summary>
    /// Returns the first entry for the state; a state with no entry leaves the character with no
    /// item.
    /// </summary>
    private bool GetEquipment(EquipmentState equipmentState, out Equipment retEq) {
        foreach (Equipment equipment in equipmentList) {
            if (equipment.State == equipmentState) {
                retEq = equipment;
                return true;
            }
        }

        retEq = null;
        return false;
    }

    private void ToggleAnimatorLayer(string layerName, bool active) {
        // GetLayerIndex returns -1 for an unknown layer name, which is skipped.
        int index= Animator.GetLayerIndex(layerName);
        if (0 <= index) {
            Animator.SetLayerWeight(index, active ? 1 : 0);
        }
    }

    public bool WithinArea(Vector3 pos) {
        // Squared distances avoid a square root; with StoppingDistance 1.5, positions within a
        // squared distance of 2.25 count as inside.
        return MathUtil.DistanceSq(WalkTransform.position, pos) <= StoppingDistance * StoppingDistance;
    }

    protected virtual void OnStartExchange() {

    }

    /// <summary>
    /// Ends this side of an exchange by dropping the partner lock and the look target.
    /// </summary>
    protected virtual void OnFinishExchange() {
        lockCharacter = null;
        agent.ClearLookTarget();
    }

    public void ChatDelayed(float delay, string text, float timeOut = -1f) {
        StartCoroutine(_ChatDelayed(delay, text, timeOut));
    }

    private IEnumerator _ChatDelayed(float delay, string text, float timeOut) {
        yield return new WaitForSeconds(delay);
        Chat(text, timeOut);
    }

    /// <summary>
    /// Returns any current bubble first, so a character shows at most one through chatBox.
    /// </summary>
    public ChatDisplay Chat(string text, float timeOut = -1f) {
        ReturnChatBox();
        chatBox = Singleton<GameSceneManager>.Instance.ChatLayer.GetChatDisplay(this, cachedTransform, indicatorOffset, text, timeOut);
        return chatBox;
    }

    public void ReturnChatBox() {
        if (null != chatBox) {
            chatBox.Return();
            chatBox = null;
        }
    }

    /// <summary>
    /// Returns the given bubble, but clears chatBox only when it is that same bubble, so a newer
    /// bubble stays tracked.
    /// </summary>
    public void ReturnChatBox(ChatDisplay chat) {
        if (null != chat) {
            chat.Return();
            if (chatBox == chat) {
                chatBox = null;
            }
        }
    }

    public void ChatBoxReturned() {
        chatBox = null;
    }

    public void Cheer(bool cheer) {
        Animator.SetBool(DailyCheerAnim, cheer);
    }

    public void DoSquigly() {
        Animator.SetTrigger(SquiglyAnim);
    }

    [ContextMenu("Output Body Data")]
    public void OutputBodyData()
    {
        characterBody.OutputBodyData();
    }

    [ContextMenu("Debug Available")]
    public void DebugAvailable() {
        Debug.Log($"Available- isPerformingAction:{isPerformingAction}, runningInteractionBlock:{(null != runningInteractionBlock ? runningInteractionBlock.name : "(null)")}, isPerformingTask:{isPerformingTask}", this);
    }

    public void Slip(Vector3 position)
    {
        Teleport(position);
        Slip();
    }

    /// <summary>
    /// With no location, the character falls where it stands.
    /// </summary>
    public void Slip(SpillLocation spillLocation)
    {
        CancelInteraction();

        if (null != spillLocation)
        {
            Teleport(spillLocation.InteractableObject);
        }
        Slip();
    }
    
    /// <summary>
    /// CancelInteraction runs while the agent is still enabled, so its destination is cleared
    /// before the agent is switched off. The spill blocker kept here must be handed back in
    /// Assisted.
    /// </summary>
    public virtual void Slip()
    {
        CancelInteraction();
        
        Animator.SetBool(FallenDownHash, true);
        Animator.SetBool(LocomotionHash, false);
        agent.enabled = false;
        spillBlocker = Singleton<GameSceneManager>.Instance.GetSpillBlocker(cachedTransform);
        CheckIndicator();
    }

    /// <summary>
    /// Undoes Slip: clears the fall flag, returns the blocker and re-enables the agent.
    /// </summary>
    public virtual void Assisted() {
        Animator.SetBool(FallenDownHash, false);
        Singleton<GameSceneManager>.Instance.ReturnSpillBlocker(spillBlocker);
        spillBlocker = null;
        agent.enabled = true;
        CheckIndicator();
    }

    public virtual void CheckIndicator() {
    }

    public void ReturnIndicator() {
        if (null != indicator) {
            indicator.Return();
            indicator = null;
        }
    }

    public void ResetIdleCheck() {
        if (null != idleCheck) {
            idleCheck.ResetCheck();
        }
    }

    public void AddIgnoredCharacter(Character character, bool maintained = false) {
        AddIgnoredObstacle(character.agent, maintained);
    }

    /// <summary>
    /// A maintained obstacle stays ignored across ordinary removals, including the one
    /// CancelInteraction makes.
    /// </summary>
    public void AddIgnoredObstacle(NavigationAgent obstacle, bool maintained = false) {
        if (maintained) {
            maintainedObstacleIgnoredList.Add(obstacle);
        }
        agent.AddIgnoredObstacle(obstacle);
    }

    public void RemoveIgnoredCharacter(Character character, bool maintained = false) {
        RemoveIgnoredObstacle(character.agent, maintained);
    }

    /// <summary>
    /// Passing true forces removal from the agent even for a maintained obstacle.
    /// </summary>
    public void RemoveIgnoredObstacle(NavigationAgent obstacle, bool ignoreMaintained = false) {
        if (!ignoreMaintained && maintainedObstacleIgnoredList.Contains(obstacle)) {
            return;
        }

        agent.RemoveIgnoredObstacle(obstacle);
    }

    public void ClearIgnoredObstacles() {
        maintainedObstacleIgnoredList.Clear();
        agent.ClearIgnoredObstacle();
    }
}
