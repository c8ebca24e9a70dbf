using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;
using ObleDor.Event;

/// <summary>
/// Shows tutorial popups one at a time; a popup requested while another is open waits in a queue
/// and opens when the current one closes.
/// </summary>
public class TutorialController : MonoBehaviour
{
    [Header("Initial Tutorials")]  // The tutorials that run when bumper at store
    [SerializeField]
    private TutorialPopup playGuideTutorialPopup;
    [SerializeField]
    private TutorialPopup interactionTutorialPopup;

    [Header("Back Room Tutorials")]  // Tutorials that run when in back room
    [SerializeField]
    private TutorialPopup childTaskTutorialPopup;
    [SerializeField]
    private TutorialPopup carryOverTaskTutorialPopup;
    [SerializeField]
    private TutorialPopup resultsTutorialPopup;
    [SerializeField]
    private TutorialPopup inventoryOverstockTutorialPopup;

    [Header("Criminal Tutorials")]  // Tutorials for the criminal
    [SerializeField]
    private TutorialPopup criminalRevealedPopup;
    [SerializeField]
    private TutorialPopup criminalInteractedPopup;

    [Header("Floor Tutorials")]  // Tutorials for the spill
    [SerializeField]
    private TutorialPopup initialHandheldPopup;
    [SerializeField]
    private TutorialPopup spillPopup;

    [Header("Out of Sequence Tutorial")]
    [SerializeField]
    private OutOfSequenceTutorialPopup outOfSequenceTutorial;
    private GameProfile gameProfile;
    private GameSceneManager gameSceneManager;
    private GameController gameController;

    private TutorialPopup currentTutorialPopup;  // Reference to any tutorial currently being played
    /// <summary>
    /// Reset to true only when the last popup in a chain closes, so one PlayOpeningTutorials call
    /// suppresses the tutorial state for its whole chain.
    /// </summary>
    private bool doStateChange = true;  // Occasionally we will carry instances without revealing screens, this will disable that when false

    // When you move to another tutorial while in another, it will go here
    private Queue<TutorialPopup> tutorialQueue = new Queue<TutorialPopup>(5);

    public const string TutorialOpened = "tutOpened";
    public const string TutorialClosed = "tutClosed";

    /// <summary>
    /// Must run before any event reaches this controller, since the handlers read gameProfile and
    /// gameSceneManager set here.
    /// </summary>
    public void Init()
    {
        gameController = Singleton<GameController>.Instance;
        gameProfile = gameController.GameProfile;
        gameSceneManager = Singleton<GameSceneManager>.Instance;

        // Subscribe to some events
        EventManager eventManager = gameSceneManager.EventManager;
        // Day and spill events come from the scene manager, child task and criminal events from
        // the game controller; OnDestroy removes each listener from the same source.
        eventManager.AddListener("dayStarted", OnDayStarted);
        eventManager.AddListener<SpillLocation.SpillActiveEvent>(OnSpillEvent);

        eventManager = gameController.EventManager;
        eventManager.AddListener("ctc", OnChildTask);
        eventManager.AddListener<GameEvents.CriminalEvent>(OnCriminalEvent);

        // Slightly ugly, starts the initial handheld tutorial
        GameSceneInfo sceneInfo = gameController.CurrentSceneInfo;
        // The handheld tutorial opens only outside the back room, only once per profile, and only
        // before the day has started.
        if (sceneInfo.gameScene != GameScene.BackRoom && !gameProfile.tutorialInitialHandheld
            && null != initialHandheldPopup && !gameProfile.dayStarted)
        {
            StartCoroutine(CoroutineUtil.InvokeRealtime(OpenInitialTutorialHandheld, 1.0f));  // Unscaled time in case the game is initializing time to 0
        }
        
        // The tutorials for out of sequence is not always active (depending on cutscene status and completion/assignment of daily tasks), so we'll use find
        if (null == outOfSequenceTutorial)
        {
            // FindObjectOfType only finds active objects, so this stays null if the popup is still
            // inactive here.
            outOfSequenceTutorial = FindObjectOfType<OutOfSequenceTutorialPopup>();  // Only do this because it is disabled by default
        }
    }

    /// <summary>
    /// Each singleton is checked first, so that tearing down the scene does not recreate a
    /// singleton just to unsubscribe.
    /// </summary>
    private void OnDestroy()
    {
        // Goodbye subscribed events
        if (Singleton<GameSceneManager>.IsActive)
        {
            EventManager eventManager = Singleton<GameSceneManager>.Instance.EventManager;
            eventManager.RemoveListener("dayStarted", OnDayStarted);
            eventManager.RemoveListener<SpillLocation.SpillActiveEvent>(OnSpillEvent);
        }

        if (Singleton<GameController>.IsActive)
        {
            EventManager eventManager = Singleton<GameController>.Instance.EventManager;
            eventManager.RemoveListener("ctc", OnChildTask);
            eventManager.RemoveListener<GameEvents.CriminalEvent>(OnCriminalEvent);
        }
    }

    private bool CheckTutorialAvailability()
    {
        // A tutorial may open only when the player can act and no other popup is showing.
        return gameSceneManager.IsPlayerAvailable && !gameSceneManager.IsPopupActive;
    }

