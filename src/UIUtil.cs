using UnityEngine;
using UnityEngine.UI;

public static class UIUtil {

	/// <summary>
	/// Iterates through children and forces the layout of every RectTransform to rebuild.
	/// Useful if something is going wrong with content fitters or layout groups, but they aren't updating on time.
	/// </summary>
	/// <param name="t">The root transform to search through.</param>
	public static void RebuildLayoutGroups(Transform t) {
		// Children are rebuilt before their parent so parent fitters see final child sizes.
		for (int i = 0; i < t.childCount; ++i) {
			RebuildLayoutGroups (t.GetChild (i));
		}
		if (null != t as RectTransform) {
			LayoutRebuilder.ForceRebuildLayoutImmediate (t as RectTransform);
		}
	}
}
