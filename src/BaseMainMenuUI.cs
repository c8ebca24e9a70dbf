/*
 * Menu screen state that shows itself with the Enter trigger and leaves through TransitionToState,
 * which plays Exit, waits exitAnimationTime with the listed buttons disabled, then calls LoadState
 * for the named state. OnExit hides the object and clears isTransitioning, so each screen accepts
 * one transition request per visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseMainMenuUI : State
{
    /// <summary>
    /// Names passed to TransitionToState and on to LoadState.
    /// </summary>
    public const string MainMenuState = "mainMenu";
    public const string SettingsState = "settings";
    public const string CharacterCreatorState = "characterCreator";
    public const string DepartmentSelectState = "departmentSelect";

    /// <summary>
    /// Trigger names are hashed once so SetTrigger calls use int ids instead of hashing strings
    /// each time.
    /// </summary>
    public static readonly int EnterId = Animator.StringToHash("Enter");
    public static readonly int ExitId = Animator.StringToHash("Exit");

    [SerializeField] protected Animator animator = null;
    [SerializeField] protected Button[] disableTransitionButtons = null;
    [SerializeField] protected float exitAnimationTime = 0.5f;
    /// <summary>
    /// Set when a transition starts and cleared only in OnExit; while true, further
    /// TransitionToState calls are dropped.
    /// </summary>
    protected bool isTransitioning = false;

    protected override void OnInit()
    {
        if (null == animator)
        {
            // Falls back to an Animator on the same object when none is assigned; the helpers
            // below skip animation when it is still null.
            animator = GetComponent<Animator>();
        }
    }

    protected override void OnEnter()
    {
        // The object is activated first: an inactive animator ignores the Enter trigger.
        gameObject.SetActive(true);

        PlayAnimationTrigger(EnterId);
    }

    protected override void OnExit()
    {
        gameObject.SetActive(false);
        isTransitioning = false; 
    }

    public void TransitionToState(string state)
    {
        if (isTransitioning)
        {
            return;
        }

        PlayAnimationTrigger(ExitId);
    
        // Runs on StateController rather than on this object because OnExit deactivates this
        // object, and Unity stops coroutines owned by a deactivated GameObject.
        StateController.StartCoroutine(_FinishTransition(state));
        isTransitioning = true;
    }

    private IEnumerator _FinishTransition(string state)
    {
        yield return new WaitForEndOfFrame();

        // Buttons stay non-interactable from the end of this frame until LoadState has run.
        ToggleTransitionButtons(false);
        
        yield return new WaitForSeconds(exitAnimationTime);

        LoadState(state);
        
        ToggleTransitionButtons(true);
    }

    protected void PlayAnimationTrigger(string triggerName)
    {
        if (null != animator && !string.IsNullOrEmpty(triggerName))
        {
            animator.SetTrigger(triggerName);
        }
    }

    protected void PlayAnimationTrigger(int triggerHash)
    {
        if (null != animator)
        {
            animator.SetTrigger(triggerHash);
        }
    }

    protected void PlayAnimationBool(string boolName, bool value)
    {
        if (null != animator)
        {
            animator.SetBool(boolName, value);
        }
    }

    protected void PlayAnimationBool(int boolHash, bool value)
    {
        if (null != animator)
        {
            animator.SetBool(boolHash, value);
        }
    }

    protected void ToggleTransitionButtons(bool interactable)
    {
        foreach(var button in disableTransitionButtons)
        {
            button.interactable = interactable;
        }
    }
}