    /// <summary>
    /// Event received, open control information.
    /// </summary>
    private void OnDayStarted()
    {
        // Each block opens its popup at most once per profile, since its flag is set straight
        // after; several can open on one day start and queue behind each other.
        if (!gameProfile.tutorialControls && null != playGuideTutorialPopup)
        {
            OpenTutorialPopup(playGuideTutorialPopup);
            gameProfile.tutorialControls = true;
        }

        if (!gameProfile.tutorialCarryOverTask && null != carryOverTaskTutorialPopup &&
            Singleton<GameController>.Instance.HasCarryOvers())
        {
            OpenTutorialPopup(carryOverTaskTutorialPopup);
            gameProfile.tutorialCarryOverTask = true;
        }

        // The results tutorial waits until at least one day has been recorded.
        if (!gameProfile.tutorialResults && null != resultsTutorialPopup && gameProfile.dayDatas.Count > 0)
        {
            OpenTutorialPopup(resultsTutorialPopup);
            gameProfile.tutorialResults = true;
        }
    }

    /// <summary>
    /// Event received, open child task information.
    /// </summary>
    private void OnChildTask()
    {
        // Fires only once every bin is capped and the overstock back carts are finished.
        if (!gameProfile.tutorialChildTask && null != childTaskTutorialPopup &&
            gameController.HasCappedAllBins() && gameController.HasFinishedInventoryOverstockBackCarts())
        {
            OpenTutorialPopup(childTaskTutorialPopup);
            gameProfile.tutorialChildTask = true;
        }
    }

    /// <summary>
    /// Event received, the criminal is revealed or interacted with.
    /// </summary>
    private void OnCriminalEvent(GameEvents.CriminalEvent ev)
    {
        // Criminal tutorials
        if (!gameProfile.tutorialCriminalRevealed || !gameProfile.tutorialCriminalInteracted)
        {
            if (!CheckTutorialAvailability())
            {
                // The criminal and action are captured now, so the tutorial still runs for this
                // event after the wait.
                StartCoroutine(WaitForPlayerAvailability(ev.criminal, ev.action));
            }
            else
            {
                DoCriminalTutorial(ev.criminal, ev.action);
            }
        }
    }

    /// <summary>
    /// Wait for the player to finish whatever they're doing, call next frame because whoever calls this may want to wait until now and this frame to finish
    /// </summary>
    private IEnumerator WaitForPlayerAvailability(Customer criminal, GameEvents.CriminalEvent.Action action)
    {
        PlayerCharacter player = gameSceneManager.PlayerCharacter;

        // Need to wait until the player is able to do actions
        while (!CheckTutorialAvailability())
        {
            yield return null;
        }

        // Wait a three more seconds in case the player just happened to need to use an interaction or something
        yield return new WaitForSeconds(3.0f);

        DoCriminalTutorial(criminal, action);
    }

    /// <summary>
    /// Determine which criminal tutorial we need and play it.
    /// </summary>
    private void DoCriminalTutorial(Customer criminal, GameEvents.CriminalEvent.Action action)
    {
        switch (action)
        {
            case GameEvents.CriminalEvent.Action.Revealed:
                if (!gameProfile.tutorialCriminalRevealed && null != criminalRevealedPopup)
                {
                    OpenTutorialPopup(criminalRevealedPopup);
                    gameProfile.tutorialCriminalRevealed = true;
                    // Points the player's view at the criminal that caused this event.
                    gameSceneManager.Player.TempFollowTarget(criminal);
                }
                break;
            case GameEvents.CriminalEvent.Action.Interacted:
                if (!gameProfile.tutorialCriminalInteracted && null != criminalInteractedPopup)
                {
                    OpenTutorialPopup(criminalInteractedPopup);
                    gameProfile.tutorialCriminalInteracted = true;
                }
                break;
        }
    }

    private void OnSpillEvent(SpillLocation.SpillActiveEvent ev)
    {
        // Only the first spill ever shows a tutorial; later spills are ignored once the flag is
        // set.
        if (!gameProfile.tutorialSpill && null != spillPopup)
        {
            if (!CheckTutorialAvailability())
            {
                StartCoroutine(WaitForPlayerAvailability(ev));
            }
            else
            {
                PlaySpillTutorial(ev);
            }
        }
    }

    /// <summary>
    /// Wait for the player to finish whatever they're doing, call next frame because whoever calls this may want to wait until now and this frame to finish
    /// </summary>
    private IEnumerator WaitForPlayerAvailability(SpillLocation.SpillActiveEvent ev)
    {
        PlayerCharacter player = gameSceneManager.PlayerCharacter;

        // Need to wait until the player is able to do actions
        while (!CheckTutorialAvailability())
        {
            yield return null;
        }

        // Wait a three more seconds in case the player just happened to need to use an interaction or something
        yield return new WaitForSeconds(3.0f);

        PlaySpillTutorial(ev);
    }

    private void PlaySpillTutorial(SpillLocation.SpillActiveEvent ev)
    {
        OpenTutorialPopup(spillPopup);
        gameProfile.tutorialSpill = true;
        // Points the player's view at the spill that raised the event.
        gameSceneManager.Player.TempFollowTarget(ev.spillLocation.transform);
    }

