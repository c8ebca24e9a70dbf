/*
 * Keeps this object positioned at a target's position plus a world-space offset in each
 * LateUpdate. The component enables itself only while a target is set, and disables itself if the
 * target becomes null.
 */
using UnityEngine;

public class TargetAnchor : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private Vector3 targetOffset;

    private Camera targetCamera;
    private Transform cachedTransform;

    public Transform Target
    {
        get => target;
        set
        {
            target = value;
            enabled = null != target;
        }
    }

    public Vector3 TargetOffset
    {
        get => targetOffset;
        set => targetOffset = value;
    }

    private void Awake()
    {
        cachedTransform = transform;

        enabled = null != target;
    }

    private void LateUpdate()
    {
        // Also covers a destroyed target, since Unity objects compare equal to null once
        // destroyed.
        if (null == target)
        {
            enabled = false;
            return;
        }

        cachedTransform.position = target.position + targetOffset;
    }

    public void SetTarget(Transform target)
    {
        SetTarget(target, Vector3.zero);
    }

    public void SetTarget(Transform target, Vector3 targetOffset)
    {
        this.target = target;
        this.targetOffset = targetOffset;
        enabled = null != target;
    }

    [ContextMenu("OutputOffset")]
    public void OutputOffset()
    {
        // Logs the offset converted into the target's local directions, ignoring scale; it needs a
        // target to be set.
        Debug.Log(target.InverseTransformDirection(targetOffset), this);
    }
}
