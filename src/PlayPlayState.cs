/// <summary>
/// Normal play state: it shows the HUD, runs the time controller and allows input, and turns time
/// and input off again on exit.
/// </summary>
public class PlayPlayState : PlayState
{
	protected override void OnEnter()
	{
		base.OnEnter();
		gameSceneManager.HudUI.Open();
		gameTimeController.enabled = true;
		GameSettings.IsPaused = false;
		GameSettings.AllowInput = true;
	}

	protected override void OnExit()
	{
		base.OnExit();
		gameTimeController.enabled = false;
		GameSettings.AllowInput = false;
	}
}
