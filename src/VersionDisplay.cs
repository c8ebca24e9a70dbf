/*
 * Writes a version line into its TextMeshPro label once at Start and turns off raycasting on the
 * label.
 */
using UnityEngine;
using TMPro;
using System;

[RequireComponent(typeof(TextMeshProUGUI))]
public class VersionDisplay : MonoBehaviour {

	[SerializeField]
	private string format = "[version] ([build]) ([state]) ([date])";

	void Start() {
		TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
		tmp.raycastTarget = false;
		GameInformation info = GameInformation.Instance;
		// Each bracketed token is replaced with a GameInformation field, and any text outside the
		// tokens is kept as it is.
		string val = format;
		val = val.Replace("[version]", info.version);
		val = val.Replace("[build]", info.build);
		val = val.Replace("[state]", info.state.ToString());
		val = val.Replace("[date]", info.date);
		tmp.text = val;
	}
}
