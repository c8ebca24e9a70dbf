/*
 * Settings screen that initializes each volume slider once and re-reads the current volumes every
 * time it is entered.
 */
using TMPro;
using UnityEngine;

public class MainMenuSettingsUI : BaseMainMenuUI {

	[Header("Settings")]

	[SerializeField]
	private VolumeSetting[] volumeSettings;

#region BaseView
	protected override void OnInit () {
		base.OnInit ();

		foreach(var setting in volumeSettings) {
			setting.Init();
		}
	}

	/// <summary>
	/// Refreshing on every entry keeps the sliders in step with volumes that may have changed since
	/// the last visit.
	/// </summary>
	protected override void OnEnter () {
		base.OnEnter ();

		foreach(var setting in volumeSettings) {
			setting.Refresh();
		}
	}

#endregion

#region Methods
	public void Return() {
		TransitionToState(MainMenuState);
	}
#endregion
}
