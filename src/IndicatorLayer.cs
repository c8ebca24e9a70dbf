/*
 * Hands out and reclaims indicators from one pool per indicator type, built in Awake from the
 * prefab list, and tracks the active ones. GetIndicator loads an indicator, links it back to this
 * layer, points it at the camera and its target, and records it. ReturnIndicator clears the
 * callback and unloads the indicator. Each LateUpdate sorts the active indicators by priority and
 * camera distance and sets sibling order to match, and zoom changes scale the whole layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Audio;
using ObleDor.Data;

/// <summary>
/// Layer that managers indicator behaviours and manages calling customized click responses
/// </summary>
public class IndicatorLayer : MonoBehaviour
{
    public const string ScanIndicatorType = "scan";
    public const string SpillIndicatorType = "spill";
    public const string SalesFloorTaskIndicatorType = "salesFloorTask";
    public const string SlippedIndicator = "slipped";

    /// <summary>
    /// Squared distances within 0.1 of each other count as equal in DistanceSort.
    /// </summary>
    private const float Min = 0.1f;
    private const float MinN = -0.1f;

    [SerializeField] private float scaleCutoff = 0.25f;
    [SerializeField] private float maxScale = 1.75f;
    [SerializeField] private Camera worldCamera = null;
    [SerializeField] private Indicator[] indicators = null;

    private Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();
    private List<Indicator> activeIndicators = new List<Indicator>(20);
    private ObjectPool tenFootPool;

    private void Awake()
    {
        foreach (var indicator in indicators)
        {
            // Each prefab needs a distinct IndicatorType, because Dictionary.Add throws on a
            // duplicate key.
            pools.Add(indicator.IndicatorType, new ObjectPool(indicator.gameObject));
        }
    }

    private IEnumerator Start()
    {
        while (!GameSceneManager.IsActive)
        {
            yield return null;
        }

        yield return null;

        var camera = GameSceneManager.Instance.CameraControls;

        camera.onZoomFactor += OnZoom;
        // Applies the current zoom once, so the scale is right before any zoom event arrives.
        OnZoom(camera.ZoomFacter);
    }

    private void LateUpdate()
    {
        // update distance calcs
        var camPos = worldCamera.transform.position;
        foreach (var indicator in activeIndicators)
        {
            indicator.cameraDistanceSq = MathUtil.DistanceSq(indicator.CachedTransform.position, camPos);
        }

        // In Unity UI later siblings draw on top, so this order puts far indicators first and
        // high-priority ones last.
        activeIndicators.Sort(DistanceSort);
        for (int i = 0; i < activeIndicators.Count; i++)
        {
            activeIndicators[i].CachedTransform.SetSiblingIndex(i);
        }
    }

    private static int DistanceSort(Indicator a, Indicator b)
    {
        // High-priority indicators sort after normal ones, whatever their distance.
        if (a.HighPriority != b.HighPriority)
        {
            if (a.HighPriority)
                return 1;
            else if (b.HighPriority)
                return -1;
        }

        // Sorts in descending distance; e.g. a at 4 and b at 9 makes CompareTo return 1, which
        // places a after b, so nearer indicators come later and draw in front.
        var diff = b.cameraDistanceSq - a.cameraDistanceSq;
        if (diff > MinN && diff < Min)
            return 0;
        return b.cameraDistanceSq.CompareTo(a.cameraDistanceSq);
    }

    public void ReturnIndicator(Indicator indicator)
    {
        if (null == indicator)
            return;
        indicator.onClicked = null;
        if (pools.TryGetValue(indicator.IndicatorType, out var pool))
        {
            pool.Unload(indicator);
            activeIndicators.Remove(indicator);
        }
    }

    public Indicator GetIndicator(string indicatorType, Transform target, Vector3 targetOffset, Action onClicked)
    {
        var ret = (Indicator) null;
        if (pools.TryGetValue(indicatorType, out var pool))
        {
            ret = pool.Load<Indicator>();
            ret.Init(this);
            ret.faceTarget = worldCamera.transform;
            ret.transform.SetParent(transform, false);
            ret.onClicked += onClicked;
            
            if (null != ret.TargetAnchor)
            {
                // The offset is given in the target's local space and is turned into a world
                // direction here.
                ret.TargetAnchor.SetTarget(target, target.TransformDirection(targetOffset));
            }

            activeIndicators.Add(ret);

            AudioManager.PlayAudio(ret.SpawnSfx);
        }
        return ret;
    }

    private void OnZoom(float zoomFactor)
    {
        var scale = 1.0f;
        if (zoomFactor > scaleCutoff)
        {
            // Zoom factors up to scaleCutoff keep scale 1, and above it the scale rises linearly
            // to maxScale at 1; e.g. with 0.25 and 1.75, a factor of 0.625 gives t 0.5 and scale
            // 1.375.
            var t = Mathf.InverseLerp(scaleCutoff, 1.0f, zoomFactor);
            scale = Mathf.Lerp(1.0f, maxScale, t);
        }
        transform.localScale = Vector3.one * scale;
    }
}
