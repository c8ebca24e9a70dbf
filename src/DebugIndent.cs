/*
 * Reparents an item into the content, keeping its local transform, and sets the left padding to
 * the indent.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugIndent : MonoBehaviour
{
	[SerializeField]
	private HorizontalLayoutGroup layoutGroup;

	[SerializeField]
	private Transform content;

	public void Setup(int indent, Transform item)
	{
		layoutGroup.padding.left = indent;
		item.SetParent(content, false);
	}
}
