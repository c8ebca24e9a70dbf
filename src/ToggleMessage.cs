/*
 * Turns a Toggle's value changes into two inspector event lists, one fired on switching on and one
 * on switching off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleMessage : MonoBehaviour {

	[SerializeField]
	private UnityEvent onOnEvents;

	[SerializeField]
	private UnityEvent onOffEvents;

	/// <summary>
	/// Hidden from the inspector but serialized; OnValidate fills it in the editor with the sibling
	/// Toggle.
	/// </summary>
	[SerializeField, HideInInspector]
	private Toggle toggle;

	/// <summary>
	/// Synced with the toggle in Awake, so only real changes fire events.
	/// </summary>
	private bool isOn;

	private void OnValidate() {
		if(null == toggle) {
			toggle = GetComponent<Toggle>();
		}
	}

	private void Awake() {
		isOn = toggle.isOn;
		toggle.onValueChanged.AddListener(OnToggle);
	}

	/// <summary>
	/// Reads toggle.isOn instead of v and compares it with the cached state, so a notification with
	/// no real change fires nothing.
	/// </summary>
	private void OnToggle(bool v) {
		if(isOn == toggle.isOn) return;

		if(toggle.isOn) {
			onOnEvents.Invoke();
		} else {
			onOffEvents.Invoke();
		}

		isOn = toggle.isOn;
	}
}
