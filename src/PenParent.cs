/*
 * Each creature has one; when enabled, it makes sure the shared static activePen is this
 * creature's pen at its current size, and loads that pen from Resources asynchronously when it is
 * not. The static loadingPen and loadingPenProgress report the load, and OnDisable resets them if
 * the object turns off mid-load. Upgrades and releases go to PenModeController, which calls
 * PenUpgradeFinished to reload at the new size.
 */
using UnityEngine;
using System.Collections;

public class PenParent : MonoBehaviour {
	public static bool loadingPen;
	public static float loadingPenProgress = 1f;
	public static PenController activePen;
	public PenAnimal myAnimal;
	public PenAnimal myAnimalMate;
	public PenAnimal myAnimalBaby;
	public PenModeController penController;
	public PenModeAnimalTracker myTracker;
	public PenModeController.SelectedPenCreature myCreatureType;

	public Transform smallPenPosition;
	public Transform largePenPosition;

	public GameObject largeOcclusion;
	public GameObject smallOcclusion;

	void OnEnable () {
		TogglePens ();
	}
	
	void OnDisable () {
		if (loadingPen) {
			loadingPen = false;
			loadingPenProgress = 1f;
		}
	}

	public static void DestroyPen () {
		if (activePen != null) {
			Destroy (activePen.gameObject);
			activePen = null;
		}
	}

	public void TogglePens () {
		bool largeVersion = PenAnimalStats.LargePenUnlocked (myCreatureType);
		bool loadPen = true;
		if (activePen != null) {
			// The loaded pen is recognised by name alone: it must contain the creature name and
			// "Large" or "Small". That holds because LoadPen strips "(Clone)" from a prefab named
			// from those same parts.
			if (activePen.name.Contains( myCreatureType.ToString() ) ) {
				if (activePen.name.Contains( (largeVersion) ? "Large" : "Small")) {
					//NO NEED TO LOAD A NEW PEN, THIS IS THE PEN WE WANT LOADED
					loadPen = false;
				}
			}
			if (loadPen) {
				DestroyPen();
			}
		}
		if (loadPen) {
			StartCoroutine( LoadPen (largeVersion) );
		}
		// The marker sits 2.75 units back along z from the anchor for the current size; in VR,
		// vrController goes onto the anchor itself.
		myTracker.transform.position = ((largeVersion) ? largePenPosition.position : smallPenPosition.position) + new Vector3 (0f, 0f, -2.75f);
		if (PenModeController.interactionType == PenModeController.InteractionType.VR) penController.vrController.transform.position = (largeVersion) ? largePenPosition.position : smallPenPosition.position;
	}

	IEnumerator LoadPen (bool _largePen) {
		loadingPenProgress = 0f;
		loadingPen = true;
		myAnimal.gameObject.SetActive (false);
		myAnimalMate.gameObject.SetActive (false);
		myAnimalBaby.gameObject.SetActive (false);
		// The animals are hidden and unused assets freed before the new pen loads, so the pen
		// destroyed in TogglePens can be unloaded first.
		yield return Resources.UnloadUnusedAssets ();
		yield return null;
		// For example, a large shark pen loads from PenMode/Shark_Large.
		ResourceRequest load = Resources.LoadAsync ("PenMode/" + myCreatureType + "_" + ((_largePen)?"Large":"Small"));
		while (!load.isDone) {
			loadingPenProgress = load.progress;
			yield return null;
		}
		GameObject newPen = Instantiate (load.asset) as GameObject;
		newPen.transform.parent = transform;
		newPen.transform.position = ((_largePen) ? largePenPosition.position : smallPenPosition.position);
		newPen.transform.rotation = ((_largePen) ? largePenPosition.rotation : smallPenPosition.rotation);
		newPen.transform.localScale = ((_largePen) ? largePenPosition.localScale : smallPenPosition.localScale);
		newPen.name = newPen.name.Replace ("(Clone)", string.Empty);
		activePen = newPen.GetComponent<PenController> ();

		activePen.Activate (myAnimal, myAnimalMate, myAnimalBaby);
		// Only AR gets occlusion geometry, placed at the pen's origin with unit local scale so it
		// takes the pen's size.
		if (PenModeController.interactionType == PenModeController.InteractionType.AR) {
			GameObject occlusion = Instantiate (((_largePen) ? largeOcclusion : smallOcclusion));
			occlusion.transform.parent = activePen.transform;
			occlusion.transform.localPosition = Vector3.zero;
			occlusion.transform.localRotation = Quaternion.identity;
			occlusion.transform.localScale = Vector3.one;
		}

		if (PenModeController.interactionType == PenModeController.InteractionType.VR) PenModeController.i.vrController.ResetSnap ();
		loadingPenProgress = 1f;
		loadingPen = false;
	}

	public void UpgradePen () {
		penController.UpgradeResetPen (this, true, false);
	}

	public void FundRelease (bool _babyAdded) {
		penController.UpgradeResetPen (this, false, _babyAdded);
	}

	public void PenUpgradeFinished () {
		TogglePens ();
	}
}
