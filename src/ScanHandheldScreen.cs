/*
 * Shows a scan prompt for an interactable target and runs the scan when chosen. Open stores the
 * target, an optional completion callback and whether to beep, then opens the screen. OnScan walks
 * the player to the target and starts a timed action screen with the scan sound. It also plays the
 * scan interaction if one is set and resets the time modifier. When the action finishes, the
 * callback runs once and, if requested, the finish sound and a handheld alert play.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Audio;
using ObleDor.Data;

public class ScanHandheldScreen : HandheldScreen
{
    public const string ScanName = "scan";

    [SerializeField] private TextMeshProUGUI displayNameText;
    [SerializeField] private TextMeshProUGUI scanButtonText;
    [SerializeField] private InteractionBlock scanInteraction;
    [SerializeField] private AudioAsset scanSfx;
    [SerializeField] private AudioAsset scanFinishedSfx;


    private IInteractable target;
    private Action onFinish;
    private bool shouldBeep;


    public override string ScreenName => ScanName;

    public void OnScan()
    {
        MovePlayerToAndAct(target, OnStartScan);
    }

    private void OnStartScan()
    {
        handheldUI.ActionHandheldScreen.Open(gameProperties.scanActionText, gameProperties.scanLength,
            OnScanFinished, scanSfx);

        if (null != scanInteraction)
        {
            Singleton<InteractionHandlerMaster>.Instance.Play(scanInteraction, gameSceneManager.PlayerCharacter,
                target);
        }

        gameSceneManager.ResetTimeMod();
    }

    private void OnScanFinished()
    {
        if (null != onFinish)
        {
            onFinish();
            // Cleared after use, so a later finish cannot call it again.
            onFinish = null;
        }

        //special case for this because we want to put the audio on the hhscreen rather than in interaction since it has important
        //non-looping data
        if (null != scanFinishedSfx && shouldBeep)
        {
            AudioManager.PlayAudio(scanFinishedSfx);
            handheldUI.Alert();
        }
    }

    public void OnCancel()
    {
        Close();
    }

    public void Open(string name, bool shouldBeep, IInteractable interactable, Action onFinish)
    {
        target = interactable;
        this.onFinish = onFinish;
        this.shouldBeep = shouldBeep;

        displayNameText.text = name;
        scanButtonText.text = gameProperties.scanButtonText;


        handheldUI.Open(this);
    }
}
