/*
 * Stops this object's Animator while the game is paused or in a tutorial, and restarts it when
 * either event reports false.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorPause : MonoBehaviour
{
	private Animator animator;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		GameSettings.onPausedState += OnPauseState;
		GameSettings.onTutorialState += OnPauseState;
	}

	private void OnDestroy()
	{
		// These events are static, so unsubscribing keeps them from calling into a destroyed
		// component.
		GameSettings.onPausedState -= OnPauseState;
		GameSettings.onTutorialState -= OnPauseState;
	}

	private void OnPauseState(bool paused) { animator.enabled = !paused; }
}
