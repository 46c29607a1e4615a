/*
 * Drives input for the VR exploration view. Tap and pinch gestures are hooked in OnEnable and
 * unhooked in OnDisable. A tapped DataNode opens the Viewer and pauses the dinosaur animations,
 * which resume once the Viewer closes, and ExploreUI is kept active whenever the Viewer is not.
 */
using UnityEngine;

public class VRModeInput : MonoBehaviour {

	public GameObject ExploreUI;
	VRDinoColliders[] colliders;

	public GameObject[] tapMeObjects;
	public GameObject[] dinosaurAnimations;
	
	public GameObject tutorialObject;
	
	public Camera vrCam;
	
	public GameObject backgroundAudio;
	
	public UISlider zoomSlider;
	
	void Awake(){		
		if (AppMusic.i) {
			backgroundAudio.SetActive(AppMusic.i.musicPlayerPref);
		}
	}
	
	void Start(){
		ToggleTapMeObjects(true);
	}
	
	public void ZoomCamera(){
		
		if (Viewer.isActive) return;
		
		// A slider value of 0 gives a field of view of 60, 1 gives 25, and 0.5 gives 42.5.
		if (vrCam != null && UIProgressBar.current != null) vrCam.fieldOfView = Mathf.Lerp(60, 25, UIProgressBar.current.value);
 	}

	void OnPinch(Vector2 _fingerPos1, Vector2 _fingerPos2, float _delta) {
		// Pinch distance is scaled by screen width: 108 px on a 1080 px wide screen adds 0.1.
		zoomSlider.value += (_delta / Screen.width);
	}
	
	public bool skipFingerUp;
	
	void OnTap(Vector2 _fingerPos){
		
		// skipFingerUp is set by SkipFingerUp and cleared in LateUpdate, so a tap that arrives in
		// the same frame as that call is ignored.
		if (Viewer.isActive || skipFingerUp || (tutorialObject != null && tutorialObject.activeSelf)) return;

		RaycastHit hit;
		if (Physics.Raycast(vrCam.ScreenPointToRay(Input.mousePosition), out hit)){

			Debug.Log("hit");
			DataNode node = hit.collider.gameObject.GetComponent<DataNode>();

			if (node != null){
				Viewer.SetNode(node);
				// Forcing true before the toggle makes the result false, so every animation stops
				// at speed 0.
				dinoAnimPlaying = true;
				ToggleDinosaurAnimations();
				ToggleTapMeObjects(false);
			}
		}
	}
	
	public void SkipFingerUp(){ skipFingerUp = true; }
	
	void Update(){
		
		// ExploreUI still hidden from last frame while the Viewer is now closed marks the frame it
		// closed. Forcing false and then toggling resumes the animations once.
		if (!ExploreUI.activeSelf && !Viewer.isActive){
			dinoAnimPlaying = false;
			ToggleDinosaurAnimations();
		}
		
		ExploreUI.SetActive(!Viewer.isActive);
	}
	
	void LateUpdate(){ skipFingerUp = false; }

	void OnEnable(){
	
		colliders = FindObjectsOfType(typeof(VRDinoColliders)) as VRDinoColliders[];

		FingerGestures.OnTap += OnTap;
		FingerGestures.OnPinchMove += OnPinch;
	}
	
	void OnDisable(){
		FingerGestures.OnTap -= OnTap;
		FingerGestures.OnPinchMove -= OnPinch;
	}
	
	public void DestroyTutorial(){
	
		SkipFingerUp();
	
		Destroy(tutorialObject);
	}

	VRDinoColliders lastOutlineObj;

	void CheckCameraDirection(){

		RaycastHit hit;
		if (Physics.Raycast(vrCam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)), out hit)){
			
			VRDinoColliders col = hit.collider.gameObject.GetComponent<VRDinoColliders>();
			
			if (col != null){
				lastOutlineObj = col;

				lastOutlineObj.SetOutline(0.0125f);
					
			} else {
				lastOutlineObj = null;
			}
		}

		foreach (VRDinoColliders vrDino in colliders){
			if (vrDino != lastOutlineObj) vrDino.SetOutline(0);
		}
	}
	
	bool dinoAnimPlaying = true;
	
	public void ToggleDinosaurAnimations(){
		
		dinoAnimPlaying = !dinoAnimPlaying;
		
		foreach (GameObject t in dinosaurAnimations){
			foreach (AnimationState state in t.GetComponent<Animation>()){
				state.speed = (dinoAnimPlaying) ? 1 : 0;
			}
		}
	}
	
	public void ToggleTapMe(){
		ToggleTapMeObjects(UIToggle.current.value);
	}
	
	void ToggleTapMeObjects(bool _on){
		
		foreach (GameObject tapMeObj in tapMeObjects){
			tapMeObj.SetActive(_on);
		}

		foreach (VRDinoColliders vrDino in colliders){
			vrDino.overrideOutline = !_on;
			vrDino.SetOutline((_on) ? 0.0125f : 0);
		}
	}
	
	public void BackToMainMenu(){
		
		Application.LoadLevel("ForceMemoryDumpScene");
	}

}
