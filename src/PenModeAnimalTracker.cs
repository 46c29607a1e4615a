/*
 * Links a Vuforia image target to the pen controller: status changes from the TrackableBehaviour
 * on the same object become found or lost calls, which report this tracker's creature to
 * EnterPenMenus and PenModeController. The forceOn and forceOff flags run the same paths once from
 * the Inspector.
 */
using UnityEngine;
using Vuforia;

public class PenModeAnimalTracker : MonoBehaviour, ITrackableEventHandler {
	public EnterPenMenus enterPenMenus;
	public PenModeController penModeController;
	public PenModeController.SelectedPenCreature myCreatureType;
	public PenParent myPen;
	public bool forceOn;
	public bool forceOff;

	private bool isTracking;

	void Start () {
		var trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour!=null) {
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}
	
	void Update () {
		if (forceOn) {
			OnTrackingFound();
		}
		if (forceOff) {
			OnTrackingLost();
		}
		forceOn = forceOff = false;
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
		// DETECTED, TRACKED and EXTENDED_TRACKED all count as found; any other status counts as
		// lost.
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}

	/// <summary>
	/// Replays a found event for a marker still in view, so EnterPen in AR can show the pen without
	/// waiting for a new status change.
	/// </summary>
	public void UpdateTracking() {
		if (isTracking) {
			OnTrackingFound();
		}
	}

	void OnTrackingFound() {
		isTracking = true;
		//We found our pen in VR mode.. :(
		if (PenModeController.interactionType == PenModeController.InteractionType.VR && penModeController.penMode == PenModeController.PenMode.Pens) return;
		enterPenMenus.TrackingAnimal(myCreatureType);
		penModeController.FoundTracker(this);
	}

	void OnTrackingLost() {
		isTracking = false;
		// Only the marker whose pen is shown hides it.
		if (myCreatureType == PenModeController.selectedCreature) penModeController.LostTracker();
	}
}
