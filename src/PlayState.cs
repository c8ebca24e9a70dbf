/*
 * Common base for the play states, holding the state key names and the scene manager reference.
 */
using UnityEngine;

public abstract class PlayState : GameState
{
	public const string GameStatePause = "gameState-pause";
	public const string GameStatePlay = "gameState-play";
	public const string GameStateBegin = "gameState-begin";
	public const string GameStateTutorial = "gameState-tutorial";
	public const string GameStateCheer = "gameState-cheer";
	public const string GameStatePopup = "gameState-popup";

	[SerializeField]
	protected GameSceneManager gameSceneManager;
	protected GameTimeController gameTimeController;

	protected override void OnEnter()
	{
		base.OnEnter();
		// This is cached on every entry, so subclasses must call base.OnEnter before using
		// gameTimeController.
		gameTimeController = gameController.GameTimeController;
	}
}
