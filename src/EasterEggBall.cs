/*
 * Launches a physics ball toward a goal object when clicked. It either sets a Rigidbody velocity
 * from projectile motion or, in lerp mode, moves the ball along an arc in a coroutine and then
 * hands it back to physics. When the ball enters the goal's trigger, cheer and goal sounds play.
 * In non-lerp mode with resetPosition set, the trigger also launches the ball back toward
 * resetBallPosition; lerp mode does its own return after a one-second wait. Every sound goes
 * through the one AudioSource on this object, so a new clip cuts off the one playing.
 */
using UnityEngine;
using System.Collections;

public class EasterEggBall : MonoBehaviour
{
	public float elevationAngle = 30;
	public bool resetPosition = true;
	public AudioClip touchSound, cheerSound, goalSound;
	public GameObject targetGoal;
	public Transform resetBallPosition;
	public bool lerpAnimation;
	public float lerpTrajectoryHeight = 5.0f, lerpSpeed = 1.0f;

	public void OnClick()
	{
		this.PlaySound(touchSound);

		if (lerpAnimation)
		{
			StartCoroutine(LerpingPosition());
		} else {
			this.GetComponent<Rigidbody>().velocity = this.BallisticsVelocity(targetGoal.transform.position, elevationAngle);
		}
	}

	IEnumerator LerpingPosition()
	{
		this.GetComponent<Rigidbody> ().isKinematic = true;

		Vector3 startPosition = transform.position;
		Vector3 endPosition = targetGoal.transform.position;

		// Flight time is distance times lerpSpeed, so a larger lerpSpeed makes the flight slower:
		// 10 units at lerpSpeed 1 take 10 seconds.
		float tweenTime = Vector3.Distance (startPosition, endPosition) * lerpSpeed;
		float totalTweenTime = tweenTime;

		Vector3 direction = Vector3.zero;

		while (tweenTime > 0)
		{
			tweenTime -= Time.deltaTime;

			Vector3 newPosition = Vector3.Lerp (startPosition, endPosition, (1-tweenTime/totalTweenTime));

			// The sine of progress times pi adds a hump that is zero at both ends and reaches
			// lerpTrajectoryHeight at the midpoint.
			newPosition.y += lerpTrajectoryHeight * Mathf.Sin (Mathf.Clamp01 (1 - tweenTime/totalTweenTime) * Mathf.PI);

			direction = newPosition - transform.position;

			transform.position = newPosition;

			yield return null;
		}

		this.GetComponent<Rigidbody> ().isKinematic = false;

		yield return null;

		// The last frame's position step, not divided by frame time, becomes the velocity, so the
		// ball keeps drifting roughly along the arc's final direction.
		this.GetComponent<Rigidbody> ().velocity = direction;
			
		yield return new WaitForSeconds (1);

		if (resetPosition)
		{
			this.GetComponent<Rigidbody> ().velocity = this.BallisticsVelocity(resetBallPosition.position, elevationAngle);
		}
	}
	
	Vector3 BallisticsVelocity(Vector3 _targetPosition, float _elevationAngle)
	{
		Vector3 direction = _targetPosition - transform.position;

		float y = direction.y;
		direction.y = 0;
		float x = direction.magnitude;
		float angle_rads = _elevationAngle * Mathf.Deg2Rad;    
		// The direction's vertical part is rebuilt so the launch vector rises at the elevation
		// angle over the horizontal distance.
		direction.y = x * Mathf.Tan(angle_rads);
		x += y / Mathf.Tan(angle_rads);
		
		// This is the range formula R = v² sin(2θ) / g solved for v, with the range adjusted for
		// height difference: a range of 10 at 45 degrees with gravity 9.81 gives v ≈ 9.9.
		float velocity = Mathf.Sqrt(x * Physics.gravity.magnitude / Mathf.Sin(2 * angle_rads));
		
		return velocity * direction.normalized;
	}

	void OnTriggerEnter(Collider _col)
	{
		if (_col == targetGoal.GetComponent<Collider>())
		{
			if (resetPosition && !lerpAnimation)
			{
				this.GetComponent<Rigidbody> ().velocity = this.BallisticsVelocity(resetBallPosition.position, elevationAngle);
			}

			this.PlaySound(cheerSound);

			if (goalSound != null) {
				NGUITools.PlaySound (goalSound, 1f);
			}
		}
	}

	void PlaySound(AudioClip _clip)
	{
		this.GetComponent<AudioSource> ().Stop ();
		this.GetComponent<AudioSource> ().clip = _clip;
		this.GetComponent<AudioSource> ().Play ();
	}
}
