/*
 * Carries where an effect should play: a parent transform, a contact point in that parent's local
 * space, and a surface normal. The shorter constructors put the point at the parent's origin and
 * take the parent's world forward as the normal.
 */
using UnityEngine;

public class FxPlaybackInfo
{
    public Transform parentTransform;

    public Vector3 localContactPosition;
    public Vector3 interactSurfaceNormal;

    public FxPlaybackInfo(Transform parentTransform)
    {
        this.parentTransform = parentTransform;
        this.localContactPosition = Vector3.zero;
        this.interactSurfaceNormal = parentTransform.forward;
    }

    public FxPlaybackInfo(Transform parentTransform, Vector3 localPosition)
    {
        this.parentTransform = parentTransform;
        this.localContactPosition = localPosition;
        this.interactSurfaceNormal = parentTransform.forward;
    }

    public FxPlaybackInfo(Transform parent, Vector3 localContactPosition, Vector3 interactSurfaceNormal)
    {
        this.parentTransform = parent;
        this.localContactPosition = localContactPosition;
        this.interactSurfaceNormal = interactSurfaceNormal;
    }
}
