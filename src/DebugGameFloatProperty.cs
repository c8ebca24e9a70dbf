/*
 * Applies the field's text as a float; unparsable input is reverted to the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugGameFloatProperty : DebugGameProperty<float>
{
	public override void OnEndEdit()
	{
		float value;

		if (float.TryParse(valueInput.text, out value))
		{
			setValue(value);
		}
		else
		{
			RefreshValue();
		}
	}

}
