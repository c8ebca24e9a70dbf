/*
 * Drives the main in-game HUD: the follow, handheld, time-speed and score animations, the results
 * buttons, and the row of associate displays. Start waits until both the scene manager and game
 * controller singletons are active, then subscribes to the task and score events. OnDestroy
 * removes those listeners while the scene manager still exists. Open and Close toggle the HUD
 * object and track isOpen, and Open re-syncs every button state from current game data. Most click
 * handlers forward to gameSceneManager, which is set only after Start's wait finishes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

public class HudUI : MonoBehaviour
{
    private static readonly int ActiveStateHash = Animator.StringToHash("ActiveState");

    [SerializeField] private Animator followButtonAnimator;
    [SerializeField] private Animator handheldButtonAnimator;
    [SerializeField] private Animator[] resetAnimators;
    [SerializeField] private Animator timeButtonNormalAnimator;
    [SerializeField] private Animator timeButtonDoubleAnimator;
    [SerializeField] private Animator timeButtonQuadAnimator;
    [SerializeField] private Animator scoreAnimator;
    [SerializeField] private Button[] resultsButtons;

    [SerializeField] private HudAssociateDisplay[] associateDisplays;

    private GameSceneManager gameSceneManager;
    private bool isOpen;
    /// <summary>
    /// Kept across Close and Open so that Open can restore the follow button. It starts true to
    /// match the animator state set in Start.
    /// </summary>
    private bool isFollowing = true;

    public bool IsOpen => isOpen;

    private IEnumerator Start()
    {
        followButtonAnimator.SetBool(AnimUtil.ActiveStateHash, true);

        // Polls once per frame, so nothing below runs until both singletons exist.
        while (!Singleton<GameSceneManager>.IsActive || !Singleton<GameController>.IsActive)
        {
            yield return null;
        }

        gameSceneManager = Singleton<GameSceneManager>.Instance;
        Singleton<GameSceneManager>.Instance.EventManager.AddListener("asmTaskAdded",
            RefreshUnreadDisplay);
        Singleton<GameSceneManager>.Instance.EventManager.AddListener("asmTaskSeen",
            RefreshUnreadDisplay);
        Singleton<GameSceneManager>.Instance.EventManager.AddListener<UpdateScoreEvent>(OnUpdateScoreEv);

        RefreshUnreadDisplay();
        RefreshTimeButtons();
    }

    private void OnDestroy()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("asmTaskAdded",
                RefreshUnreadDisplay);
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("asmTaskSeen",
                RefreshUnreadDisplay);
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener<UpdateScoreEvent>(OnUpdateScoreEv);
        }
    }

    /// <summary>
    /// Lights the handheld button when at least one entry in activeAsmTasks is unseen. An empty
    /// list turns it off.
    /// </summary>
    private void RefreshUnreadDisplay()
    {
        List<AsmTask> list = Singleton<GameController>.Instance.GameProfile.activeAsmTasks;

        bool hasUnseenTask = false;
        foreach (AsmTask asmTask in list)
        {
            if (!asmTask.seen)
            {
                hasUnseenTask = true;
                break;
            }
        }

        handheldButtonAnimator.SetBool(ActiveStateHash, hasUnseenTask);
    }

    public void Open()
    {
        // Repeated opens are ignored, so animators are not rebound while the HUD is already
        // showing.
        if (isOpen)
        {
            return;
        }

        gameObject.SetActive(true);

        // Rebind resets each listed animator to its default state before the button states are
        // applied again below.
        foreach (Animator resetAnimator in resetAnimators)
        {
            resetAnimator.Rebind();
        }

        RefreshUnreadDisplay();
        RefreshTimeButtons();
        SetFollow(isFollowing);


        isOpen = true;

        // Results buttons become interactable only once at least one day of data is recorded.
        bool hasResults = Singleton<GameController>.Instance.GameProfile.dayDatas.Count > 0;
        foreach (Button resultsButton in resultsButtons)
        {
            resultsButton.interactable = hasResults;
        }
    }

    /// <summary>
    /// Fills displays in order with associates that have data and skips the rest. For example, 3
    /// such associates and 5 displays bind displays 0 to 2 and hide 3 and 4.
    /// </summary>
    public void SetupAssociates(List<AssociateCharacter> associates)
    {
        int i = 0;
        foreach (AssociateCharacter associate in associates)
        {
            if (null != associate.AssociateData)
            {
                associate.SetHudAssociateDisplay(associateDisplays[i]);
                i++;
            }
        }

        for (; i < associateDisplays.Length; i++)
        {
            associateDisplays[i].Hide();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        isOpen = false;
    }

    public void OnPauseClicked()
    {
        gameSceneManager.Pause();
    }

    public void OnFollowClicked()
    {
        gameSceneManager.EventManager.SendEvent("CharacterObserver.followCharacterEvent");
    }

    public void OpenMap()
    {
        gameSceneManager.MapUI.Open();
    }

    public void OpenHandheld()
    {
        gameSceneManager.HandheldUi.OpenMainMenu();
    }

    public void SetFollow(bool following)
    {
        isFollowing = following;
        followButtonAnimator.SetBool(AnimUtil.ActiveStateHash, following);
    }

    public void SetTimeModifier(float mod)
    {
        Singleton<GameController>.Instance.GameTimeController.SetTimeScale(mod);
        RefreshTimeButtons();
    }

    public void RefreshTimeButtons()
    {
        // Reads the actual Time.timeScale, not the requested value, so any scale other than
        // exactly 4 or 2 lights the normal button.
        float timeScale = Time.timeScale;

        Animator timeAnimator;
        if (4f == timeScale)
        {
            timeAnimator = timeButtonQuadAnimator;
        }
        else if (2f == timeScale)
        {
            timeAnimator = timeButtonDoubleAnimator;
        }
        else
        {
            timeAnimator = timeButtonNormalAnimator;
        }

        // Exactly one of the three time animators ends up active.
        timeButtonNormalAnimator.SetBool(AnimUtil.ActiveStateHash, timeButtonNormalAnimator == timeAnimator);
        timeButtonDoubleAnimator.SetBool(AnimUtil.ActiveStateHash, timeButtonDoubleAnimator == timeAnimator);
        timeButtonQuadAnimator.SetBool(AnimUtil.ActiveStateHash, timeButtonQuadAnimator == timeAnimator);
    }

    private void OnUpdateScoreEv(UpdateScoreEvent ev)
    {
        // The score animator is optional; without it, score events are ignored. Score types other
        // than the three listed fire no trigger.
        if (null == scoreAnimator)
        {
            return;
        }

        switch (ev.scoreType)
        {
            case ScoreType.Sales:
                scoreAnimator.SetTrigger("salesPoint");
                break;
            case ScoreType.Osca:
                scoreAnimator.SetTrigger("oscaPoint");
                break;
            case ScoreType.CFF:
                scoreAnimator.SetTrigger("cffPoint");
                break;
        }
    }

    public void OnHelp()
    {
        // The game is paused before the help popup opens.
        gameSceneManager.Pause();
        gameSceneManager.HelpPopup.Open();
    }

    public void OpenReports()
    {
        gameSceneManager.ResultsUI.Open();
    }
}
