/*
 * Shows a fraction of a group by enabling the objects first in array order and disabling the rest.
 */
using UnityEngine;

public class GameObjectGroupActivate : MonoBehaviour {

	[SerializeField]
	private GameObject[] gameObjects;

	public void ActivateGameObjects(float percent)
	{
		if (null == gameObjects || gameObjects.Length == 0)
		{
			return;
		}

		int len = gameObjects.Length;
		// A percent of 0.5 with 5 objects gives 3 active.
		int num = Mathf.CeilToInt(percent * len);

		for (int i = 0; i < len; ++i)  // Count Up
		{
			gameObjects[i].SetActive(i < num);
		}
	}
}
