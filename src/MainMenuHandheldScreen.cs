/*
 * Main menu screen. On every TransitionIn, the reports button is shown only when the profile has
 * at least one entry in dayDatas, and the watering button only when the department job does
 * watering. The daily progress and ASM buttons switch screens by name. The other buttons open
 * separate UIs, and the daily routine and watering buttons also close the handheld.
 */
using UnityEngine;
using ObleDor.Data;

public class MainMenuHandheldScreen : HandheldScreen
{
	public const string MainMenuScreenName = "mainMenu";

	[SerializeField] private GameObject reportsButton;
	[SerializeField] private GameObject wateringButton;

	#region Properties

	public override string ScreenName
	{
		get { return MainMenuScreenName; }
	}

	#endregion
	#region Functions - Public
	public override void TransitionIn()
	{
		base.TransitionIn();

		reportsButton.SetActive(gameProfile.dayDatas.Count > 0);
		wateringButton.SetActive(gameController.DepartmentJob.DoesWatering);
	}

	public void OpenDailyProgress()
	{
		// The screen is found by name, so if no screen matches, nothing happens.
		handheldUI.Open("dailyProgress");
	}

	public void OpenAsm()
	{
		handheldUI.Open("asmScreen");
	}
	public void OpenPreviousReports()
	{
		gameSceneManager.ResultsUI.Open();
	}

	public void OpenDailyRoutine()
	{
		gameSceneManager.DailyRoutineUI.Open();
		Close();
	}

	public void OpenWatering()
	{
		gameSceneManager.WeatherScheduleUI.Open();
		Close();
	}

	#endregion
}
