/*
 * Shows popups one at a time through a FIFO queue and tells the scene manager when popup state
 * begins and ends. Hold keeps queued popups from opening, and a popup that is already open or
 * queued is never added twice. Each popup must report back through PopupFinished before the next
 * one opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObleDor;

public class SimplePopupController : MonoBehaviour {

	[SerializeField]
	private GameSceneManager gameSceneManager;

	private IPopup currentPopup;
	private bool hold;

	private List<IPopup> popupQueue = new List<IPopup>();

	public bool Hold {
		get {
			return hold;
		}
		set {
			if(hold != value) {
				hold = value;
				// Releasing hold opens the next queued popup at once when none is open; with
				// nothing queued, the state is left as it is.
				if(hold == false && currentPopup == null && popupQueue.Count > 0) {
					Advance();
				}
			}
		}
	}

	public bool IsPopupActive {
		get {
			return !(null == currentPopup);
		}
	}

	/// <summary>
	/// Opens the popup at once when none is showing and Hold is off; otherwise the popup is queued
	/// unless it is already in the queue.
	/// </summary>
	public void EnqueuePopup(IPopup popup) {
		if(popup == null || currentPopup == popup) return;
		if(currentPopup == null && hold == false) {
			OpenPopup(popup);
		} else if(popupQueue.Contains(popup) == false) {
			popupQueue.Add(popup);
		}
	}

	/// <summary>
	/// Calls from any popup other than the current one are ignored. While held with items queued,
	/// the current popup is cleared but popup state is kept. Releasing Hold then opens the next
	/// popup.
	/// </summary>
	public void PopupFinished(IPopup popup) {
		if(currentPopup != popup) return;
		if(hold && popupQueue.Count > 0) {
			currentPopup = null;
			return;
		}
		Advance();
	}

	/// <summary>
	/// Opens the queue's head, or, with an empty queue, clears the current popup and leaves popup
	/// state.
	/// </summary>
	private void Advance() {
		if(popupQueue.Count > 0) {
			OpenPopup(popupQueue[0]);
			popupQueue.RemoveAt(0);
		} else {
			currentPopup = null;
			gameSceneManager.ExitPopupState();
		}
	}

	private void OpenPopup(IPopup popup) {
		currentPopup = popup;
		currentPopup.Open();
		gameSceneManager.ResetTimeMod();
		gameSceneManager.EnterPopupState();
	}
}
