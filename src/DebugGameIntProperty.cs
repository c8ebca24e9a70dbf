/*
 * Applies the field's text as an int; rejected text such as "2.5" reverts to the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugGameIntProperty : DebugGameProperty<int>
{
    public override void OnEndEdit()
    {
        int value;

        if (int.TryParse(valueInput.text, out value))
        {
            setValue(value);
        }
        else
        {
            RefreshValue();
        }
    }
}
