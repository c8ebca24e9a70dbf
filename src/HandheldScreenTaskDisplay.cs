/*
 * Shows or hides one set of GameObjects for a task option and keeps the callback that the button
 * runs through OnInteract. Toggle chooses between Open and Hide, using either a bool or a
 * predicate. Open stores the callback before switching the displays on, and it writes a text only
 * to fields that are assigned. Hide does not clear the stored callback, so OnInteract still runs
 * the last one after the option is hidden.
 */
using UnityEngine;
using TMPro;

public class HandheldScreenTaskDisplay : MonoBehaviour
{
	/// <summary>
	/// Called once for each Toggle call, at the time Toggle runs.
	/// </summary>
	public delegate bool CanDisplay();
	#region Fields

	[SerializeField] private GameObject[] displays;
	[SerializeField] private TextMeshProUGUI titleText;
	[SerializeField] private TextMeshProUGUI buttonText;

	private System.Action onInteract;
	#endregion
	#region Properties

	public TextMeshProUGUI TitleText
	{
		get { return titleText; }
	}

	public TextMeshProUGUI ButtonText
	{
		get { return buttonText; }
	}

	#endregion
	#region Functions - Public

	public void Toggle(CanDisplay canDisplay, string buttonText, System.Action onInteract)
	{
		if (canDisplay())
		{
			Open(buttonText, onInteract);
		}
		else
		{
			Hide();
		}
	}

	public void Toggle(bool canDisplay, string buttonText, System.Action onInteract)
	{
		if (canDisplay)
		{
			Open(buttonText, onInteract);
		}
		else
		{
			Hide();
		}
	}

	public void Toggle(bool canDisplay, string buttonText, string titleText, System.Action onInteract)
	{
		if (canDisplay)
		{
			Open(buttonText, titleText, onInteract);
		}
		else
		{
			Hide();
		}
	}

	public void Open(string buttonText, System.Action onInteract)
	{
		this.onInteract = onInteract;
		ToggleDisplays(true);
		if (null != this.buttonText)
			this.buttonText.text = buttonText;
	}

	public void Open(string buttonText, string titleText, System.Action onInteract)
	{
		this.onInteract = onInteract;
		ToggleDisplays(true);
		if (null != this.buttonText)
			this.buttonText.text = buttonText;
		if (null != this.titleText)
			this.titleText.text = titleText;
	}

	public void Hide()
	{
		ToggleDisplays(false);
	}

	/// <summary>
	/// Does nothing until Open has stored a callback.
	/// </summary>
	public void OnInteract()
	{
		if (null != onInteract)
		{
			onInteract();
		}
	}

	#endregion
	#region - Private
	/// <summary>
	/// A null or empty array is a no-op. Each element must be non-null, or SetActive throws.
	/// </summary>
	private void ToggleDisplays(bool on)
	{
		if (null == displays || displays.Length == 0)
		{
			return;
		}

		foreach (GameObject display in displays)
		{
			display.SetActive(on);
		}
	}
	#endregion
}
