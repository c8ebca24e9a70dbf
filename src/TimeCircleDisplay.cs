/*
 * Fills a radial image by how far the game clock has moved through the opening hours, redrawn on
 * each timeUpdated event.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

public class TimeCircleDisplay : MonoBehaviour
{
    [SerializeField] private Image targetImage = null;
    [SerializeField] private float rangeMin = 0f;
    [SerializeField] private float rangeMax = 1f;

    private void Start()
    {
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.AddListener("timeUpdated", UpdateTime);
        }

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
        const float OpenMinutes = (7f + 0f / 60f) * 60; // 7:00 am
        const float CloseMinutes = (4f + 0f / 60f) * 60f + 12f * 60f; // 4:00pm

        var time = GameTime.Time;
        // Opening and closing are 420 and 960 minutes; at 690 (11:30) t is 270 / 540 = 0.5, and
        // times outside the range clamp to 0 or 1.
        var t = Mathf.InverseLerp(OpenMinutes, CloseMinutes, time);
        targetImage.fillAmount = Mathf.Lerp(rangeMin, rangeMax, t);
    }
}
