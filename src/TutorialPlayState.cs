/// <summary>
/// Tutorial state: it shows the HUD, sets the tutorial flag and halts game time and input while the
/// global pause flag stays off; exit releases them.
/// </summary>
public class TutorialPlayState : PlayState
{
	protected override void OnEnter()
	{
		base.OnEnter();
		gameController.GameTimeController.IsPaused = true;
		GameSettings.IsPaused = false;
		GameSettings.IsTutorial = true;
		GameSettings.AllowInput = false;
		gameSceneManager.HudUI.Open();
	}

	protected override void OnExit()
	{
		base.OnExit();
		GameSettings.IsTutorial = false;
		gameController.GameTimeController.IsPaused = false;
		GameSettings.AllowInput = true;
	}
}
