/*
 * Plays a random clip after each silence of random length, once an initial delay has run out,
 * optionally playing a named animation and then a random idle.
 */
using UnityEngine;

public class AudioRepeat : MonoBehaviour {

	public float 	delay;
	public string	animToPlay;
	
	public AudioClip[]	clips;
	/// <summary>
	/// The first countdown is 3 seconds; later ones are drawn between minRange and maxRange.
	/// </summary>
	private float 	timeToNoise = 3;
	public float 	minRange = 2;
	public float 	maxRange = 5;
	
	void Update () {
		if ( delay > 0 ) {
			delay -= Time.deltaTime;
		} else if ( GetComponent<AudioSource>().isPlaying == false ) {
			timeToNoise -= Time.deltaTime;
			if ( timeToNoise <= 0 ) {
				if ( clips.Length > 0 ) {
					GetComponent<AudioSource>().clip = clips[Random.Range(0,clips.Length)];
				}
				if ( animToPlay != string.Empty ) {
					GetComponent<Animation>().Play(animToPlay);
					// Integer Random.Range excludes 4, so one of idle_1 to idle_3 is queued.
					GetComponent<Animation>().CrossFadeQueued("idle_" + Random.Range(1,4));
				}
				timeToNoise = Random.Range( minRange, maxRange );
				GetComponent<AudioSource>().Play();
			}
		}
	}
}
