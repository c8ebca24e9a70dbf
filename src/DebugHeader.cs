/*
 * Shows a debug header and reports toggle changes to DebugUI keyed by the header text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugHeader : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI header;

	[SerializeField]
	private Toggle toggle;

    private DebugUI debugUi;
	private bool toggled;

	public void SetUp(string header, bool toggled, DebugUI debugUi)
	{
		this.header.text = header;
		// Assigned before isOn so a callback raised by that assignment sees no change.
		this.toggled = toggled;
		this.debugUi = debugUi;

        toggle.isOn = toggled;
	}

	public void OnToggle()
	{
		if (toggled != toggle.isOn)
		{
			debugUi.OnToggleHeader(header.text, toggle.isOn);
		}
	}
}
