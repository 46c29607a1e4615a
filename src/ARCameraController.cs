using UnityEngine;
using Vuforia;

/// <summary>
/// The AR camera's extras: the depth object that hides the camera feed, night vision, and the
/// choice of front or back device camera.
/// </summary>
public class ARCameraController : MonoBehaviour {
	public static ARCameraController i;

	public GameObject arDepth;
	public GameObject nightVision;

	void Awake () {
		i = this;
	}

	public void ToggleARDepth (bool on) {
		arDepth.SetActive(on);
	}

	public void ToggleNightVision (bool on) {
		nightVision.SetActive(on);
	}

	/// <summary>
	/// Restarts the device camera facing front or back.
	/// </summary>
	public void ToggleFrontCam (bool front) {
		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();
		CameraDevice.Instance.Init(front ? CameraDevice.CameraDirection.CAMERA_FRONT : CameraDevice.CameraDirection.CAMERA_BACK);
		CameraDevice.Instance.Start();
	}
}
