/// <summary>
/// Pause menu state: it freezes game time and input and swaps the HUD for the pause UI, then
/// resumes and closes that UI on exit.
/// </summary>
public class PausePlayState : PlayState
{
	protected override void OnEnter()
	{
		base.OnEnter();
		gameController.GameTimeController.IsPaused = true;
		GameSettings.IsPaused = true;
		gameSceneManager.PauseUI.Open();
		gameSceneManager.HudUI.Close();
		GameSettings.AllowInput = false;
	}

	protected override void OnExit()
	{
		base.OnExit();
		gameController.GameTimeController.IsPaused = false;
		GameSettings.IsPaused = false;
		gameSceneManager.PauseUI.Close();
		GameSettings.AllowInput = true;
	}
}
