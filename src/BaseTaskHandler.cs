/*
 * Shared behaviour for characters that carry out store tasks: moving to targets, timed multi-pass
 * work, assisting a fallen character, watering, go-backs, plant delivery and electronics checks.
 * MoveToAndAct stores one pending callback and the moving flag, and OnMovementComplete clears
 * both. DoMultipleAction runs a coroutine that moves to each target from a delegate, plays an
 * interaction and honours a deadline in GameTime. The task-specific helpers below serve as the
 * target and pass-finished delegates, and they update shared counters in the profile or water
 * area.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using ObleDor.Data;

public abstract class BaseTaskHandler : MonoBehaviour
{
    protected GameController gameController;
    protected GameSceneManager gameSceneManager;
    protected GameProperties gameProperties;
    protected GameProfile gameProfile;

    /// <summary>
    /// True while a Move started by MoveToAndAct is under way; the multi-pass cycle polls it to
    /// know when the character has arrived.
    /// </summary>
    protected bool moving;

    protected Action onMovementComplete;

    /// <summary>
    /// GameTime bounds of the current task; taskFinishTime is the deadline the multi-pass cycle
    /// checks, and both feed the patio progress.
    /// </summary>
    protected int taskStartTime;
    protected int taskFinishTime;

    protected Action onUpdate;

    private GetNextInteractable getNextInteractable;
    private GetNextActionLength getNextActionLength;
    private Action onPassFinished;
    private Action onMutipleInteractionFinished;
    private Coroutine multiplePassCoroutine;
    private InteractionHandler multiplePassHandler;

    protected int totalInteractions;
    protected int currentInteraction;

    protected Character assistTargetCharacter;

    protected WaterArea waterArea;
    protected WateringScheduledData wateringScheduledData;

    [SerializeField] protected float wateringMaxDistance = 12f;
    protected GoBacksHandler goBacksHandler;
    [Header("Go Backs")]
    [SerializeField] protected float goBacksMaxDistance = 15f;
    protected PlantsDeliveryHandler plantsDeliveryHandler;
    protected PatioHandler patioHandler;

    protected EnsureElectronicsHandler ensureElectronicsHandler;

    public abstract Character Character { get; }

    public virtual void Init()
    {
        gameController = GameController.Instance;
        gameSceneManager = GameSceneManager.Instance;
        gameProperties = GameProperties.Instance;
        gameProfile = gameController.GameProfile;
    }

    protected virtual void MoveToAndAct(IInteractable target, Action onMovementComplete = null)
    {
        this.onMovementComplete = onMovementComplete;
        // Character.Move's result becomes the moving flag, so the cycle treats a move that does
        // not start as already arrived.
        moving = Character.Move(target, OnMovementComplete);
    }

    protected virtual void MoveToAndAct(Vector3 position, Action onMovementComplete = null)
    {
        this.onMovementComplete = onMovementComplete;
        moving = Character.Move(position, OnMovementComplete);
    }

    protected void OnMovementComplete()
    {
        moving = false;

        if(onMovementComplete != null)
        {
            onMovementComplete();
            onMovementComplete = null;
        }
    }

    protected void CloseHandheld()
    {
        gameSceneManager.HandheldUi.Close();
    }

    private void Update()
    {
        if(onUpdate != null)
        {
            onUpdate();
        }
    }

    /// <summary>
    /// Runs count passes toward the finish time. Each pass fetches a target, walks there, sets the
    /// action length and plays the interaction with OnPassFinished as its callback;
    /// onMutipleInteractionFinished runs once the deadline is reached.
    /// </summary>
    public void DoMultipleAction(int taskFinishTime, int count, InteractionBlock interaction, GetNextInteractable getNextInteractable, GetNextActionLength getNextActionLength, Action onPassFinished, Action onMutipleInteractionFinished)
    {
        // Stopping first ensures an earlier cycle cannot keep running alongside this one.
        StopMultipleInteraction();

        this.taskFinishTime = taskFinishTime;

        this.getNextInteractable = getNextInteractable;
        this.getNextActionLength = getNextActionLength;
        this.onPassFinished = onPassFinished;
        this.onMutipleInteractionFinished = onMutipleInteractionFinished;

        totalInteractions = count;
        currentInteraction = 0;

        multiplePassCoroutine = StartCoroutine(Cycle(interaction));
    }

    private IEnumerator Cycle(InteractionBlock interaction)
    {
        while(currentInteraction < totalInteractions)
        {
            var interactable = getNextInteractable();
            MoveToAndAct(interactable);
            while (moving)
            {
                // Past the deadline, the interaction is cancelled and waiting stops; later passes
                // still count through, and each of their waits ends at its first check.
                if (GameTime.Time > taskFinishTime)
                {
                    Character.CancelInteraction();
                    break;
                }

                yield return null;
            }

            if (getNextActionLength != null)
            {
                // The delegate receives the number of passes left, including this one: with 5 in
                // total, the first pass gives 5 and the last gives 1.
                Character.InteractionBrain.actionTime = getNextActionLength(totalInteractions - currentInteraction);
            }

            multiplePassHandler = InteractionHandlerMaster.Instance.Play(interaction, Character, interactable, OnPassFinished);
            while(multiplePassHandler.HasInteraction)
            {
                if (GameTime.Time > taskFinishTime)
                {
                    Character.CancelInteraction();
                    break;
                }

                yield return null;
            }

            currentInteraction++;
        }

        // If the passes finish early, the coroutine idles until the deadline, so the finish
        // callback does not fire before taskFinishTime.
        while(GameTime.Time < taskFinishTime)
        {
            yield return null;
        }

        OnMutipleInteractionFinished();

        multiplePassHandler = null;
        multiplePassCoroutine = null;
    }

    private void OnPassFinished()
    {
        if(onPassFinished != null)
        {
            onPassFinished();
        }
    }

    private void OnMutipleInteractionFinished()
    {
        if(onMutipleInteractionFinished != null)
        {
            onMutipleInteractionFinished();
        }
    }

    public void StopMultipleInteraction()
    {
        if(null != multiplePassHandler)
        {
            multiplePassHandler.Stop();
            multiplePassHandler = null;
        }

        if(multiplePassCoroutine != null)
        {
            StopCoroutine(multiplePassCoroutine);
            multiplePassCoroutine = null;
        }
    }

    public bool IsProvidingAssistance { get { return null != assistTargetCharacter; } }

    public virtual void AssistFallen(Character targetCharacter)
    {
        // The target is recorded before the nav mesh check, so IsProvidingAssistance is true even
        // when no point within 2.5 units is found and no move starts.
        assistTargetCharacter = targetCharacter;
        NavMeshHit info;
        if (NavMesh.SamplePosition(targetCharacter.transform.position, out info, 2.5f, NavMesh.AllAreas))
        {
            MoveToAndAct(info.position, OnStartAssist);
        }
    }

    /// <summary>
    /// Plays a paired interaction: the helper's, which ends in OnAssistFinished, and the fallen
    /// character's, which has no callback.
    /// </summary>
    protected virtual void OnStartAssist()
    {
        assistTargetCharacter.CheckIndicator();

        var interaction = Library<TaskInteractionList>.Instance.FallenAssistInteraction;
        InteractionHandlerMaster.Instance.Play(interaction, Character, assistTargetCharacter, OnAssistFinished);

        var associateInteraction = Library<TaskInteractionList>.Instance.FallenAssistedInteraction;
        InteractionHandlerMaster.Instance.Play(associateInteraction, assistTargetCharacter, Character, null);
    }

    protected virtual void OnAssistFinished()
    {
        gameController.CurveBallController.AssociateSlipCurveBall.Assisted();
        assistTargetCharacter = null;
    }

    protected void PrepWatering()
    {
        // Always uses the first water area and fills wateringScheduledData from the profile; call
        // this before the watering helpers.
        waterArea = gameSceneManager.WaterAreas[0];
        
        gameProfile.GetNextWateringSchedule(out wateringScheduledData);
    }

    protected IInteractable GetNextSectionInWaterAisle()
    {
        // The range is passed squared: the default 12 becomes 144.
        return waterArea.GetRandomSection(Character.transform.position, wateringMaxDistance * wateringMaxDistance).InteractableObject;
    }

    /// <summary>
    /// Watering and stocking passes each lower their own water-area counter by one.
    /// </summary>
    protected void OnWateringPassFinished()
    {
        waterArea.WaterAreaData.visits--;
    }

    protected IInteractable GetNextTargetForGoBacks()
    {
        return gameSceneManager.GetRandomStoreSectionClose(Character.CachedTransform.position, goBacksMaxDistance * goBacksMaxDistance).InteractableObject;
    }

    protected void ClearGoBacks()
    {
        gameController.FinishedGoBacks();
        goBacksHandler.GoBacksFinished();
        goBacksHandler = null;
    }

    protected void OnGoBacksPassFinished()
    {
        gameProfile.remainingGoBacks--;
    }

    protected void OnStockPlantsPassFinished()
    {
        waterArea.WaterAreaData.stocks--;
    }

    protected void UpdatePatioHandler()
    {
        // Progress runs from 1 at taskStartTime to 0 at taskFinishTime and is clamped: with start
        // 100, finish 200 and time 150 it is 0.5.
        var n = 1f - Mathf.InverseLerp(taskStartTime, taskFinishTime, GameTime.Time);
        gameSceneManager.PatioHandler.ActivateBoxes(n);
    }

    public virtual void DoPlantDelivery()
    {
        plantsDeliveryHandler = gameSceneManager.PlantsDeliveryHandler;
        patioHandler = gameSceneManager.PatioHandler;

        GoToTruck();
    }

    /// <summary>
    /// Plant delivery loops truck, patio, truck until StopPlantDelivery cancels the interaction;
    /// each stop's action length comes from RandomPlantDeliveryTime.
    /// </summary>
    protected void GoToTruck()
    {
        MoveToAndAct(plantsDeliveryHandler.InteractionPoint, OnArrivedTruck);
    }

    protected void OnArrivedTruck()
    {
        Character.InteractionBrain.actionTime = RandomPlantDeliveryTime();
        var interaction = Library<TaskInteractionList>.Instance.PlantDeliveryTruckInteraction;
        InteractionHandlerMaster.Instance.Play(interaction, Character, plantsDeliveryHandler.InteractionPoint, GoToPatio);
    }

    protected void GoToPatio()
    {
        MoveToAndAct(patioHandler.InteractionPoint, OnArrivedPatio);
    }

    protected void OnArrivedPatio()
    {
        Character.InteractionBrain.actionTime = RandomPlantDeliveryTime();
        var interaction = Library<TaskInteractionList>.Instance.PlantDeliveryPatioInteraction;
        InteractionHandlerMaster.Instance.Play(interaction, Character, patioHandler.InteractionPoint, GoToTruck);
    }

    public virtual void StopPlantDelivery()
    {
        Character.CancelInteraction();
    }

    /// <summary>
    /// Random.Range with floats returns a value from 5 to 6 inclusive.
    /// </summary>
    protected virtual float RandomPlantDeliveryTime()
    {
        return UnityEngine.Random.Range(5f, 6f);
    }

    public virtual void DoEnsureElectronics()
    {

        ensureElectronicsHandler = gameSceneManager.EnsureElectronicsHandler;

        // Starts the countdown at the handler's item count; each pass lowers it by one, and
        // GetNext receives the current remaining value.
        gameProfile.remainingEnsureElectronics = ensureElectronicsHandler.Count;
    }

    protected IInteractable GetNextTargetForEnsureElectronics()
    {
        return ensureElectronicsHandler.GetNext(gameProfile.remainingEnsureElectronics).InteractableObject;
    }

    protected void ClearEnsureElectronics()
    {
        ensureElectronicsHandler.RefreshState();
        ensureElectronicsHandler = null;
    }

    protected void OnEnsureElectronicsPassFinished()
    {
        gameProfile.remainingEnsureElectronics--;
    }

    /// <summary>
    /// Delegates supplied to DoMultipleAction: the next target for each pass, and the action length
    /// given the passes remaining.
    /// </summary>
    public delegate IInteractable GetNextInteractable();
    public delegate float GetNextActionLength(int remaining);
}
