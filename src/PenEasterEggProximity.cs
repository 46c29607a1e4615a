/*
 * Fades in an audio source and particle emission while this object is within distanceToActivate of
 * the active pen's animal, and fades them out when it leaves. The target is read once in Start.
 */
using UnityEngine;

public class PenEasterEggProximity : MonoBehaviour
{
	private Transform targetProximity = null;
	public float distanceToActivate = 0f;
	public float maxVolume = 0.6f;
	
	public ParticleSystem[] particlesToEnable = null;
	private bool effectsActive = false;

	void OnEnable()
	{
		ToggleParticles(false);
	}

	void Start()
	{
		targetProximity = PenController.activePen.myAnimal.transform;
	}

	void Update ()
	{
		if(Vector3.Distance(transform.position, targetProximity.position) <= distanceToActivate)
		{
			if(!effectsActive)
			{
				effectsActive = true;
				ToggleParticles(true);
			}
		}
		else
		{
			if(effectsActive)
			{
				effectsActive = false;
				ToggleParticles(false);
			}
		}
		
		// Volume moves at most one unit per second toward maxVolume or zero, so going from 0 to
		// 0.6 takes 0.6 seconds.
		GetComponent<AudioSource>().volume = Mathf.MoveTowards(GetComponent<AudioSource>().volume, (effectsActive ? maxVolume : 0f), Time.deltaTime);
	}

	private void ToggleParticles(bool _on)
	{
		if(particlesToEnable.Length > 0)
		{
			foreach(ParticleSystem ps in particlesToEnable)
			{
				ps.enableEmission = _on;
			}
		}
	}
}
