/*
 * Hides its own game object as soon as it wakes.
 */
using UnityEngine;

public class DebugEnabledGameObject : MonoBehaviour
{
    void Awake()
    {
		gameObject.SetActive(false);
    }
}
