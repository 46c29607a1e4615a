using UnityEngine;
using Vuforia;

/// <summary>
/// The tracked book cover. Shows one of its items at a time; Next and Last cycle through them.
/// </summary>
public class BookCoverCycle : MonoBehaviour, ITrackableEventHandler {
	public static BookCoverCycle instance;
	public static bool isTracking;

	public GameObject[] items;
	// Parallel to items: true where the item is a platter (it gets the reset button)
	public bool[] isPlatter;

	// Inactive copies of the items as they start, so Show can put a fresh one in place
	GameObject[] templates;
	int index;

	public static bool isTrackingPlatter {
		get { return isTracking && instance.isPlatter[instance.index]; }
	}

	void Awake () {
		instance = this;
		// A cover still tracked when its scene was left sends no lost event
		isTracking = false;
	}

	void Start () {
		templates = new GameObject[items.Length];
		for (int n = 0; n < items.Length; n++) {
			items[n].SetActive(false);
			templates[n] = Instantiate(items[n]) as GameObject;
		}

		TrackableBehaviour trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour != null) {
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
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
		Show();

		if (MainController.i != null) MainController.i.FoundTracker(gameObject);
		if (ToyModeController.instance != null) ToyModeController.instance.TrackingCover(true);
	}

	void OnTrackingLost () {
		isTracking = false;
		foreach (GameObject item in items) {
			item.SetActive(false);
		}

		if (MainController.i != null) MainController.i.LostTracker(gameObject);
		if (ToyModeController.instance != null) ToyModeController.instance.TrackingCover(false);
	}

	public void Next () {
		index = (index + 1) % items.Length;
		Show();
	}

	public void Last () {
		index = (index + items.Length - 1) % items.Length;
		Show();
	}

	/// <summary>
	/// Hides every item and puts a fresh copy of the current one in its place, so its Start and
	/// intro run again.
	/// </summary>
	public void Show () {
		foreach (GameObject item in items) {
			item.SetActive(false);
		}

		items[index] = items[index].ReplaceWith(templates[index]);
	}
}
