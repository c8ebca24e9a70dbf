/*
 * Sends the edited text to the setter unchanged, with no validation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugGameStringProperty : DebugGameProperty<string>
{
	public override void OnEndEdit()
	{
		setValue(valueInput.text);
	}

}
