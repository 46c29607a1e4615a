/*
 * Plays a stomp whose volume depends on how near stompDistance is to this object, and spawns a
 * short-lived copy of the chosen foot's particles.
 */
using UnityEngine;

public class PenDinoFootstepsEasterEgg : MonoBehaviour
{
	public Transform stompDistance;
	float maxDistance;
	
	public GameObject leftFootParticles;
	public GameObject rightFootParticles;

	void Awake()
	{
		maxDistance = Vector3.Distance(stompDistance.position, transform.position);
	}

	public void Stomp(int _leftFoot)
	{
		// maxDistance is the gap measured in Awake. At zero distance the volume is 0.6, and at
		// half the gap it is 0.3; Lerp clamps t, so beyond maxDistance it stays 0.
		GetComponent<AudioSource>().volume = Mathf.Lerp(0f, .6f, 1-Vector3.Distance(stompDistance.position, transform.position)/maxDistance);
		GetComponent<AudioSource>().Play();
		
		// 0 picks the left foot, and any other value picks the right.
		GameObject particleObject = _leftFoot == 0 ? leftFootParticles : rightFootParticles;
		GameObject particles = Instantiate(particleObject, particleObject.transform.position, Quaternion.identity);
		particles.SetActive(true);
		Destroy(particles, 2f);
	}
}
