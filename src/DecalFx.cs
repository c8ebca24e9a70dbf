using UnityEngine;

/// <summary>
/// An fx for placing a persistant decal somewhere in the world, like a splatter on a wall. These have a customizable
/// life, with -1 life being permanent, as well as a customizable rotation and scale. Note that these can produce
/// graphics lag with many pooled decals persisting in the world at once, too many of which could be visible at a time. 
/// </summary>
[CreateAssetMenu(menuName = "FX/Decal", fileName = "decalFx")]
public class DecalFx : BaseFx
{
    /// <summary>
    /// Offset for when decal is created that offsets it slightly off the surface so it isn't clipping.
    /// </summary>
    private const float Offset = 0.01f;

    /// <summary>
    /// The object to place in the game world as a decal.
    /// </summary>
    [SerializeField] private GameObject[] decals;

    /// <summary>
    /// Random rotation range for the decal.
    /// </summary>
    [SerializeField] private Vector2 rotation = Vector2.zero;

    /// <summary>
    /// Random scale range for the decal.
    /// </summary>
    [SerializeField] private Vector2 scale = Vector2.one;

    /// <summary>
    /// How long the decal should remain in world before removal. -1 Is forever.
    /// </summary>
    [SerializeField] private float lifetime = -1;

    /// <summary>
    /// Spawns the fx.
    /// </summary>
    /// <param name="playbackInfo">Determines spawn location</param>
    public override void Play(FxPlaybackInfo playbackInfo)
    {
        // Random.Range with ints excludes the maximum, so any index from 0 to Length - 1 can be
        // chosen. The array needs at least one entry, and a null entry plays nothing.
        GameObject decalToPlay = decals[Random.Range( 0, decals.Length )];
        if (null != decalToPlay)
        {
            GameObject go = Get( decalToPlay );
            Transform t = go.transform;
            
            // The offset is 0.01 along the surface normal. With a normal of (0, 1, 0) the decal
            // sits 0.01 above the contact point.
            SetPosition( t, playbackInfo.parentTransform,
                playbackInfo.localContactPosition + playbackInfo.interactSurfaceNormal * Offset );
            
            SetOrientation( t, orientation, orientationAxis, playbackInfo );

            // The random spin is applied after orienting and turns around the axis that was aimed:
            // local Z for Forward, local Y for Up.
            switch (orientationAxis)
            {
                case OrientationAxis.Forward:
                    t.Rotate( 0.0f, 0.0f, Random.Range( rotation.x, rotation.y ) );
                    break;
                case OrientationAxis.Up:
                    t.Rotate( 0.0f, Random.Range( rotation.x, rotation.y ), 0.0f );
                    break;
            }
            
            // Scale is uniform on all axes. With scale (0.8, 1.2), s is between 0.8 and 1.2.
            float s = Random.Range( scale.x, scale.y );
            t.localScale = s * Vector3.one;

            // With the default lifetime of -1 Remove schedules nothing, so the decal persists.
            Remove( go, lifetime );
        }
    }
}
