/*
 * Runs one creature viewer screen. SetNode loads a DataNode, fills the labels, and calls
 * OnSelectScene or OnSelectModel, which spawn the node's prefab variants under objectPivot. Finger
 * drags and pinches move, rotate or scale that pivot, and LateUpdate places it according to screen
 * orientation. EnlargeZoom and ResetZoom switch between the info panels and a camera view, and
 * ToggleModelMode picks which spawned variant is visible. SpawnObject must run before
 * ToggleModelMode, because the latter uses spawnedBeIt and spawnedJoystickCreature without a null
 * check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Experimental.UIElements;
using Vuforia;
using System.Collections.Generic;

public class Viewer : MonoBehaviour {
	/// <summary>
	/// Backing field for the static accessor i; only a viewer whose isTutorialViewer is false
	/// assigns itself here.
	/// </summary>
	private static Viewer instance;

	public bool showSkeletons = false;
	public bool showArrows = false;

	public DataNode activeNode;

	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel descriptionHeaderLabel;
	public GameObject[] audioPlaybackButton;
	public GameObject[] audioButtons;
	public UISprite modelBtnSprite;
	public UISprite sceneBtnSprite;
	public GameObject modelBtnSprite_Vert;
	public GameObject sceneBtnSprite_Vert;
	public GameObject[] videoBtnSprite;

	public Transform objectPivot;
	PositionByScreen objectPivotPositionByScreen;

	// Transforms that determine the bounds for the joystick creature
	public Transform joystickCreatureBottomLeft;
	public Transform joystickCreatureTopRight;

	// Enable/disable these for zoom mode
	public GameObject infoPanels;
	public GameObject camPanel;
	public GameObject bgPanel;
	public GameObject zoomJoystick;
	public GameObject recordButton;
	public GameObject recordButtonEye;
	public GameObject recordFX;
	public GameObject[] zoomToggleObjects;
	public GameObject[] zoomToggleOnObjects;
	/// <summary>
	/// Set by ToggleModelMode when the mode is "BeIt"; it makes DragMove turn the pivot only around
	/// y, within a clamped range.
	/// </summary>
	bool beItActive = false;
	public GameObject[] labelToggleButtons;

	public UIToggle toggle_BeIt;
	public UIToggle toggle_Model;
	public UIToggle toggle_Skeleton;
	public UIToggle toggle_Skeleton_ModelMode;
	public UIToggle toggle_Skeleton_ModelModeVertical;
	public GameObject[] arrows;

	public bool isTutorialViewer = false;
	public ViewerDragPinchTutorial dragPinchTutorial = null;
	public ViewerDragPinchTutorial cameraDragPinchTutorial = null;

	public TapMeBookMode bookMode = null;
	[HideInInspector]
	public UIWidget modelBtnText;
	[HideInInspector]
	public UIWidget sceneBtnText;

	/// <summary>
	/// Picks scene mode (true) or model mode (false) when SetNodeInternal loads a node; closing the
	/// viewer sets it back to true.
	/// </summary>
	bool startWithPlatter = true;
	/// <summary>
	/// True only when a drag started on the pivot's collider while the info panels were hidden;
	/// DragMove then moves the pivot instead of rotating it.
	/// </summary>
	bool draggingCreature;
	public Camera uiCam;
	public UIRoot uir;

	/// <summary>
	/// Volume of the first AudioSource under the pivot, read in Awake; OnPlayVoiceover cuts
	/// children to 10% of it and restores it. It stays 0 if the pivot has no AudioSource.
	/// </summary>
	float startVol;
	bool modelActive;
	GameObject spawnedObject;
	GameObject spawnedBeIt;
	GameObject spawnedSkeleton;
	GameObject spawnedJoystickCreature;
	public AudioSource nameAudioSource;
	bool isPlaying;

	public GameObject VRTrackingObject;

	bool zoomActive;
	/// <summary>
	/// Mode that ResetZoom returns to: OnSelectModel when true, OnSelectScene when false.
	/// </summary>
	bool backToModel;
	/// <summary>
	/// LabelToggle state saved before zoom hides the labels, so ResetZoom can restore it.
	/// </summary>
	bool labelsOn;
	string currentToggleMode;

	// Singleton
	public static Viewer i {
		get {
			// On first use, scans every Viewer, including asset ones, and keeps the last one that
			// is not a tutorial viewer. The result is null when none exists.
			if (instance == null) {

				foreach (Viewer s in Object.FindObjectsOfTypeIncludingAssets(typeof(Viewer))) {

					Debug.Log(s);
					if (!s.isTutorialViewer) {
						instance = s;
					}
				}
			}
			return instance;
		}
		set { instance = value; }
	}

	void Awake () {
		if (!isTutorialViewer) {
			i = this;
		}
		objectPivotPositionByScreen = objectPivot.GetComponent<PositionByScreen>();
		// Destroys the pivot's first child before anything is spawned under it; GetChild(0) throws
		// if the pivot has no children.
		Destroy(objectPivot.GetChild(0).gameObject);
		AudioSource[] aSrc = objectPivot.GetComponentsInChildren<AudioSource>();
		// The loop breaks after one pass, so only the first child AudioSource sets startVol.
		foreach (AudioSource src in aSrc) {
			startVol = src.volume;
			break;
		}
		foreach (GameObject go in arrows) {
			go.SetActive(showArrows);
		}
	}

	public static bool isActive {
		get {
			return i != null && i.gameObject.activeInHierarchy;
		}
	}

	void Update () {
		if (AppMusic.i) {
			// Lowers the app music to 0.25 while the fun-fact voiceover or the name clip plays,
			// and sets it to 0.75 otherwise; this runs every frame.
			AppMusic.i.SetVolume(GetComponent<AudioSource>().isPlaying || nameAudioSource.isPlaying ? 0.25f : 0.75f, false);
		}

		if (Joystick.inUse) {
			// Get rid of the Drag Pinch tutorial
			if (zoomActive && cameraDragPinchTutorial != null)
				Destroy(cameraDragPinchTutorial.gameObject);
			if (!zoomActive && dragPinchTutorial != null)
				Destroy(dragPinchTutorial.gameObject);

			// While the joystick is in use, PositionByScreen no longer sets the pivot's x and y;
			// ResetZoom turns both back on.
			objectPivotPositionByScreen.setX = false;
			objectPivotPositionByScreen.setY = false;
		}
	}

	public void NextViewer () {
		// bookMode chooses the neighbouring node, and SetNode ignores a null result, so nothing
		// changes then.
		SetNode(bookMode.GetNextNode(activeNode));
	}

	public void LastViewer () {
		SetNode(bookMode.GetLastNode(activeNode));
	}

	/// <summary>
	/// Make Viewer Platform sit at different positions based on orientation
	/// </summary>
	void LateUpdate () {
		// Four layouts: landscape with panels shifts x to -0.2 at scale 1; portrait with panels
		// shifts y to 0.175 at scale 1; without panels the pivot is centred at scale 1.25. Values
		// are written only when they differ, so a pinch scale lasts until the layout changes.
		if (isTutorialViewer) return;

		if (Screen.width > Screen.height) {
			if (infoPanels.activeSelf) {
				if (objectPivotPositionByScreen.positionByX != -0.2f ||
					objectPivotPositionByScreen.positionByY != 0.0f) {
					objectPivotPositionByScreen.positionByX = -0.2f;
					objectPivotPositionByScreen.positionByY = 0.0f;
					objectPivot.transform.localScale = Vector3.one * 1f;
				}
			}
			else {
				if (objectPivotPositionByScreen.positionByX != 0.0f ||
					objectPivotPositionByScreen.positionByY != 0.0f) {
					objectPivotPositionByScreen.positionByX = 0.0f;
					objectPivotPositionByScreen.positionByY = 0.0f;
					objectPivot.transform.localScale = Vector3.one * 1.25f;
				}
			}
		}
		else {
			if (infoPanels.activeSelf) {
				if (objectPivotPositionByScreen.positionByX != 0.0f ||
					objectPivotPositionByScreen.positionByY != 0.175f) {
					objectPivotPositionByScreen.positionByX = 0.0f;
					objectPivotPositionByScreen.positionByY = 0.175f;
					objectPivot.transform.localScale = Vector3.one * 1f;
				}
			}
			else {
				if (objectPivotPositionByScreen.positionByX != 0.0f ||
					objectPivotPositionByScreen.positionByY != 0f) {
					objectPivotPositionByScreen.positionByX = 0.0f;
					objectPivotPositionByScreen.positionByY = 0.0f;
					objectPivot.transform.localScale = Vector3.one * 1.25f;
				}
			}
		}
	}

	void Start () {
		if (isTutorialViewer) return;

		// Caches the first child widget of each mode button; the OnSelect methods look the same
		// children up again.
		modelBtnText = modelBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
		sceneBtnText = sceneBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
	}

	void OnEnable () {
		// Only the begin and end events are subscribed here. The move handlers are added per
		// gesture by the begin handlers and removed by the end handlers, and OnDisable also
		// removes them in case a gesture is still running.
		FingerGestures.OnDragBegin += HandleFingerGesturesOnDragBegin;

		FingerGestures.OnPinchBegin += HandleFingerGesturesOnPinchBegin;

		FingerGestures.OnDragEnd += HandleFingerGesturesOnDragEnd;
		FingerGestures.OnPinchEnd += HandleFingerGesturesOnPinchEnd;
		foreach (GameObject go in audioPlaybackButton) {
			StartCoroutine(PulseAudioButton(go));
		}
	}

	void OnDisable () {
		FingerGestures.OnDragMove -= OnFingerDragMove;
		FingerGestures.OnPinchMove -= OnPinchMove;

		FingerGestures.OnDragBegin -= HandleFingerGesturesOnDragBegin;
		FingerGestures.OnPinchBegin -= HandleFingerGesturesOnPinchBegin;
		FingerGestures.OnDragEnd -= HandleFingerGesturesOnDragEnd;
		FingerGestures.OnPinchEnd -= HandleFingerGesturesOnPinchEnd;
		if (AppMusic.i)
			AppMusic.i.SetVolume(0.75f, false);
	}

	void HandleFingerGesturesOnPinchBegin (Vector2 fingerPos1, Vector2 fingerPos2) {
		if (!enabled) return;

		// The pinch is accepted when the panels are hidden, or when both fingers are outside the
		// panel area. In landscape both x values must be below 60% of the width, e.g. below 1152
		// on a 1920-wide screen. In portrait both y values must be above 40% of the height. Equal
		// width and height never passes while the panels are open.
		if (!infoPanels.activeSelf
			// Info panel is open and the fingers AREN'T on the info panel.
			|| (Screen.width > Screen.height && fingerPos1.x < Screen.width * 0.6f && fingerPos2.x < Screen.width * 0.6f)
			|| (Screen.height > Screen.width && fingerPos1.y > Screen.height * 0.4f && fingerPos2.y > Screen.height * 0.4f)) {
			FingerGestures.OnPinchMove += OnPinchMove;
		}
	}

	void HandleFingerGesturesOnDragBegin (Vector2 fingerPos, Vector2 startPos) {
		if (
			// Info panel isn't active at all, you're dragging like normal
			!infoPanels.activeSelf

			// Info panel is open and the finger isn't on the info panel.
			|| (Screen.width > Screen.height && fingerPos.x < Screen.width * 0.6f)
			|| (Screen.height > Screen.width && fingerPos.y > Screen.height * 0.4f)) {
			FingerGestures.OnDragMove += OnFingerDragMove;
			draggingCreature = false;
			// The raycast uses uiCam and the drag's start position, and only a hit on the pivot's
			// own collider counts. EnlargeZoom enables that collider and ResetZoom disables it.
			RaycastHit hit;
			// only check for drag when interface isn't visible
			if (!infoPanels.activeSelf && Physics.Raycast(uiCam.ScreenPointToRay(startPos), out hit) && hit.collider == objectPivot.GetComponent<Collider>()) {
				draggingCreature = true;
				objectPivotPositionByScreen.setX = false;
				objectPivotPositionByScreen.setY = false;
			}
		}
	}

	void HandleFingerGesturesOnDragEnd (Vector2 fingerPos) {
		draggingCreature = false;
		FingerGestures.OnDragMove -= OnFingerDragMove;
	}

	void HandleFingerGesturesOnPinchEnd (Vector2 fingerPos1, Vector2 fingerPos2) {
		FingerGestures.OnPinchMove -= OnPinchMove;
	}

	void OnFingerDragMove (Vector2 fingerPos, Vector2 delta) {
		// A drag does nothing while the joystick is in use.
		if (Joystick.inUse) return;

		// Get rid of the Drag Pinch tutorial
		if (zoomActive && cameraDragPinchTutorial != null)
			Destroy(cameraDragPinchTutorial.gameObject);
		if (!zoomActive && dragPinchTutorial != null)
			Destroy(dragPinchTutorial.gameObject);

		DragMove(fingerPos, delta);
	}

	public void DragMove (Vector2 fingerPos, Vector2 delta, bool overrideDrag = false) {
		if (draggingCreature || overrideDrag) {
			// Moves the pivot to the finger's world point through uiCam, then forces local z back
			// to 730 so the depth stays the same.
			objectPivot.transform.position = uiCam.ScreenToWorldPoint(fingerPos);
			Vector3 pivotPosition = objectPivot.transform.localPosition;
			pivotPosition.z = 730;
			objectPivot.transform.localPosition = pivotPosition;
		}
		else if (beItActive) {
			// Converts the delta to UIRoot virtual pixels and quarters it. Example: activeHeight
			// 768, Screen.height 1536, delta.x 40 gives 20, then 5 degrees.
			delta *= (float)uir.activeHeight / Screen.height;
			delta *= 0.25f;
			float rotationY = objectPivot.localRotation.eulerAngles.y;
			rotationY -= delta.x;
			// eulerAngles.y lies in 0 to 360, so values below 180 get 360 added to keep the 315 to
			// 405 clamp continuous, i.e. ±45° around 0. Example: y 10 becomes 370 and is kept; y
			// 300 is clamped to 315.
			if (rotationY < 180)
				rotationY += 360;
			rotationY = Mathf.Clamp(rotationY, 315, 405);

			objectPivot.localRotation = Quaternion.Euler(0, rotationY, 0);
		}
		else {
			// A swipe across the full screen width turns the pivot 360°. Yaw is applied in world
			// space and pitch in local space.
			float rotY = -360 * delta.x / Screen.width;
			float rotX = 360 * delta.y / Screen.width;
			objectPivot.Rotate(Vector3.up * rotY, Space.World);
			objectPivot.Rotate(Vector3.right * rotX);
		}
	}

	void OnPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
		// Get rid of the Drag Pinch tutorial
		if (zoomActive && cameraDragPinchTutorial != null)
			Destroy(cameraDragPinchTutorial.gameObject);
		if (!zoomActive && dragPinchTutorial != null)
			Destroy(dragPinchTutorial.gameObject);

		PinchMove(delta);
	}

	/// <summary>
	/// Each pinch unit adds 0.001 to the uniform scale. Example: scale 1 with delta 200 gives 1.2.
	/// The limits are 0.1 to 4 in landscape and 0.1 to 2 in portrait.
	/// </summary>
	public void PinchMove (float delta) {
		float scale = objectPivot.transform.localScale.x;

		if (Screen.width > Screen.height) {
			scale = Mathf.Clamp(scale + delta * .001f, .1f, 4f);
		}
		else {
			scale = Mathf.Clamp(scale + delta * .001f, .1f, 2f);
		}

		objectPivot.transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// Starts or stops the fun-fact voiceover. While it plays, every child AudioSource is cut to
	/// 10% of startVol, and stopping restores startVol. spatialBlend 0 plays the clip as 2D sound.
	/// </summary>
	void OnPlayVoiceover () {
		if (GetComponent<AudioSource>().isPlaying) { // should call pause
			GetComponent<AudioSource>().Stop();

			AudioSource[] allAudio = objectPivot.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource src in allAudio) {
				src.volume = startVol;
			}
		}
		else { // should call play
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().spatialBlend = 0.0f;
			if (GetComponent<AudioSource>().isPlaying) {
				AudioSource[] allAudio = objectPivot.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource src in allAudio) {
					src.volume = startVol * .1f;
				}
			}
		}
	}

	/// <summary>
	/// Pulses a button forever. The sine runs at π rad/s (a 2 second period), and its 3π/2 phase
	/// makes val start at 0 and stay in 0 to 1. While the voiceover plays, the scale grows by up to
	/// 0.2 with a light green tint; otherwise it grows by up to 0.05 in white. The sprite is taken
	/// from the object itself or from its first child.
	/// </summary>
	IEnumerator PulseAudioButton (GameObject go) {
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite == null) {
			sprite = go.GetComponentInChildren<UISprite>();
		}
		float start = Time.realtimeSinceStartup;
		float pi = Mathf.PI;
		float startScale = go.transform.localScale.x;
		while (true) {
			if (GetComponent<AudioSource>().isPlaying) {
				sprite.color = (Color.green * .2f) + (Color.white * .8f);
				while (GetComponent<AudioSource>().isPlaying) {
					float val = (Mathf.Sin(
						   (Time.realtimeSinceStartup - start) * (pi) + pi * 3 / 2f) * .5f + .5f);
					go.transform.localScale = Vector3.one * (startScale + (val * .2f));
					yield return null;
				}
			}
			else {
				sprite.color = Color.white;
				float val = (Mathf.Sin(
					   (Time.realtimeSinceStartup - start) * (pi) + pi * 3 / 2f) * .5f + .5f);
				go.transform.localScale = Vector3.one * (startScale + (val * .05f));
			}
			yield return null;
		}
	}

	void OnCloseViewer () {
		StartCoroutine(CloseViewerNextFrame());
	}

	/// <summary>
	/// Deactivates the viewer one frame after the request. It then clears every label toggle under
	/// the pivot, blanks the description, and switches labels back on for the next open.
	/// </summary>
	IEnumerator CloseViewerNextFrame () {
		yield return null;

		gameObject.SetActive(false);
		startWithPlatter = true;
		foreach (UIToggle t in objectPivot.GetComponentsInChildren<UIToggle>()) {
			t.value = false;
		}
		descriptionHeaderLabel.text = descriptionLabel.text = string.Empty;
		LabelToggle.ToggleLabels(true);
	}

	void OnTakePicture () {
		SocialPictureSharing.instance.CaptureScreenshotShowPrompt();
	}

	void OnSelectModel () {
		// Model mode highlights the model button, with orange text on a white sprite, and greys
		// the scene button. It shows label buttons and the model-mode skeleton toggles only when
		// the node has a skeleton, then spawns from the toy folder.
		startWithPlatter = false;
		modelActive = true;

		foreach (GameObject go in labelToggleButtons) {
			go.SetActive(true);
		}

		modelBtnSprite.color = Color.white;
		modelBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = new Color(1, .5f, 0, 1);
		sceneBtnSprite.color = new Color(.5f, .5f, .5f, 1);
		sceneBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = Color.white;

		if (toggle_Skeleton_ModelMode != null) {
			if (showSkeletons) {
				toggle_Skeleton_ModelMode.value = false;
				toggle_Skeleton_ModelModeVertical.value = false;
				toggle_Skeleton_ModelMode.gameObject.SetActive(activeNode.hasSkeleton);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(activeNode.hasSkeleton);
			}
			else {
				toggle_Skeleton_ModelMode.gameObject.SetActive(false);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
			}
		}
		SpawnObject("_Viewer_Toy/" + activeNode.modelPrefab);
	}

	void OnSelectScene () {
		startWithPlatter = true;
		modelActive = false;

		foreach (GameObject go in labelToggleButtons) {
			go.SetActive(false);
		}

		modelBtnSprite.color = new Color(.5f, .5f, .5f, 1);
		modelBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = Color.white;
		sceneBtnSprite.color = Color.white;
		sceneBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = new Color(1, .5f, 0, 1);
		// The -15° tilt is set after SpawnObject because SpawnObject resets the pivot's rotation.
		SpawnObject("_Viewer_Platter/" + activeNode.scenePrefab);

		objectPivot.transform.localRotation = Quaternion.Euler(-15f, 0, 0);
		if (toggle_Skeleton_ModelMode != null) {
			toggle_Skeleton_ModelMode.value = false;
			toggle_Skeleton_ModelModeVertical.value = false;
			toggle_Skeleton_ModelMode.gameObject.SetActive(false);
			toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces everything spawned for the previous node. Old objects are destroyed, unused assets
	/// are unloaded, and the GC runs. The pivot transform is reset, then up to four variants keyed
	/// by modelPrefab are instantiated: the main one from path, BeIt, optionally Skeleton, and
	/// Joystick. Every variant except the main one starts inactive until ToggleModelMode shows it.
	/// </summary>
	void SpawnObject (string path) {
		try {
			Destroy(spawnedBeIt);
		}
		catch (System.Exception e) {
			Debug.Log("no be it to destroy" + "\n\n" + e);
		}

		try {
			Destroy(spawnedObject);
		}
		catch (System.Exception e) {
			Debug.Log("no object to destroy" + "\n\n" + e);
		}

		// Destroy joystick creature for toys
		try {
			Destroy(spawnedJoystickCreature);
		}
		catch (System.Exception e) {
			Debug.Log("no object to destroy" + "\n\n" + e);
		}

		if (showSkeletons) {
			try {
				Destroy(spawnedSkeleton);
			}
			catch (System.Exception e) {
				Debug.Log("no skeleton to destroy" + "\n\n" + e);
			}
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		objectPivot.transform.rotation = Quaternion.identity;
		objectPivot.transform.localScale = Vector3.one;

		GameObject loadedObj = Resources.Load(path, typeof(GameObject)) as GameObject;
		spawnedObject = SpawnChild(loadedObj);

		loadedObj = Resources.Load("_Viewer_BeIt/" + activeNode.modelPrefab, typeof(GameObject)) as GameObject;
		spawnedBeIt = SpawnChild(loadedObj);
		spawnedBeIt.SetActive(false);


		if (activeNode.hasSkeleton && showSkeletons) {
			loadedObj = Resources.Load("_Viewer_Skeleton/" + activeNode.modelPrefab, typeof(GameObject)) as GameObject;
			spawnedSkeleton = SpawnChild(loadedObj);
			spawnedSkeleton.SetActive(false);
		}

		// For joystick creature
		loadedObj = Resources.Load("_Viewer_Joystick/" + activeNode.modelPrefab, typeof(GameObject)) as GameObject;
		spawnedJoystickCreature = SpawnChild(loadedObj);
		// The joystick creature is handed this viewer before it is hidden.
		spawnedJoystickCreature.GetComponent<ViewerJoystickCreature>().ActivateJoystickCreature(this);
		spawnedJoystickCreature.SetActive(false);

		descriptionHeaderLabel.text = LanguageDictionary.GetText("FunFact");
		SetDescriptionText(LanguageDictionary.GetText(activeNode.funFactKey));
		foreach (GameObject go in audioPlaybackButton) {
			// The play-voiceover buttons appear only when the node has a fun-fact clip.
			go.SetActive(activeNode.audioFunFact != null);
		}
	}

	GameObject SpawnChild (GameObject loadedObj) {
		// Assigning transform.parent keeps the world pose, so the prefab's own local rotation,
		// position and scale are copied again to apply relative to the pivot.
		// SetLayerRecursively(9) then sets the layer.
		GameObject newObject = Instantiate(loadedObj);
		newObject.transform.parent = objectPivot;

		newObject.transform.localRotation = loadedObj.transform.localRotation;
		newObject.transform.localPosition = loadedObj.transform.localPosition;
		newObject.transform.localScale = loadedObj.transform.localScale;

		newObject.SetLayerRecursively(9);

		return newObject;
	}

	void OnSelectTitle () {
		// Restarts the name clip on nameAudioSource as 2D sound; nothing happens when the node has
		// no name clip.
		if (activeNode.nameAudio != null) {
			nameAudioSource.Stop();
			nameAudioSource.clip = activeNode.nameAudio;
			nameAudioSource.Play();
			nameAudioSource.spatialBlend = 0.0f;
		}
	}

	void OnSelectVideo () {
		foreach (GameObject g in videoBtnSprite) {
			g.GetComponent<UIWidget>().color = new Color(.5f, .5f, .5f, 1);
		}
		// isPlaying blocks a second PlayVideoCo until the first one finishes; the video buttons
		// are greyed on every call.
		if (!isPlaying) {
			StartCoroutine(PlayVideoCo());
		}
	}

	IEnumerator PlayVideoCo () {
		isPlaying = true;
		yield return null;

		if (activeNode.videoName != string.Empty) {
			// videoName is rewritten on the DataNode itself, and the "Video" check stops a later
			// call from prefixing it again. Example: "clip" becomes "Videos/clip.m4v". A path
			// containing ":/" is treated as a Windows drive path and copied first.
			if (!activeNode.videoName.Contains("Video")) {
				activeNode.videoName = "Videos/" + activeNode.videoName + ".m4v";
			}
			// If we're running on Windows, then we need to invoke the file reader 
			if (Application.streamingAssetsPath.Contains(":/")) {
				// Copy out the video before we can locate it on Windows. Thanks Windows!
				yield return StartCoroutine(CopyVideoCo());
			}

			// Forces LandscapeLeft, with two-frame waits around the movie. It then restores the
			// previous orientation and finally enables autorotation for all four orientations.
			ScreenOrientation orientation = Screen.orientation;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			yield return null;
			yield return null;
			
			Handheld.PlayFullScreenMovie(activeNode.videoName, Color.black, FullScreenMovieControlMode.CancelOnInput);

			yield return null;
			yield return null;

			Screen.orientation = orientation;
			yield return null;
			yield return null;

			Screen.autorotateToPortrait = true;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		isPlaying = false;
	}

	IEnumerator CopyVideoCo () {
		string oldPath = activeNode.videoName;
		string newPath = System.IO.Path.Combine(Application.persistentDataPath, oldPath);
		// An earlier copy is reused. If loading fails or takes more than 5 seconds, the copy is
		// abandoned and videoName keeps the StreamingAssets-relative path.
		if (System.IO.File.Exists(newPath)) {
			activeNode.videoName = newPath;
			yield break;
		}
		// Creates the Videos folder under persistentDataPath so that WriteAllBytes has a target
		// directory.
		if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Videos/")) {
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Videos/");
		}
		string existPath = System.IO.Path.Combine(Application.streamingAssetsPath, oldPath);
		WWW www = new WWW(existPath);
		float startTime = Time.realtimeSinceStartup;
		while (!www.isDone) {

			if (Time.realtimeSinceStartup - startTime > 5) {
				print("timed out");
				yield break;
			}

			yield return null;
		}
		if (www.error != null) {
			yield break;
		}

		activeNode.videoName = newPath;
		// The node points at the copy before the bytes are written, so a failed write leaves
		// videoName set to a missing file.
		System.IO.File.WriteAllBytes(newPath, www.bytes);
	}

	#region Enlarged GUI
	/// <summary>
	/// Enters zoom mode. The front camera is turned off, the panels are swapped for camPanel, and
	/// the pivot collider is enabled for drag raycasts. The record button shows only when Everyplay
	/// is ready, and labels are hidden after their state is saved.
	/// </summary>
	void EnlargeZoom () {
		frontCamToggle.value = false;
		zoomActive = true;
		if (cameraDragPinchTutorial != null)
			cameraDragPinchTutorial.gameObject.SetActive(true);
		if (dragPinchTutorial != null)
			dragPinchTutorial.gameObject.SetActive(false);

		// The mode must be saved before ToggleModelMode, because ResetZoom uses backToModel to
		// re-enter scene or model mode.
		backToModel = modelActive;

		ToggleModelMode("Model");
		recordButton.SetActive(Everyplay.IsReadyForRecording());
		recordButtonEye.SetActive(false);
		objectPivot.GetComponent<Collider>().enabled = true;
		infoPanels.SetActive(false);
		bgPanel.SetActive(false);
		camPanel.SetActive(true);
		foreach (GameObject go in zoomToggleObjects) {
			go.SetActive(false);
		}
		foreach (GameObject go in labelToggleButtons) {
			go.SetActive(false);
		}
		// The BeIt and Model toggles go back to their startsActive values each time zoom is
		// entered.
		toggle_BeIt.value = toggle_BeIt.startsActive;
		toggle_Model.value = toggle_Model.startsActive;
		toggle_BeIt.gameObject.SetActive(true);
		toggle_Model.gameObject.SetActive(true);

		// Enable zoomed skeleton toggle
		if (showSkeletons) {
			toggle_Skeleton.value = toggle_Skeleton.startsActive;
			toggle_Skeleton.gameObject.SetActive(activeNode.hasSkeleton);

			if (toggle_Skeleton_ModelMode != null) {
				toggle_Skeleton_ModelMode.value = false;
				toggle_Skeleton_ModelModeVertical.value = false;
				toggle_Skeleton_ModelMode.gameObject.SetActive(false);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
			}
		}
		else {
			toggle_Skeleton.gameObject.SetActive(false);
			if (toggle_Skeleton_ModelMode != null) {
				toggle_Skeleton_ModelMode.gameObject.SetActive(false);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
			}
		}

		labelsOn = LabelToggle.isShowing;
		LabelToggle.ToggleLabels(false);

		// Enable Vuforia
		if (VRTrackingObject != null) {
			VRTrackingObject.SetActive(true);
			// Fog is switched off while the tracking object is active, and ResetZoom switches it
			// back on.
			RenderSettings.fog = false;
		}
	}

	void ResetZoom () {
		// Leaves zoom mode in roughly the reverse order. The front camera is turned off and
		// PositionByScreen control is restored. The pivot goes back to the local origin, and the
		// collider and record button are disabled. Finally OnSelectModel or OnSelectScene runs
		// again, which respawns every variant for the current node.
		frontCamToggle.value = false;
		FrontCamera();
		draggingCreature = false;
		zoomActive = false;
		infoPanels.SetActive(true);
		bgPanel.SetActive(true);
		camPanel.SetActive(false);
		foreach (GameObject go in zoomToggleObjects) {
			go.SetActive(true);
		}
		foreach (GameObject go in labelToggleButtons) {
			go.SetActive(modelActive);
		}

		objectPivotPositionByScreen.setX = true;
		objectPivotPositionByScreen.setY = true;
		objectPivot.localPosition = Vector3.zero;

		toggle_BeIt.value = toggle_BeIt.startsActive;
		toggle_Model.value = toggle_Model.startsActive;
		toggle_BeIt.gameObject.SetActive(false);
		toggle_Model.gameObject.SetActive(false);
		recordButton.SetActive(false);
		objectPivot.GetComponent<Collider>().enabled = false;

		// Reset zoomed skeleton toggle
		if (showSkeletons && modelActive) {
			toggle_Skeleton.value = toggle_Skeleton.startsActive;
			toggle_Skeleton.gameObject.SetActive(false);
			if (toggle_Skeleton_ModelMode != null) {
				toggle_Skeleton_ModelMode.value = false;
				toggle_Skeleton_ModelModeVertical.value = false;
				toggle_Skeleton_ModelMode.gameObject.SetActive(activeNode.hasSkeleton);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(activeNode.hasSkeleton);
			}
		}
		else {
			toggle_Skeleton.gameObject.SetActive(false);
			if (toggle_Skeleton_ModelMode != null) {
				toggle_Skeleton_ModelMode.gameObject.SetActive(false);
				toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
			}
		}
		print("ResetZoom");
		// With zoomActive already false, "Model" shows the main object and hides the joystick
		// creature and zoom joystick.
		ToggleModelMode("Model");
		LabelToggle.ToggleLabels(labelsOn);

		// Disable Vuforia
		if (VRTrackingObject != null) {
			VRTrackingObject.SetActive(false);
			RenderSettings.fog = true;
		}

		// Stuffs
		if (cameraDragPinchTutorial != null)
			cameraDragPinchTutorial.gameObject.SetActive(false);
		if (dragPinchTutorial != null)
			dragPinchTutorial.gameObject.SetActive(true);

		if (backToModel) OnSelectModel();
		else OnSelectScene();
	}

	// Called from Editor
	public void ToggleSkeleton () {
		if (!showSkeletons) return;

		// Mirrors the sender's value onto the two model-mode skeleton toggles, skipping the sender
		// itself. When the skeleton is on, the main object is hidden and label buttons appear only
		// in model mode with the skeleton off.
		UIToggle thisToggle = UIToggle.current;
		if (toggle_Skeleton_ModelMode != thisToggle) {
			toggle_Skeleton_ModelMode.value = thisToggle.value;
		}
		if (toggle_Skeleton_ModelModeVertical != thisToggle) {
			toggle_Skeleton_ModelModeVertical.value = thisToggle.value;
		}

		spawnedObject.SetActive(!thisToggle.value);
		if (spawnedSkeleton != null && showSkeletons) {
			spawnedSkeleton.SetActive(thisToggle.value);
		}

		foreach (GameObject go in labelToggleButtons) {
			go.SetActive(!thisToggle.value && modelActive);
		}
	}

	/// <summary>
	/// The mode comes from the pressed button's name without "Toggle_"; for example "Toggle_BeIt"
	/// gives "BeIt".
	/// </summary>
	public void ToggleBeIt () {
		print("ToggleBeIt");
		// Parse the toggle button name to determine what mode we should be changing to
		ToggleModelMode(UIButton.current.name.Replace("Toggle_", string.Empty));
	}

	void ToggleModelMode (string _modelMode) {
		print("Mode mode: " + _modelMode);
		// Configure the current mode
		currentToggleMode = _modelMode;
		beItActive = _modelMode == "BeIt";

		// Reset pivot transforms so that Be It is rendered correctly
		objectPivot.rotation = Quaternion.identity;
		// The pivot is reset before a variant is shown, so a new mode never inherits drag or pinch
		// transforms.
		objectPivot.localPosition = Vector3.zero;
		objectPivot.localScale = Vector3.one;

		// Spawn/show the appropriate 3D creature
		spawnedBeIt.SetActive(_modelMode == "BeIt");
		// The main object shows only in Model mode outside zoom; the joystick creature shows only
		// in Model mode inside zoom, and the zoom joystick and record effect follow these states.
		if (spawnedObject != null) {
			spawnedObject.SetActive(_modelMode == "Model" && !zoomActive);
		}
		spawnedJoystickCreature.SetActive(_modelMode == "Model" && zoomActive);
		zoomJoystick.SetActive(spawnedJoystickCreature.activeSelf);
		if (recordFX != null)
			recordFX.SetActive(spawnedJoystickCreature.activeSelf || spawnedBeIt.activeSelf);

		// The joystick creature is viewed from a fixed (30, 180, 0) rotation; every other mode
		// starts with no rotation.
		if (spawnedJoystickCreature.activeSelf) {
			objectPivot.localRotation = Quaternion.Euler(30, 180, 0);
		}
		else {
			objectPivot.localRotation = Quaternion.identity;
		}

		if (showSkeletons && spawnedSkeleton != null) {
			spawnedSkeleton.SetActive(_modelMode == "Skeleton");
		}

		// Activate joystick lines
		foreach (GameObject go in zoomToggleOnObjects) {
			go.SetActive(beItActive);
		}
	}

	#endregion

	/// <summary>
	/// A null node is ignored. The call goes through the singleton, so tutorial viewers never
	/// receive it.
	/// </summary>
	public static void SetNode (DataNode dn) {
		if (dn == null) return;
		i.SetNodeInternal(dn);
	}

	void SetNodeInternal (DataNode dn) {
		// Loads a node. It plays its name sound, shows audio buttons only if a fun-fact clip
		// exists, and reopens the viewer with labels on if it was hidden. It then fills the title
		// and fun fact and loads the clip without playing it. Scene or model mode is chosen from
		// startWithPlatter, and ResetZoom finishes by respawning in that mode.
		if (dn.nameAudio != null) {
			NGUITools.PlaySound(dn.nameAudio, 1f);
		}
		foreach (GameObject go in audioButtons) {
			go.SetActive(dn.audioFunFact != null);
		}
		if (!gameObject.activeSelf) {
			LabelToggle.ToggleLabels(true);
			gameObject.SetActive(true);
		}
		labelsOn = LabelToggle.isShowing;
		activeNode = dn;
		nameLabel.text = LanguageDictionary.GetText(dn.title);
		SetDescriptionText(LanguageDictionary.GetText(dn.funFactKey));
		GetComponent<AudioSource>().clip = dn.audioFunFact;
		GetComponent<AudioSource>().Stop();

		if (showSkeletons) {
			toggle_Skeleton.gameObject.SetActive(activeNode.hasSkeleton);
		}

		if (startWithPlatter) {
			OnSelectScene();
		}
		else {
			OnSelectModel();
		}
		// ResetZoom reads backToModel, so it is set to the mode just chosen.
		backToModel = modelActive;
		ResetZoom();
	}

	public static void SetNodeLabel (LabelNode ln) {
		i.SetNodeLabelInternal(ln);
	}

	void SetNodeLabelInternal (LabelNode ln) {
		// A tap on a label of another creature loads that creature first.
		if (activeNode != ln.parentNode) {
			SetNode(ln.parentNode);
		}
		// The header is compared with the text of the label's first UILabel, including inactive
		// ones, so a second tap on the same label goes back to the fun fact.
		string labelText = ln.gameObject.GetComponentsInChildren<UILabel>(true)[0].text;
		if (descriptionHeaderLabel.text == labelText) {
			SetDescriptionText(LanguageDictionary.GetText(activeNode.funFactKey));
			foreach (GameObject go in audioPlaybackButton) {
				go.SetActive(activeNode.audioFunFact != null);
			}
			descriptionHeaderLabel.text = LanguageDictionary.GetText("FunFact");
			// While going back, toggles named like the tapped label are set true only if they are
			// that label's own object; all others are set false.
			foreach (UIToggle toggle in objectPivot.GetComponentsInChildren<UIToggle>()) {
				if (toggle.name == ln.name) {
					toggle.value = ln.gameObject == toggle.gameObject;
				}
				else {
					toggle.value = false;
				}
			}
		}
		else {
			// Shows the label's info, hides the voiceover buttons, and stops a playing voiceover,
			// since that audio belongs to the fun fact.
			SetDescriptionText(LanguageDictionary.GetText(ln.infoKey));
			foreach (GameObject go in audioPlaybackButton) {
				go.SetActive(false);
			}
			descriptionHeaderLabel.text = labelText;

			if (GetComponent<AudioSource>().isPlaying)
				GetComponent<AudioSource>().Stop();

			// Here toggles named like the label are set true only when they are a different object
			// from the label's own; all others are set false.
			foreach (UIToggle toggle in objectPivot.GetComponentsInChildren<UIToggle>()) {
				if (toggle.name == ln.name) {
					toggle.value = ln.gameObject != toggle.gameObject;
				}
				else {
					toggle.value = false;
				}
			}
		}
	}


	void SetDescriptionText (string newText) {
		StartCoroutine(SetDescText(newText));
	}

	IEnumerator SetDescText (string _newText) {
		UIPanel parentPanel = descriptionLabel.transform.parent.GetComponent<UIPanel>();
		UIScrollView dragPanel = parentPanel.GetComponent<UIScrollView>();
		BoxCollider bc = descriptionLabel.GetComponent<BoxCollider>();
		descriptionLabel.text = _newText;
		// The BoxCollider is resized to the label, with its centre at (w/2, -h/2) so the box spans
		// right and down from the label's origin. Example: 300×120 gives centre (150, -60).
		bc.size = new Vector3(descriptionLabel.width, descriptionLabel.height, 0);
		bc.center = new Vector3(descriptionLabel.width / 2, -descriptionLabel.height / 2, 0);
		dragPanel.ResetPosition();
		yield return null;
		// The scroll view is reset once now and again one frame later, after the new text has had
		// a frame to lay out.
		dragPanel.ResetPosition();
	}

	public void RecordGameplay() {
		// Starts recording when idle and stops it otherwise.
		if (!Everyplay.IsRecording()) {
			StartCoroutine(StartRecording());
		}
		else {
			Everyplay.StopRecording();
		}
	}

	IEnumerator StartRecording () {
		recordButtonEye.SetActive(true);
		Everyplay.StartRecording();
		yield return null;
		// Waits while recording continues and zoom stays on. Leaving zoom stops the recording, and
		// in either case the sharing prompt opens one frame later.
		while (Everyplay.IsRecording() && zoomActive) {
			print ("IsRecroding: " + Everyplay.IsRecording() + " && zoomActive: " + zoomActive);
			yield return null;
		}
		recordButtonEye.SetActive(false);
		if (!zoomActive) {
			Everyplay.StopRecording();
		}

		yield return null;
		Everyplay.ShowSharingModal();
	}

	string VideoName() {
		// Returns the stored counter and saves the next value, starting at 1. The number is padded
		// to four digits, e.g. 7 becomes "0007".
		int videoIndex = PlayerPrefs.GetInt("JoystickVids", 1);
		PlayerPrefs.SetInt("JoystickVids", videoIndex + 1);
		PlayerPrefs.Save();
		return "DorviviaSeaLife_" + videoIndex.ToString("0000");
	}

	public UIToggle frontCamToggle;
	public void FrontCamera () {
		// Passes the toggle's current value, so EnlargeZoom and ResetZoom turn the front camera
		// off by setting the toggle false first.
		ARCameraController.i.ToggleFrontCam(frontCamToggle.value);
	}
}
