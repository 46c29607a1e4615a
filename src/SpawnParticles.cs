/*
 * Spawns short-lived particle effects with a randomised sound. Start adds an AudioSource that
 * Spawn depends on. Each Spawn places the chosen prefab at spawnPos, parents it here, restarts
 * that single source with a random clip, pitch and volume, and removes the effect after 2 seconds.
 */
using UnityEngine;

public class SpawnParticles : MonoBehaviour {

    public Transform spawnPos;
    public GameObject[] particles;
    public AudioClip[] sounds;

	void Start ()
    {        
        // Spawn reads this component back on every call, so it must exist before Spawn runs.
        gameObject.AddComponent<AudioSource>();
    }
	
    public void Spawn( int _index )
    {
        GameObject particle = Instantiate( particles[ _index ], spawnPos.transform.position, Quaternion.identity );
        particle.transform.parent = transform;
        // There is one shared source, so stopping it cuts off the previous sound before the new
        // one plays.
        gameObject.GetComponent<AudioSource>().Stop();
        // The integer Random.Range excludes sounds.Length, so any clip can be chosen.
        gameObject.GetComponent<AudioSource>().clip = sounds[ Random.Range( 0, sounds.Length ) ];
        
		gameObject.GetComponent<AudioSource>().pitch = Random.Range( 0.85f, 1.15f );
		gameObject.GetComponent<AudioSource>().volume = Random.Range( 0.15f, 0.25f );
		
		gameObject.GetComponent<AudioSource>().Play();
        Destroy( particle, 2.0f );
    }
}