    private void OpenInitialTutorialHandheld()
    {
        OpenTutorialPopup(initialHandheldPopup);
        gameProfile.tutorialInitialHandheld = true;
    }

    /// <summary>
    /// Triggers a tutorial, if one exists already, we ADD this one
    /// </summary>
    public void OpenTutorialPopup(TutorialPopup tutorialPopup)
    {
        if (null != currentTutorialPopup)  // A tutorial is already active, add this one to list
        {
            tutorialQueue.Enqueue(tutorialPopup);
            return;
        }

        // Set before Open so that a close during opening sees this as the current popup.
        currentTutorialPopup = tutorialPopup;  // really annoying how both start this way and cause a weird loop
        tutorialPopup.Open();

        // Popups can opt out of the tutorial state, and PlayOpeningTutorials turns it off for the
        // whole chain.
        if (tutorialPopup.UseTutorialState && doStateChange)
        {
            gameSceneManager.EnterTutorialState();
        }

        GameEvents.NotifyAll(TutorialOpened);
    }

    /// <summary>
    /// Triggers when the current tutorial closes, activates the next one if it exists
    /// </summary>
    public void TutorialPopupClosed()
    {
        if (null == currentTutorialPopup)  // sanity, Queue will handle itself via close, so won't interfere with these steps
        {
            return;
        }

        // Forced continue, null current, start next one then
        if (currentTutorialPopup.ContinueTutorial)
        {
            ContinueTutorial(currentTutorialPopup.NextTutorial);
            return;
        }
        else if (tutorialQueue.Count > 0)
        {
            TutorialPopup next = tutorialQueue.Dequeue();
            // Cleared first so OpenTutorialPopup opens the next popup instead of queueing it
            // again.
            currentTutorialPopup = null;
            OpenTutorialPopup(next);
            return;
        }

        // End of the line (the queue had nothing else), now deal with the closing of things
        if (currentTutorialPopup.UseTutorialState && doStateChange)
        {
            gameSceneManager.ExitTutorialState();
        }

        // Prep some steps for the next start of the game (only applicable until first day finishes)
        TutorialPopupCloseSteps closeSteps = currentTutorialPopup.CloseSteps;
        switch (closeSteps)
        {
            case TutorialPopupCloseSteps.OpenMap:
                gameSceneManager.MapUI.Open();
                break;
        }

        // Cleared before TutorialClosed is sent, so listeners that open a new tutorial see nothing
        // open.
        currentTutorialPopup = null;
        GameEvents.NotifyAll(TutorialClosed);
        doStateChange = true;
    }

    /// <summary>
    /// Any NextTutorial value without a case here leaves currentTutorialPopup set and opens
    /// nothing.
    /// </summary>
    private void ContinueTutorial(NextTutorial tutorial)
    {
        switch (tutorial)
        {
            case NextTutorial.InteractionGuide:
                currentTutorialPopup = null;
                OpenTutorialPopup(interactionTutorialPopup);
                break;
        }
    }

    public void PlayOpeningTutorials()
    {
        // Suppresses entering and exiting the tutorial state until this chain closes.
        doStateChange = false;
        OpenTutorialPopup(playGuideTutorialPopup);
    }

    /// <summary>
    /// Check to see if the task and optional step in it is appropriate to warn the player
    /// </summary>
    public bool CheckOutOfSequence(DailyTaskType task, string sequenceStep)
    {
        List<OutOfSequenceTutorialData> tutorials = GameProperties.Instance.outOfSequenceTutorials;
        foreach (OutOfSequenceTutorialData data in tutorials)
        {
            if (data.IsMatch(task, sequenceStep))
            {
                if (!gameProfile.outOfSequenceTutorials.Contains(data.flag))
                {
                    gameProfile.outOfSequenceTutorials.Add(data.flag);
                    outOfSequenceTutorial.Prep(data.tutorialText);
                    OpenTutorialPopup(outOfSequenceTutorial.TutorialPopup);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Trigger a tutorial after 3 failed stocks in a row, reset the counter
    /// </summary>
    public void OnInventoryOverstockMistake()
    {
        if (null == inventoryOverstockTutorialPopup)
        {
            return;
        }

        gameProfile.inventoryOverstockTutorial--;

        // Using 0 or below rather than exactly 0 also catches a stored value that is already zero
        // or negative.
        if (0 >= gameProfile.inventoryOverstockTutorial)
        {
            gameProfile.inventoryOverstockTutorial = 3;
            OpenTutorialPopup(inventoryOverstockTutorialPopup);
        }
    }

    /// <summary>
    /// Open the tutorial for inventory overstock - cannot open manually because the close will make the player ready and we don't want that in the case of a manual
    /// </summary>
    public void OpenInventoryOverstockHelp()
    {
        // Calls Open directly and skips the controller, so this popup is not set as current and
        // does not enter the tutorial state.
        if (null != inventoryOverstockTutorialPopup)
        {
            inventoryOverstockTutorialPopup.Open();
        }
    }
}
