using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Base class for all effect classes. This class is leveraged to manage object pool as well as GameObject instantiate.
/// </summary>
public abstract class BaseFx : ScriptableObject
{
    //Orientation enum - used to determine the effects rotation relative to the surface it is attached to.
    public enum Orientation
    {
        None,
        SurfaceNormal,
        InverseSourceNormal,
        WorldUp,
        WorldDown,
        FaceSource,
        FaceSourceInverse
    };

    public enum OrientationAxis
    {
        Forward,
        Up
    }

    /// <summary>
    /// should the fx be retain a parent after spawning.
    /// </summary>
    [SerializeField] protected bool parentFx = false;

    /// <summary>
    /// the orientation the fx should be.
    /// </summary>
    [SerializeField] protected Orientation orientation = Orientation.None;

    /// <summary>
    /// the axis the fx should be oriented on.
    /// </summary>
    [SerializeField] protected OrientationAxis orientationAxis = OrientationAxis.Forward;

    [SerializeField] protected bool isPooled = true;
    /// <summary>
    /// A positive limit selects the capped CirclePoolManager in Get and Remove. Zero or below, the
    /// default -1, uses the uncapped GameObjectPool.
    /// </summary>
    [SerializeField] protected int limit = -1;

    public abstract void Play(FxPlaybackInfo playbackInfo);

    /// <summary>
    /// Helper for setting the position of the fx
    /// </summary>
    /// <param name="t">transform of fx</param>
    /// <param name="p">parent transform </param>
    /// <param name="localPosition">position to apply relative to the parent</param>
    protected void SetPosition(Transform t, Transform p, Vector3 localPosition)
    {
        // With parentFx the effect stays attached and follows the parent. Otherwise its world
        // position is computed once and it stays there.
        if (parentFx)
        {
            // worldPositionStays is false, so the object keeps its local values and localPosition
            // is set right after.
            t.SetParent( p, false );
            t.localPosition = localPosition;
        }
        else
        {
            t.position = p.TransformPoint( localPosition );
        }
    }

    /// <summary>
    /// Returns the given direction reversed.
    /// </summary>
    protected Vector3 InverseDirection(Vector3 direction)
    {
        return -1.0f * direction;
    }

    /// <summary>
    /// Helper for setting the rotation of an fx
    /// </summary>
    /// <param name="t">the Transform element of the fx</param>
    /// <param name="orientation">the orientation of the fx</param>
    /// <param name="orientationAxis">the axis on which the fx's forward should be facing</param>
    /// <param name="playbackInfo">this plabackinfo matching the currently played fx</param>
    protected void SetOrientation(Transform t, Orientation orientation, OrientationAxis orientationAxis, FxPlaybackInfo playbackInfo)
    {
        // None leaves the current rotation untouched.
        if (Orientation.None == orientation)
            return;

        Vector3 forward = Vector3.forward;

        switch (orientation)
        {
            case Orientation.SurfaceNormal:
                forward = playbackInfo.interactSurfaceNormal;
                break;

            case Orientation.InverseSourceNormal:
                forward = InverseDirection( playbackInfo.interactSurfaceNormal );
                break;
            case Orientation.WorldUp:
                forward = Vector3.up;
                break;
            case Orientation.WorldDown:
                forward = Vector3.down;
                break;
            case Orientation.FaceSource:
                t.rotation = Quaternion.LookRotation( playbackInfo.interactSurfaceNormal );
                return;
            case Orientation.FaceSourceInverse:
                t.rotation = Quaternion.LookRotation( InverseDirection( playbackInfo.interactSurfaceNormal ) );
                return;
        }

        switch (orientationAxis)
        {
            case OrientationAxis.Forward:
                t.forward = forward;
                break;
            case OrientationAxis.Up:
                // With Up the chosen direction becomes the transform's up, for effects authored to
                // point along local Y.
                t.up = forward;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gets an FX gameobject dependant on the chosen instantiation type.
    /// </summary>
    /// <param name="prefab">the prefab from which we will create the effect</param>
    /// <returns>the instantiated gameobject</returns>
    protected GameObject Get(GameObject prefab)
    {
        // Get and Remove make the same isPooled and limit choice, so an object goes back to the
        // pool it came from.
        if (isPooled)
        {
            if (limit > 0)
            {
                return Singleton<CirclePoolManager>.Instance.Load(prefab, limit);
            }
            return Singleton<GameObjectPool>.Instance.Load(prefab);
        }
        return Object.Instantiate( prefab );
    }

    /// <summary>
    /// A generic GameObject reter
    /// </summary>
    /// <typeparam name="T">Type of MonoBehaviour</typeparam>
    /// <param name="prefab">the GameObject referenc</param>
    /// <returns>the Instantiated MonoBehaviour</returns>
    protected T Get<T>(GameObject prefab) where T : MonoBehaviour
    {
        GameObject go = Get( prefab );
        // Returns null when no object was produced. Otherwise it can still be null if the prefab
        // lacks a T.
        return null == go ? null : go.GetComponent<T>();
    }

    /// <summary>
    /// A generic MonoBehaviour getter.
    /// </summary>
    /// <typeparam name="T">The type of MonoBehaviour</typeparam>
    /// <param name="prefab">MonoBehaviour to cast as extension for prefab.</param>
    /// <returns>The instantiated MonoBehaviour</returns>
    protected T Get<T>(T prefab) where T : MonoBehaviour
    {
        GameObject go = Get( prefab.gameObject );
        return null == go ? null : go.GetComponent<T>();
    }

    /// <summary>
    /// Removes a GameObject after a defined lifetime.
    /// </summary>
    /// <param name="go">the instantiated gameobject</param>
    /// <param name="lifeTime">the time until the object is removed</param>
    protected void Remove(GameObject go, float lifeTime)
    {
        // A lifetime at or below float.Epsilon, including -1, schedules nothing, and the object
        // stays in the world.
        if (lifeTime > float.Epsilon)
        {
            if (isPooled)
            {
                if (limit > 0)
                {
                    Singleton<CirclePoolManager>.Instance.Return( go, lifeTime );
                }
                else
                {
                    Singleton<GameObjectPool>.Instance.Return( go, lifeTime );
                }
            }
            else
            {
                Object.Destroy( go, lifeTime );
            }
        }
    }
}
