using UnityEngine;

/// <summary>
/// A particle effect emitter that tracks an individual particle system's "alive" status. This is used when a particle
/// effect is composed of several differne ParticleSystem objects.
/// </summary>
public class ComplexParticleEmit : BaseParticleEmit
{
    /// <summary>
    /// AN array of particle system objects to track.
    /// </summary>
    [SerializeField] private ParticleSystem[] particleSystems;

    /// <summary>
    /// Triggored when the effect is started.
    /// </summary>
    protected override void Emit()
    {
        //If the list was not initialized, get all child particle systems.
        if (null == particleSystems || 0 == particleSystems.Length)
        {
            // Filled once and cached. GetComponentsInChildren also includes a ParticleSystem on
            // this object itself.
            particleSystems = GetComponentsInChildren<ParticleSystem>();
        }

        foreach (ParticleSystem ps in particleSystems)
        {
            // true also plays child systems of each entry.
            ps.Play( true );
        }
    }

    /// <summary>
    /// Checks if the fx has further durability based on the tracked particle effects.
    /// </summary>
    /// <returns>false if the fx should be returned to object pool.</returns>
    protected override bool Active()
    {
        if (null == particleSystems)
        {
            return false;
        }

        // The effect stays active while any tracked system or any of its sub-emitters is alive. An
        // empty array counts as finished.
        foreach (ParticleSystem ps in particleSystems)
        {
            if (ps.IsAlive())
            {
                return true;
            }
            
            for (int i = 0; i < ps.subEmitters.subEmittersCount; i++)
            {
                if (ps.subEmitters.GetSubEmitterSystem( i ).IsAlive())
                {
                    return true;
                }
            }
        }

        return false;
    }
}
