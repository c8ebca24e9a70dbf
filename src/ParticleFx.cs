using UnityEngine;
using ObleDor.Data;

/// <summary>
/// An fx for a particle effect. This allows the particle effect to be pooled and parented. Note that "parentFx" will
/// always parent the particle effect when using it without an object pool.
/// </summary>
[CreateAssetMenu(menuName = "FX/Particle", fileName = "particleFx")]
public class ParticleFx : BaseFx
{
    /// <summary>
    /// The ParticleSystem to instantiate to play this fx.
    /// </summary>
    [SerializeField] protected BaseParticleEmit particleFx;

    /// <summary>
    /// Spawns the fx.
    /// </summary>
    /// <param name="playbackInfo">Determines spawn location</param>
    public override void Play(FxPlaybackInfo playbackInfo)
    {
        // Enabling the emitter starts it through OnEnable. No Remove is scheduled here because the
        // emitter unloads itself once its particles finish.
        BaseParticleEmit go = Get( particleFx );
        SetPosition( go.transform, playbackInfo.parentTransform, playbackInfo.localContactPosition );
        SetOrientation( go.transform, orientation, orientationAxis, playbackInfo );
    }
}
