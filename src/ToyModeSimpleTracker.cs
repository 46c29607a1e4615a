using UnityEngine;
using Vuforia;

/// <summary>
/// A plain tracked target in toy mode. Found and lost go to the scene controller; its children show
/// while tracked.
/// </summary>
public class ToyModeSimpleTracker : MonoBehaviour, ITrackableEventHandler {

	protected bool isTracking;

	void Start () {
		// Children stay hidden until the target is first found.
		UpdateTracking();

		var trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour!=null) {
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}

	void OnTrackingFound () {
		isTracking = true;
		ToySceneController.i.FoundTracker(gameObject);
		UpdateTracking();
	}

	void OnTrackingLost () {
		isTracking = false;
		ToySceneController.i.LostTracker(gameObject);
		UpdateTracking();
	}

	/// <summary>
	/// Also sent by ToySceneController when the x-ray toggles change.
	/// </summary>
	public virtual void UpdateTracking () {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(isTracking);
		}
	}
}
