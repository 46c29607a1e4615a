/*
 * Snaps the object's scale up to maxScale at random intervals from a coroutine started on enable,
 * and Update shrinks it back toward one each frame.
 */
using UnityEngine;
using System.Collections;

public class RandomPulses : MonoBehaviour
{
	public float maxScale = 1.1f;
	public float minTimeBetween = .5f;
	public float maxTimeBetween = 2f;
	public float scaleSpeed = 1;

	void OnEnable()
	{
		StartCoroutine(Pulse());
	}

	IEnumerator Pulse()
	{
		while (true)
		{
			transform.localScale = Vector3.one * maxScale;
			yield return new WaitForSeconds(Random.Range(minTimeBetween, maxTimeBetween));
		}
	}

	void Update()
	{
		// Only x is checked, so a maxScale at or below 1 is never undone.
		if (transform.localScale.x > 1)
			transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, Time.deltaTime * scaleSpeed);
	}
}
