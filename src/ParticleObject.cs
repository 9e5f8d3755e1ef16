using UnityEngine;

/// <summary>
/// An effect object: plays every particle system on it and under it.
/// </summary>
public class ParticleObject : MonoBehaviour
{
	public void PlayEffect()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Play();
		}
	}
}
