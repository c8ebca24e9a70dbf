/*
 * A supervisor popup that goes through the scene manager's popup queue and can close only after
 * Continue has been called. Open stores the text and a one-shot clean-up callback, then enqueues
 * itself. Close reports the popup finished to the queue, and _Close runs the stored callback once
 * and drops it.
 */
using UnityEngine;
using TMPro;
using ObleDor.UI;
using ObleDor.Data;
using System;

/// <summary>
/// A capSupervisor popup.
/// </summary>
public class CapSupervisorPopup : SimplePopup
{
    [SerializeField]
    private TextMeshProUGUI textField;

    private Action cleanUp;
    private bool allowClose = false;

    /// <summary>
    /// Open popup with text.
    /// </summary>
    public void Open(string text, Action cleanUp)
    {
        textField.text = text;
        this.cleanUp = cleanUp;

        Singleton<GameSceneManager>.Instance.EnqueuePopup(this);

        // Reset on every open, so a Continue from an earlier showing can't let DoClose through.
        allowClose = false;
    }

    public void Continue()
    {
        allowClose = true;
        targetAnimator.SetTrigger("Continue");
    }

    /// <summary>
    /// Ignored until Continue has set allowClose, so an early close request leaves the popup open.
    /// </summary>
    public void DoClose()
    {
        if(allowClose)
        {
            Close();
        }
    }

    public override void Close()
    {
        base.Close();

        Singleton<GameSceneManager>.Instance.PopupFinished(this);
    }

    protected override void _Close()
    {
        base._Close();

        if (null != cleanUp)
        {
            cleanUp();
            // Cleared after the call so the callback runs at most once per Open.
            cleanUp = null;
        }
    }
}
