using UnityEngine;
using Vuforia;

/// <summary>
/// A tracked card in toy mode. Found and lost go to the scene controller; its content shows while
/// tracked, and a tap opens the viewer on its node.
/// </summary>
public class ToySceneCard : MonoBehaviour, ITrackableEventHandler {
	public DataNode myDataNode;
	public GameObject myContent;

	private bool isTracking;

	void Start () {
		// Content stays hidden until the card is first found.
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
	public void UpdateTracking () {
		myContent.SetActive(isTracking);
	}

	public void OnTap () {
		Viewer.SetNode(myDataNode);
	}
}
