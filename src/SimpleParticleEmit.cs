/*
 * Emits by playing a particle system together with its children and counts as active while any of
 * them is still alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SimpleParticleEmit : BaseParticleEmit
{
	[SerializeField, HideInInspector] private ParticleSystem ps;

	private void OnValidate()
	{
		if (null == ps)
			ps = GetComponent<ParticleSystem>();
	}

	protected override void Emit()
	{
		ps.Play(true);
	}

	protected override bool Active()
	{
		return ps.IsAlive();
	}
}
