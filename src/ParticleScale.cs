/*
 * Scales the start size and start speed of the ParticleSystem on the same object by a fraction;
 * the particle property looks the component up once and caches it.
 */
using UnityEngine;

public class ParticleScale : MonoBehaviour
{
	private ParticleSystem _particle;
	public float scaleStep = 0.1f;
	
	public ParticleSystem particle
	{
		get
		{
			if (_particle == null)
			{
				_particle = GetComponent<ParticleSystem>();
			}
			return _particle;
		}
	}
	
	public void UpdateScale (float mod)
	{
		if (particle == null)
		{
			return;
		}
		
		// With mod 0.1, a size of 2 becomes 2.2; ReduceScale(0.1) then gives 1.98, not 2.
		particle.startSize += particle.startSize * mod;
		particle.startSpeed += particle.startSpeed * mod;
	  }
	
	public void ReduceScale (float mod)
	{
		if (particle == null)
		{
			return;
		}
		
		particle.startSize -= particle.startSize * mod;
		particle.startSpeed -= particle.startSpeed * mod;
	}
}
