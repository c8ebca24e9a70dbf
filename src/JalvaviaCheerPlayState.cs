/*
 * Runs the cheer sequence. On entry it halts time and input, sets the Cheering flag and collects
 * every Character in the scene. A coroutine then waits until all of them report Ready, places them
 * in a ring around this object facing inward, swaps the music and points the camera here. Two
 * delayed calls follow: Squigly after squiglyTime, and Finish after cheerLength, which hands
 * control back to the scene manager. OnExit stops whichever calls are still pending and ends each
 * character's cheer.
 */
using System;
using System.Collections;
using UnityEngine;
using ObleDor.Audio;
using ObleDor.Data;
using ObleDor.Event;

public class JalvaviaCheerPlayState : PlayState
{
	[SerializeField]
	private AudioAsset cheerMusic;
	[SerializeField]
	private float playerOffset = 3f;
	[SerializeField]
	private float cheerLength = 45f;
	[SerializeField]
	private float squiglyTime = 10f;

	private Character[] characters;
	private Coroutine finishCoroutine;
	private Coroutine squiglyCoroutine;

	protected override void OnEnter()
	{
		base.OnEnter();
		gameSceneManager.HudUI.Close();
		gameTimeController.enabled = false;
		GameSettings.IsPaused = true;
		GameSettings.AllowInput = false;
		GameSettings.Cheering = true;
		characters = FindObjectsOfType<Character>();
		StartCoroutine(Cheer());
	}

	/// <summary>
	/// Returns true while any character is not Ready; with no characters it returns false at once.
	/// </summary>
	private bool WaitingForCharacters()
	{
		Character[] array = characters;
		foreach (Character c in array)
		{
			if (!c.Ready)
			{
				return true;
			}
		}
		return false;
	}

	private IEnumerator Cheer()
	{
		while (WaitingForCharacters())
		{
			yield return null;
		}
		// Spacing example: four characters give 90 degrees, and starting at -270 degrees
		// (direction +z) they land at +z, -x, -z and +x, each playerOffset away. With zero
		// characters the divisor is kept at 1.
		int num = ((characters.Length == 0) ? 1 : characters.Length);
		float num2 = 360f / (float)num;
		float f = -270f;
		Vector3 position = base.transform.position;
		Character[] array = characters;
		foreach (Character c in array)
		{
			float f2 = (float)Math.PI / 180f * f;
			Vector3 vector = new Vector3(Mathf.Cos(f2), 0f, Mathf.Sin(f2));
			Transform transform = c.transform;
			transform.position = position + playerOffset * vector;
			transform.forward = (position - transform.position).normalized;
			f += num2;
			c.Cheer(true);
		}
		AudioManager.SwapMusic(cheerMusic);
		AudioManager.StopAmbience();
		gameSceneManager.CameraControls.JumpLookAtTarget(base.transform);
		squiglyCoroutine = StartCoroutine(CoroutineUtil.InvokeRealtime(Squigly, squiglyTime));
		finishCoroutine = StartCoroutine(CoroutineUtil.InvokeRealtime(Finish, cheerLength));
	}

	protected void Squigly()
	{
		Character[] array = characters;
		foreach (Character c in array)
		{
			c.DoSquigly();
		}
		squiglyCoroutine = null;
	}

	protected override void OnExit()
	{
		base.OnExit();
		Character[] array = characters;
		foreach (Character c in array)
		{
			c.Cheer(false);
		}
		gameTimeController.enabled = false;
		GameSettings.Cheering = false;
		// Stopping the pending calls keeps Squigly or Finish from running after the state has been
		// left.
		if (finishCoroutine != null)
		{
			StopCoroutine(finishCoroutine);
			finishCoroutine = null;
		}
		if (squiglyCoroutine != null)
		{
			StopCoroutine(squiglyCoroutine);
			squiglyCoroutine = null;
		}
	}

	private void Finish()
	{
		finishCoroutine = null;
		gameSceneManager.FinishCheer();
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 0f, 0f, 0.1f);
		Gizmos.DrawSphere(base.transform.position, playerOffset);
	}
}
