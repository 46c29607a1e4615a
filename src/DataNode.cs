using UnityEngine;
using System.Collections.Generic;
using Vuforia;

/// <summary>
/// A page's tracked node: what the viewer shows for it, and the platter and toy that stand on the
/// page while it is tracked.
/// </summary>
public class DataNode : MonoBehaviour, ITrackableEventHandler {
	public string modelPrefab = string.Empty;
	public string scenePrefab = string.Empty;
	public string title = string.Empty;
	public string funFactKey = string.Empty;
	public string videoName = string.Empty;
	public bool hasSkeleton;
	public AudioClip nameAudio;
	public AudioClip audioFunFact;

	public GameObject platter;
	public GameObject toy;

	static List<DataNode> trackedNodes = new List<DataNode>();

	// An inactive copy of the platter as it starts, so RespawnPlatter can put a fresh one in place
	GameObject platterTemplate;
	Quaternion toyRotation;
	Vector3 toyScale;

	/// <summary>
	/// 0 when no node is tracked; otherwise bit 1 is set when a tracked node has a toy and bit 2
	/// when one has a platter (so 1, 2 or 3).
	/// </summary>
	public static int isTracking {
		get {
			int code = 0;
			foreach (DataNode node in trackedNodes) {
				if (node.toy != null) code |= 1;
				if (node.platter != null) code |= 2;
			}
			return code;
		}
	}

	void Awake () {
		if (toy != null) {
			toyRotation = toy.transform.localRotation;
			toyScale = toy.transform.localScale;
		}
	}

	void Start () {
		TrackableBehaviour trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour != null) {
			// Nothing stands on the page until it is found
			ShowObjects(false);
			if (platter != null) {
				platterTemplate = Instantiate(platter) as GameObject;
			}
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
		if (!trackedNodes.Contains(this)) {
			trackedNodes.Add(this);
		}
		// In toy mode the toy mode controller shows its own toy instead
		ShowObjects(ToyModeController.instance == null || !ToyModeController.instance.toysActive);
		SetColliderEnabled(true);

		if (MainController.i != null) MainController.i.FoundTracker(gameObject);
		if (ToyModeController.instance != null) ToyModeController.instance.FoundTracker(this);
	}

	void OnTrackingLost () {
		trackedNodes.Remove(this);
		ShowObjects(false);
		SetColliderEnabled(false);

		if (MainController.i != null) MainController.i.LostTracker(gameObject);
		if (ToyModeController.instance != null) ToyModeController.instance.LostTracker(this);
	}

	void OnDestroy () {
		trackedNodes.Remove(this);
	}

	// A lost page can't be tapped
	void SetColliderEnabled (bool on) {
		Collider c = GetComponent<Collider>();
		if (c != null) c.enabled = on;
	}

	void ShowObjects (bool show) {
		if (platter != null) platter.SetActive(show);
		if (toy != null) toy.SetActive(show);
	}

	/// <summary>
	/// Replaces each tracked platter with a fresh copy, so its Start and intro run again (turning
	/// it off and on would not rerun Start).
	/// </summary>
	public static void RespawnPlatter () {
		foreach (DataNode node in trackedNodes) {
			if (node.platter == null) continue;

			node.platter = node.platter.ReplaceWith(node.platterTemplate);
		}
	}

	/// <summary>
	/// Puts the tracked toys back to the local rotation and scale they started with.
	/// </summary>
	public static void ResetToyRotScale () {
		foreach (DataNode node in trackedNodes) {
			if (node.toy == null) continue;
			node.toy.transform.localRotation = node.toyRotation;
			node.toy.transform.localScale = node.toyScale;
		}
	}

	/// <summary>
	/// Hides the tracked nodes' own platter and toy while toy mode is on, and shows them when it is off.
	/// </summary>
	public static void ToggleToyMode (bool toyModeOn) {
		foreach (DataNode node in trackedNodes) {
			node.ShowObjects(!toyModeOn);
		}
	}
}
