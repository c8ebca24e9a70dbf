/*
 * Main menu screen that shows the title, shows Continue only when save data exists, and swaps
 * between the world view and the character view as the player moves to other screens.
 */
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class MainMenuUI : BaseMainMenuUI {

	[SerializeField]
	private GameObject continueButton;

	[SerializeField]
	private GameObject worldRoot;

	[SerializeField]
	private GameObject characterRoot;

	[SerializeField]
	private TextMeshProUGUI titleField;

	[SerializeField]
	private TextMeshProUGUI subtitleField;

	private void Awake() {
		titleField.text = "Spark City";
		subtitleField.enabled = false;
	}

#region Base View
	protected override void OnEnter () {
		base.OnEnter();
		// Reevaluated on each entry, so the Continue button appears once save data exists.
		continueButton.SetActive(Singleton<GameController>.Instance.HasSaveData());
		ToggleWorld(true);
	}
#endregion

#region Methods
	public void ContinueGame() {
		Singleton<GameController>.Instance.ContinueGame();
	}

	public void ToSettings() {
		TransitionToState(SettingsState);
		ToggleWorld(false);
	}

	public void StartGame() {
		TransitionToState(CharacterCreatorState);
		ToggleWorld(false);
	}

	/// <summary>
	/// worldRoot and characterRoot are always set to opposite states; either one may be unassigned
	/// and is then skipped. Entering the menu shows the world, while Settings and Start show the
	/// character root instead.
	/// </summary>
	private void ToggleWorld(bool on) {
		if(null != worldRoot) {
			worldRoot.SetActive(on);
		}

		if(null != characterRoot) {
			characterRoot.SetActive(!on);
		}
	}

#endregion
}
