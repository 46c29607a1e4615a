using UnityEngine;

/// <summary>
/// The golf ball. Hills lend it their physics material; water puts it back at its start.
/// </summary>
public class BallScript : MonoBehaviour {

	private PhysicMaterial ownMaterial;
	private Vector3 startPos;

	void Awake () {
		ownMaterial = GetComponent<Collider>().sharedMaterial;
		startPos = transform.position;
	}

	public void onHill (bool _onHill, PhysicMaterial _hillMaterial) {
		GetComponent<Collider>().sharedMaterial = _onHill ? _hillMaterial : ownMaterial;
	}

	public void victory () {
		StopBall();
	}

	public void fallout () {
		transform.position = startPos;
		StopBall();
	}

	void StopBall () {
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
}
