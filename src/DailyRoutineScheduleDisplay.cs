/*
 * Places one colored schedule bar on a horizontal day timeline by turning its start and end times
 * into fractions of the day and using them as the bar's horizontal anchors.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class DailyRoutineScheduleDisplay : MonoBehaviour
{
    [SerializeField]
    private Image image;

    private RectTransform rt;

    private void Awake()
    {
        rt = transform as RectTransform;
    }

    public void Setup(Color color, float startTime, float endTime, float dayStart, float dayEnd)
    {
        // Color
        image.color = color;

        // InverseLerp clamps to 0..1, so times outside the day are pinned to its edges. For
        // example, with a day of 420 to 1020, a window from 480 to 540 spans anchors 0.1 to 0.2.
        float anchorMinX = Mathf.InverseLerp(dayStart, dayEnd, startTime);
        float anchorMaxX = Mathf.InverseLerp(dayStart, dayEnd, endTime);

        rt.anchorMin = new Vector2(anchorMinX, 0.5f);
        rt.anchorMax = new Vector2(anchorMaxX, 0.5f);

        Vector2 sizeDelta = rt.sizeDelta;
        // With the horizontal anchors apart, this width is added to the anchored span, so even a
        // zero-length window leaves a bar one unit wide.
        sizeDelta.x = 1;
        rt.sizeDelta = sizeDelta;
    }
}
