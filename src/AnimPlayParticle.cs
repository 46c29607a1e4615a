/*
 * Exposes a public method that starts the assigned particle system playing.
 */
using UnityEngine;

public class AnimPlayParticle : MonoBehaviour{

	public ParticleSystem particleSystem;
	public void PlayParticles()
	{
		particleSystem.Play ();
	}
}
