/*
 * Holds pen-mode state: static fields keep the chosen creature, caretaker gender and AR/VR type
 * across screens, and the singleton i exposes the instance. EnterPen switches to Pens mode; in AR,
 * trackers then call FoundTracker and LostTracker, which flip between the pen scene and the AR
 * pause screen through ToggleSceneAndGUI. Upgrades run a fade-out, rebuild and fade-in coroutine,
 * while releases go to PenReleaseAnimation.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class PenModeController : MonoBehaviour {
	public enum SelectedPenCreature {
		Clownfish,
		Dolphin,
		Orca,
		Shark,
		Octopus,
		Turtle
	}
	/// <summary>
	/// Static, so it survives returning to menus; trackers, the GUI and the quest logic read it to
	/// know which creature's pen is shown.
	/// </summary>
	public static SelectedPenCreature selectedCreature;

	public enum InteractionType {
		AR,
		VR
	}

	public enum PenMode {
		Menus,
		Pens
	}
	public static PenModeController i;
	public PenMode penMode;

	public PenQuestController questcontroller;
	public PenMedals medalController;

	public GameObject ARPauseScreen;
	public GameObject PenGUIScreen;
	public GameObject MainMenu;
	public GameObject CameraPrompt;
	public GameObject GameArcade;
	public static bool maleCaretaker = true;
	public EnterPenMenus enterPenMenus;
	private ARCameraController arCameraController;
	public PenReleaseAnimation releaseController;

	public static InteractionType interactionType;

	public PenShop penShop;

	public GameObject penParent;
	public PenModeAnimalTracker[] trackers;

	public PenVRController vrController;

	public AudioClip upgradePenSound;

	public PenParent selectedUpgradeParent {get; set;}

	/// <summary>
	/// True while a marker's pen is on screen in AR; FoundTracker ignores other markers until
	/// LostTracker, ReturnToMenu or ReturnToCaretakerScreen clears it.
	/// </summary>
	public bool isTracking;

	private bool continueRoutine;
	
	public void SelectMaleCaretaker () {
		maleCaretaker = true;
	}

	public void SelectFemaleCaretaker () {
		maleCaretaker = false;
	}

	public void SelectVRMode () {
		interactionType = InteractionType.VR;
		RenderSettings.fogEndDistance = 400f;
	}

	public void SelectARMode () {
		interactionType = InteractionType.AR;
		RenderSettings.fogEndDistance = 2000f;
	}

	void Awake () {
		i = this;
	}

	void Start () {
		// Read in Start, after every Awake of the scene's active objects has run.
		arCameraController = ARCameraController.i;
	}

	public void ReturnToMenu () {
		MainMenu.SetActive (true);
		penParent.SetActive (false);
		ARPauseScreen.SetActive (false);
		arCameraController.ToggleARDepth (false);
		PenGUIScreen.SetActive (false);
		isTracking = false;
		vrController.gameObject.SetActive (false);
		foreach (PenModeAnimalTracker t in trackers) t.myPen.gameObject.SetActive (false);

		penMode = PenMode.Menus;
	}

	public void ReturnToMenuIntoGameArcade () {
		ReturnToMenu ();
		PenGameSelectionScreen.returnToPen = true;
		MainMenu.SetActive (false);
		GameArcade.SetActive (true);
	}

	public void ReturnToCaretakerScreen () {
		enterPenMenus.ActivateCaretakerScreen ();
		penParent.SetActive (false);
		ARPauseScreen.SetActive (false);
		arCameraController.ToggleARDepth (false);
		PenGUIScreen.SetActive (false);
		isTracking = false;
		vrController.gameObject.SetActive (false);
		foreach (PenModeAnimalTracker t in trackers) t.myPen.gameObject.SetActive (false);

		penMode = PenMode.Menus;
	}

	public void EnterPen () {
		GameArcade.SetActive (false);
		MainMenu.SetActive (false);
		enterPenMenus.gameObject.SetActive (false);
		// The camera prompt shows only in AR, where the scene waits for a marker; VR shows the
		// scene at once.
		CameraPrompt.SetActive(interactionType == InteractionType.AR);
		penMode = PenMode.Pens;
		ToggleSceneAndGUI (interactionType == InteractionType.VR);
		penShop.CloseShop();

		// VR has no marker, so the pen matching selectedCreature is shown directly; in AR each
		// tracker re-reports a marker that was found while still in Menus mode.
		if (interactionType == InteractionType.VR) {
			foreach (PenModeAnimalTracker t in trackers) t.myPen.gameObject.SetActive ( (t.myCreatureType == selectedCreature) );
		} else {
			foreach (PenModeAnimalTracker t in trackers) t.UpdateTracking();
		}
		vrController.gameObject.SetActive (interactionType == InteractionType.VR);
	}

	public void FoundTracker (PenModeAnimalTracker _tracker) {
		// Only the first marker found switches pens. Another marker, and its creature, is ignored
		// until LostTracker clears isTracking.
		if (isTracking) return;
		selectedCreature = _tracker.myCreatureType;
		// selectedCreature changes even in VR or Menus mode, so a marker seen from the menu picks
		// the creature for the next EnterPen; isTracking stays false, so a later marker can
		// overwrite that choice.
		if (interactionType == InteractionType.VR || penMode == PenMode.Menus) return;
		isTracking = true;
		foreach (PenModeAnimalTracker t in trackers) t.myPen.gameObject.SetActive ( (t.myCreatureType == selectedCreature) );
		ToggleSceneAndGUI (true);
	}

	public void LostTracker () {
		if (interactionType == InteractionType.VR || penMode == PenMode.Menus) return;
		if (!isTracking) return;
		isTracking = false;
		ToggleSceneAndGUI (false);
	}

	public void ToggleSceneAndGUI (bool _sceneActive) {
		// While a release animation plays, the scene and GUI stay up and the AR pause is skipped
		// whatever _sceneActive asks, so a lost marker doesn't hide the animation.
		if (PenReleaseAnimation.releasingAnimal) {
			penParent.SetActive (true);
			ARPauseScreen.SetActive (false);
			arCameraController.ToggleARDepth (false);
			PenGUIScreen.SetActive (true);
			return;
		}

		// Scene and GUI share one value; the pause screen and AR depth take the opposite.
		penParent.SetActive (_sceneActive);
		ARPauseScreen.SetActive (!_sceneActive);
		arCameraController.ToggleARDepth (!_sceneActive);
		PenGUIScreen.SetActive (_sceneActive);
	}

	public void MateVisionOn () {
		PenGUIScreen.GetComponent<PenModeGUI>().ToggleMateVision (true);
		PenController.activePen.myAnimalMate.mateCam.SetActive (true);
	}

	public void MateVisionOff () {
		PenGUIScreen.GetComponent<PenModeGUI>().ToggleMateVision (false);
		PenController.activePen.myAnimalMate.mateCam.SetActive (false);
	}

	public void UpgradeResetPen (PenParent _penParent, bool _upgrade, bool _babyAdded) {
		selectedUpgradeParent = _penParent;

		if (!_upgrade) {
			releaseController.ReleaseAnimal (_babyAdded);
		} else {
			StartCoroutine (UpgradingResettingPen());
		}
	}

	IEnumerator UpgradingResettingPen () {
		// Each fade reports back through ContinueRoutine, and the loop waits one frame at a time
		// for that flag. The pen is rebuilt only while the screen is black, then the upgrade sound
		// plays and a one-second hold comes before the fade back in.
		FadeToBlackPanel.i.FadeToBlack (0f, 1f, 0.5f, ContinueRoutine);
		continueRoutine = false;
		while (!continueRoutine) yield return null;
		continueRoutine = false;
		selectedUpgradeParent.PenUpgradeFinished ();
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = upgradePenSound;
		GetComponent<AudioSource>().Play ();
		yield return new WaitForSeconds (1f);
		FadeToBlackPanel.i.FadeToBlack (1f, 0f, 0.5f, ContinueRoutine);
		continueRoutine = false;
		while (!continueRoutine) yield return null;
		continueRoutine = false;
	}

	void ContinueRoutine () {
		continueRoutine = true;
	}

	void Update () {
		// Inspector toggle that wipes all PlayerPrefs, which hold the coins, medals and quest
		// progress, then clears itself so it runs once.
		if (DEBUG_DeletePlayerPrefs) {
			DEBUG_DeletePlayerPrefs = false;
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();
		}
	}

	public bool DEBUG_DeletePlayerPrefs;
}
