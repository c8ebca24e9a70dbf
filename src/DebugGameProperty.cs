/*
 * Base for a debug row that shows a label and edits one value through getter and setter delegates.
 * SetUp must run first, because RefreshValue and each subclass's OnEndEdit call those delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public abstract class DebugGameProperty<T> : MonoBehaviour
{
	[SerializeField]
	protected TextMeshProUGUI labelText;

	[SerializeField]
	protected TMP_InputField valueInput;

	protected GetValue getValue;
	protected SetValue setValue;

	public void SetUp(string label, GetValue getValue, SetValue setValue)
	{
		this.getValue = getValue;
		this.setValue = setValue;

		labelText.text = label;
		RefreshValue();
	}

	protected void RefreshValue()
	{
		valueInput.text = getValue().ToString();
	}

	public abstract void OnEndEdit();

	public delegate T GetValue();

	public delegate void SetValue(T value);

}
