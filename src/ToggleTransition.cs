/*
 * Cross-fades a set of graphics between on and off colors whenever the attached Toggle changes
 * value.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTransition : MonoBehaviour {

	[Serializable]
	public class TargetGraphics {
		public Graphic graphic;
		/// <summary>
		/// Per-graphic colors and fade length in seconds; the defaults are white for on, gray for
		/// off, and 0.1 seconds.
		/// </summary>
		public Color onColor = Color.white;
		public Color offColor = Color.gray;
		public float duration = 0.1f;
	}

	[SerializeField]
	private TargetGraphics[] graphics;

	[SerializeField, HideInInspector]
	private Toggle toggle;

	[SerializeField]
	private bool ignoreTimeScale = true;

	private void OnValidate() {
		if(null == toggle) {
			toggle = GetComponent<Toggle>();
		}
	}

	private void Awake() {
		toggle.onValueChanged.AddListener(OnToggle);
	}

	private void OnToggle(bool v) {
		Refresh();
	}

	/// <summary>
	/// Colors change only in response to onValueChanged. CrossFadeColor's last argument, useAlpha,
	/// is true, so alpha fades along with RGB.
	/// </summary>
	private void Refresh() {
		bool isOn = toggle.isOn;
		foreach(var target in graphics) {
			target.graphic.CrossFadeColor(isOn ? target.onColor : target.offColor, target.duration, ignoreTimeScale, true);
		}
	}
}
