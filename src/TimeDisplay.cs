/*
 * Shows the game time string, writing it once GameSceneManager is available and again on each
 * timeUpdated event, and removes its listener on destroy if the manager still exists.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.Data;

public class TimeDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textField = null;

    private IEnumerator Start()
    {
        while(!Singleton<GameSceneManager>.IsActive)
        {
            yield return null;
        }

        Singleton<GameSceneManager>.Instance.EventManager.AddListener("timeUpdated", UpdateTime);
        
        // Drawn immediately so the text is right before the first event arrives.
        UpdateTime();
    }

    private void OnDestroy()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("timeUpdated", UpdateTime);
        }
    }

    private void UpdateTime()
    {
        textField.text = GameTime.TimeString;
    }
}
