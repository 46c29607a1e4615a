/*
 * Overwrites global physics gravity on Start with the inspector vector, default -79 on Y.
 */
using UnityEngine;

public class SetGravity : MonoBehaviour {
	public Vector3 gravity = new Vector3 (0,-79,0);
	void Start () {
		Physics.gravity = gravity;
	}
}
