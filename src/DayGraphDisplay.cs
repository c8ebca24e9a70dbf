/*
 * Draws a line graph of one daily score (OSCA, sales or CFF) up to a chosen day from the game
 * profile's day list. ChangeGraph switches the score type and redraws at the stored day index,
 * while RefreshGraph() picks the last recorded day. Each redraw resets the graph with the bounds
 * and pass line for the type. It then adds a Day0 baseline when fewer than four earlier days
 * exist, and then one point per day.
 */
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class DayGraphDisplay : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI graphTitle;

	[SerializeField]
	private GraphDisplay graphDisplay;

	private ScoreType currentScoreType = ScoreType.Osca;

	private int dayIdx;

	const string Format = "{0:N1}%";
	/// <summary>
	/// Custom format with positive, negative and zero sections, so 2.5 shows as "+2.5%", -1.5 as
	/// "-1.5%" and 0 as "0%".
	/// </summary>
	const string SalesFormat = "{0:+#.0;-#.0;0}%";
	private const int DaysToDisplay = 4;
	public const string DayFormat = "W{0} D{1}";
	public const string Day0 = "W1 D0";

	public void ChangeGraph(string graph)
	{
		// Enum.Parse throws if the string is not a ScoreType name, and the graph is redrawn only
		// when the type actually changes.
		var nextType = (ScoreType) System.Enum.Parse(typeof(ScoreType), graph);

		if (nextType != currentScoreType)
		{
			currentScoreType = nextType;

			// need to refresh...
			RefreshGraph(dayIdx);
		}
	}

	public void RefreshGraph()
	{
		// With an empty day list this is -1, so only the Day0 baseline is plotted.
		dayIdx = Singleton<GameController>.Instance.GameProfile.dayDatas.Count - 1;

		RefreshGraph(dayIdx);
	}

	public void RefreshGraph(int dayIdx)
	{
		var gameProperties = GameProperties.Instance;
		var days = Singleton<GameController>.Instance.GameProfile.dayDatas;

		var minPercent = 0.0f;
		var upperBounds = 0.0f;
		var passValue = 0.0f;
		var title = string.Empty;
		var tooltipFormat = Format;
		string passValueDisplay = null;

		// Stored so ChangeGraph can redraw the same day after a type switch.
		this.dayIdx = dayIdx;
		var departmentProperties = Singleton<GameController>.Instance.DepartmentProperties;

		// set to the display we need
		GetScore getValue = null;
		switch (currentScoreType)
		{
			case ScoreType.Osca:
				minPercent = gameProperties.OscaMinPercent;
				upperBounds = 100f;
				passValue = departmentProperties.TargetOscaScore;
				passValueDisplay = passValue.ToString("N1");
				getValue = GetOscaScore;
				title = "OSCA (Daily)";
				break;

			case ScoreType.Sales:
				minPercent = gameProperties.SalesMinPercent;
				upperBounds = gameProperties.SalesMaxPercent;
				passValue = departmentProperties.TargetSalesScore;
				passValueDisplay = passValue.ToString("+#.0;-#.0;0");
				getValue = GetSalesScore;
				title = "Sales (Daily)";
				tooltipFormat = SalesFormat;
				break;

			case ScoreType.CFF:
				minPercent = gameProperties.CffMinPercent;
				upperBounds = gameProperties.CffMaxPercent;
				passValue = departmentProperties.TargetCffScore;
				passValueDisplay = passValue.ToString("N1");
				getValue = GetCffScore;
				title = "CFF (Daily)";
				break;
		}

		graphTitle.text = title;
		graphDisplay.Reset(minPercent, upperBounds, passValue, passValueDisplay, tooltipFormat);

		// there will only be 4 days possible
		var numDaysToShow = Mathf.Min(DaysToDisplay, dayIdx);

		// numDaysToShow is min(4, dayIdx). For example, dayIdx 2 gives 2, so the Day0 baseline is
		// added and the loop plots days 0 to 2; dayIdx 6 gives 4, so there is no baseline and days
		// 2 to 6 are plotted.
		if (numDaysToShow < DaysToDisplay)
		{
			switch (currentScoreType)
			{
				case ScoreType.Osca:
					graphDisplay.AddValue(new GraphDisplay.DisplayValue(GetOscaScore(gameProperties.oscaMin), Day0));
					break;
				case ScoreType.Sales:
					graphDisplay.AddValue(new GraphDisplay.DisplayValue(GetSalesScore(gameProperties.salesScoreMin), Day0));
					break;
				case ScoreType.CFF:
					graphDisplay.AddValue(new GraphDisplay.DisplayValue(GetCffScore(gameProperties.cffMin), Day0));
					break;
			}
		}

		for (var d = numDaysToShow; d >= 0; d--)
		{
			var dayData = days[dayIdx - d];
			graphDisplay.AddValue(new GraphDisplay.DisplayValue(getValue(dayData), DayToDisplay(dayData)));
		}
	}

	private string DayToDisplay(GameProfile.DayData dayData)
	{
		return string.Format(DayFormat, dayData.week, dayData.day);
	}

	private float GetOscaScore(GameProfile.DayData dayData)
	{
		return GetOscaScore(dayData.oscaScore);
	}

	private float GetOscaScore(int oscaScore)
	{
		// Scores are stored as integers scaled by 100, so 8750 becomes 87.5.
		return oscaScore / 100.0f;
	}

	private float GetSalesScore(GameProfile.DayData dayData)
	{
		return GetSalesScore(dayData.salesScore);
	}

	private float GetSalesScore(int salesScore)
	{
		return salesScore / 100.0f;
	}

	private float GetCffScore(GameProfile.DayData dayData)
	{
		return GetCffScore(dayData.cffScore);
	}

	private float GetCffScore(int cffScore)
	{
		return cffScore / 100.0f;
	}

	private delegate float GetScore(GameProfile.DayData dayData);
}
