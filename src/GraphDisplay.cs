/*
 * Draws a line graph of named values inside graphArea, with labels for the range ends and
 * midpoint, a target line and one axis label per value. Reset sets the value range and clears the
 * values; AddValue and AddValues append and mark the graph dirty, and LateUpdate redraws at most
 * once per frame. Refresh maps every value to a point with x and y between 0 and 1, feeds the
 * points to the line renderer and optional vertical point lines, and shows singleDot when only one
 * point exists.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ObleDor.UI;
using UnityEngine.UI.Extensions;

public class GraphDisplay : MonoBehaviour
{
    public class DisplayValue
    {
        public float value;
        public string name;
        
        public DisplayValue() { }

        public DisplayValue(float value, string name)
        {
            this.value = value;
            this.name = name;
        }
    }

    [SerializeField] private TextMeshProUGUI maxValueText = null;
    [SerializeField] private TextMeshProUGUI midValueText = null;
    [SerializeField] private TextMeshProUGUI minValueText = null;

    [SerializeField] private UILineRenderer lineRenderer = null;
    [SerializeField] private RectTransform graphArea = null;
    [SerializeField] private ContentPopulator axisDisplayPopulator = null;
    [SerializeField] private ContentPopulator pointLinePopulator = null;

    [SerializeField] private RectTransform singleDot = null;
    [SerializeField] private RectTransform targetValueLine = null;
    [SerializeField] private TextMeshProUGUI targetValueText = null;
    [SerializeField] private string targetValueFormat = "Target: {0}%";

    private bool isDirty = false;
    private string valueDisplayFormat;
    private float minValue;
    private float maxValue;

    /// <summary>
    /// Values in display order; each becomes one point and one axis label on the next Refresh.
    /// </summary>
    private List<DisplayValue> displayValues = new List<DisplayValue>(10);

    /// <summary>
    /// Batches changes: several AddValue calls in one frame cause a single Refresh.
    /// </summary>
    private void LateUpdate()
    {
        if (isDirty)
        {
            Refresh();
        }
    }

    public void Reset(float minValue, float maxValue, float targetValue, string targetValueDisplay, string valueDisplayFormat)
    {
        this.valueDisplayFormat = valueDisplayFormat;
        this.minValue = minValue;
        this.maxValue = maxValue;

        RefreshValues();
       
        displayValues.Clear();

        if (null != targetValueLine)
        {
            // InverseLerp clamps to 0..1, so a target outside the range sits on the top or bottom
            // edge; e.g. range 0 to 200, target 150 and a 400-high area give y = 0.75 * 400 = 300.
            var targetNormalized = Mathf.InverseLerp(minValue, maxValue, targetValue);
            targetNormalized *= graphArea.rect.height;
            var pos = targetValueLine.anchoredPosition;
            pos.y = targetNormalized;
            targetValueLine.anchoredPosition = pos;
        }

        if (null != targetValueText)
        {
            targetValueText.text = string.Format(targetValueFormat, targetValueDisplay);
        }

        isDirty = true;
    }

    private void RefreshValues()
    {
        if (null != maxValueText)
            maxValueText.text = string.Format(valueDisplayFormat, maxValue);

        if (null != minValueText) 
            minValueText.text = string.Format(valueDisplayFormat, minValue);
        
        if (null != midValueText) 
            midValueText.text = string.Format(valueDisplayFormat, (minValue + maxValue) * 0.5f);
    }

    public void AddValue(DisplayValue value)
    {
        displayValues.Add(value);
        isDirty = true;
    }

    public void AddValues(IEnumerable<DisplayValue> values)
    {
        displayValues.AddRange(values);
        isDirty = true;
    }

    public void Refresh()
    {
        int count = displayValues.Count;

        axisDisplayPopulator.Clear();
        var points = new List<Vector2>(count);

        // With no values, a flat line is drawn along the bottom from x 0 to x 1.
        if (count == 0)
        {
            points.Add(Vector2.zero);
            points.Add(new Vector2(1, 0));
        }
        else if (count == 1)
        {
            var dv = displayValues[0];
            var axisDisplay = axisDisplayPopulator.Get<GraphAxisDisplay>();
            axisDisplay.Display(dv);

            float normalizedY = Mathf.InverseLerp(minValue, maxValue, dv.value);
            // A lone value is centred horizontally.
            points.Add(new Vector2(0.5f, normalizedY));
        }
        else
        {
            // Each value gets an equal slot and sits in its middle: with 4 values the slot is 0.25
            // and x runs 0.125, 0.375, 0.625, 0.875.
            float normalizedX = 1f / count;
            float offsetX = normalizedX * 0.5f;
            
            foreach (var dv in displayValues)
            {
                var axisDisplay = axisDisplayPopulator.Get<GraphAxisDisplay>();
                axisDisplay.Display(dv);

                // Values outside minValue..maxValue are clamped to the bottom or top.
                float normalizedY = Mathf.InverseLerp(minValue, maxValue, dv.value);

                points.Add(new Vector2(offsetX, normalizedY));
                offsetX += normalizedX;
            }
        }

        lineRenderer.Points = points.ToArray();

        if (null != pointLinePopulator)
        {
            pointLinePopulator.Clear();
            
            foreach(var p in points)
            {
                // This local hides the lineRenderer field; each pooled renderer draws one vertical
                // line from bottom to top at the point's x.
                var lineRenderer = pointLinePopulator.Get<UILineRenderer>();
                lineRenderer.Points = new Vector2[] { new Vector2(p.x, 0), new Vector2(p.x, 1) };
            }
        }

        if (null != singleDot)
        {
            // Only the single-value case yields one point; the empty case yields two, so the dot
            // stays hidden.
            if (points.Count == 1)
            {
                singleDot.gameObject.SetActive(true);
                // Scales the normalized point by the graph area size for the anchored position.
                singleDot.anchoredPosition = new Vector2(points[0].x * graphArea.rect.width, points[0].y * graphArea.rect.height);
            }
            else
            {
                singleDot.gameObject.SetActive(false);
            }
        }

        isDirty = false;
    }
}
