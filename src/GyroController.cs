using UnityEngine;

/// <summary>
/// While enabled, turns this transform with the device gyroscope's attitude.
/// </summary>
public class GyroController : MonoBehaviour {

	void Start () {
		Input.gyro.enabled = true;
	}

	void Update () {
		// The gyroscope reports a right-handed attitude; negating z and w makes it left-handed. The
		// 90° pitch makes a device held upright look at the horizon (lying flat, it looks down).
		Quaternion att = Input.gyro.attitude;
		transform.localRotation = Quaternion.Euler(90, 0, 0) * new Quaternion(att.x, att.y, -att.z, -att.w);
	}
}
