/*
 * Returns the first serialized sprite named exactly as the id, or logs a warning and returns null.
 */
using UnityEngine;
using ObleDor.Data;

public class CSRIconResource : Singleton<CSRIconResource>
{
	[SerializeField]
	private Sprite[] icons;

	public Sprite GetIcon(string iconId)
	{
		foreach (var sprite in icons)
		{
			if (sprite.name == iconId)
			{
				return sprite;
			}
		}

		Debug.LogWarning("No icon for CSR: " + iconId);
		return null;
	}
}
