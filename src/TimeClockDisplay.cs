/*
 * Rotates analogue clock hands to the game time, once when GameSceneManager becomes available and
 * again on each timeUpdated event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public class TimeClockDisplay : MonoBehaviour
{
    [SerializeField] private Transform hoursHand = null;
    [SerializeField] private Transform minutesHand = null;

    private const float Twelve = 12f;
    private const float OneTwelfth = (1.0f / Twelve);
    private const float Sixty = 60f;
    /// <summary>
    /// Negative so that advancing time turns the hands clockwise, since positive z rotation in
    /// Unity is counter-clockwise.
    /// </summary>
    private const float ThreeSixty = -360f;

    private IEnumerator Start()
    {
        while(!Singleton<GameSceneManager>.IsActive)
        {
            yield return null;
        }

        Singleton<GameSceneManager>.Instance.EventManager.AddListener("timeUpdated", Refresh);

        Refresh();
    }

    private void OnDestroy()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.RemoveListener("timeUpdated", Refresh);
        }
    }

    public void Refresh()
    {
        float hour = GameTime.Hour;
        float minute = GameTime.Minute;

        float hours = hour / Twelve;
        // divide minutes by sixty to make 0 -> 1.0
        float minutes = minute / Sixty;
        // add a split of total minutes to get real time
        hours += OneTwelfth * minutes;
        
        // At 3:30, hours is 0.25 + 0.5 / 12 ≈ 0.2917, giving -105 degrees, and the minute hand
        // sits at -180; an hour of 15 with minute 0 gives -450, the same angle as 3:00.
        hoursHand.rotation = Quaternion.Euler(0f, 0f, hours * ThreeSixty);
        minutesHand.rotation = Quaternion.Euler(0f, 0f, minutes * ThreeSixty);
    }
}
