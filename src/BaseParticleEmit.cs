using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Abstract super for setting a Particle.
/// </summary>
public abstract class BaseParticleEmit : MonoBehaviour
{
    /// <summary>
    /// Called whenever a fx is spawned - starts the particle.
    /// </summary>
    protected abstract void Emit();

    /// <summary>
    /// Checks if the fx requires attention.
    /// </summary>
    /// <returns>false if the fx should be returned to object pool.</returns>
    protected abstract bool Active();

    /// <summary>
    /// Triggered when the game object is activated.
    /// </summary>
    private void OnEnable()
    {
        // Runs on every activation, so a pooled object replays its particles each time it is
        // reused.
        Emit();
    }

    /// <summary>
    /// Triggered once per frame.
    /// </summary>
    private void Update()
    {
        // Checked every frame. Once inactive the object is unloaded to GameObjectPool, whichever
        // pool supplied it.
        if (!Active())
        {
            Singleton<GameObjectPool>.Instance.Unload( gameObject );
        }
    }
}
