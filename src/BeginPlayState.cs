/*
 * Opening state of a play session: on entry it freezes game time, blocks input and hides the HUD,
 * then after openDelay shows one opening screen. Leaving the state lifts the pause and the input
 * block.
 */
using UnityEngine;
using ObleDor.Data;

public class BeginPlayState : PlayState
{
	[SerializeField]
	private bool playDayStartUI;
	[SerializeField]
	private float openDelay = 1f;

	protected override void OnEnter()
	{
		base.OnEnter();
		gameController.GameTimeController.IsPaused = true;
		GameSettings.IsPaused = true;
		StartCoroutine(CoroutineUtil.InvokeRealtime(DelayIntroOrContinue, openDelay));
		GameSettings.AllowInput = false;
		gameSceneManager.HudUI.Close();
	}

	private void DelayIntroOrContinue()
	{
		// The intro wins only until the profile marks it played, which happens as it opens; with
		// neither screen to show, the scene continues straight away.
		if (!gameController.GameProfile.playedIntro && null != gameSceneManager.IntroUI)
		{
			gameSceneManager.IntroUI.Open();
			gameController.GameProfile.playedIntro = true;
		}
		else if (playDayStartUI && null != gameSceneManager.DayStartUI)
		{
			gameSceneManager.DayStartUI.Open();
		}
		else
		{
			gameSceneManager.ContinueBeginningState();
		}
	}

	protected override void OnExit()
	{
		base.OnExit();
		gameController.GameTimeController.IsPaused = false;
		GameSettings.IsPaused = false;
		GameSettings.AllowInput = true;
	}
}
