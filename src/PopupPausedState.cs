/// <summary>
/// Paused state for popups: it freezes game time and input without touching any UI, and restores
/// both on exit.
/// </summary>
public class PopupPausedState : PlayState
{
	protected override void OnEnter()
	{
		base.OnEnter();
		gameController.GameTimeController.IsPaused = true;
		GameSettings.IsPaused = true;
		GameSettings.AllowInput = false;
	}

	protected override void OnExit()
	{
		base.OnExit();
		gameController.GameTimeController.IsPaused = false;
		GameSettings.IsPaused = false;
		GameSettings.AllowInput = true;
	}
}
