/*
 * Runs the AR toy scene. It keeps the set of targets currently tracked, switches between the pause
 * screen and the in-game GUI based on that set, and turns taps on the camera view into calls on
 * cards or toy platforms. Trackers report in through FoundTracker and LostTracker, which are
 * ignored until Start has run. Each report goes through UpdateTrackingGUI, which hides the x-ray
 * toggles for trackers that cannot use them and refreshes the camera's night vision. The x-ray
 * toggle callbacks push their changes back by sending UpdateTracking to every tracked object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using System;

public class ToySceneController : MonoBehaviour
{
    //UI elements
    public static ToySceneController i;

    private bool toyModeActive;

    /// <summary>
    /// Static, so the choice is kept across scene loads for the rest of the run.
    /// </summary>
    public static bool trackToyIntoViewer = true;

    public GameObject pauseScreen;
    public GameObject pauseScreenChildToggle;

    public GameObject tutorialScreen;
    public GameObject viewer;

    public GameObject guiScreen;
    public GameObject guiScreenChildToggle;

    public GameObject LanguageValidation;

    public UIToggle toyModeXrayToggle;
    public UIToggle toyModeXrayLabelsToggle;

    private ARCameraController arCamera;

    private bool isReady;

    private List<GameObject> knownTrackers = new List<GameObject>();


    //Variables calculated according to other variables
    public bool isTracking
    {
        get
        {
            // True while at least one target has been reported found and not yet lost.
            return knownTrackers.Count > 0;
        }
    }

    public bool toyModeXrayActive
    {
        get
        {
            return toyModeXrayToggle.value;
        }
    }

    public bool toyModeXrayLabelsActive
    {
        get
        {
            return toyModeXrayLabelsToggle.value;
        }
    }

    public string mainMenuScene;
    public Camera uiCam;


    void Awake()
    {
        i = this;
    }

    void Start()
    {
        arCamera = ARCameraController.i;
        // Tracker reports are dropped until this flag is set, since UpdateTrackingGUI relies on
        // arCamera.
        isReady = true;

    }


    void SetFocus()
    {
		// Trigger autofocus runs one focus pass on the device camera.
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
    }

    void Update()
    {
        // While nothing is tracked, a tap only refocuses the camera.
        if(Input.GetMouseButtonDown(0) && knownTrackers != null && knownTrackers.Count == 0)
        {
			SetFocus();
        }

        // The pause and GUI content hides while the Viewer is active.
        pauseScreenChildToggle.SetActive(!Viewer.isActive);
        guiScreenChildToggle.SetActive(!Viewer.isActive);

        HandleInput();



    }

    void HandleInput()
    {
        // Taps are handled only while something is tracked and neither the Viewer nor the tutorial
        // is showing.
        if (knownTrackers.Count > 0 && !Viewer.isActive && !tutorialScreen.activeSelf)
        {

            if (Input.GetMouseButtonDown(0))
            {

                Ray inputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(inputRay, out hit))
                {
                    // A UIButton hit by the world camera receives OnClick by message.
                    if (hit.collider.GetComponent<UIButton>() != null)
                    {
                        hit.collider.SendMessage("OnClick");
                    }
                    else
                    {
                        // Stops here if the UI camera's ray lands on the UI layer, so taps on UI
                        // never reach the objects behind it.
                        if (CheckUI())
                        {
                            return;
                        }

                        RaycastHit[] hits;

                        // RaycastAll lets a tap reach a card or platform behind other colliders.
                        // The first match in the array wins, and that array is not sorted by
                        // distance.
                        hits = Physics.RaycastAll(inputRay);

                        for (int i = 0; i < hits.Length; i++)
                        {

                            RaycastHit curHit = hits[i];
                            if (curHit.collider.GetComponent<ToySceneCard>())
                            {
                                curHit.collider.GetComponent<ToySceneCard>().OnTap();
                                break;
                            }
                            else if (curHit.collider.GetComponent<ToySceneToyPlatform>())
                            {
                                curHit.collider.GetComponent<ToySceneToyPlatform>().OnTap();
                                break;
                            }
                            else if (curHit.collider.name == "Breakable Crate")
                            {
                                // A collider named Breakable Crate passes the tap to the platform
                                // on its parent.
                                curHit.collider.transform.parent.GetComponent<ToySceneToyPlatform>().OnTap();
                                break;
                            }
                        }
                    }
                }
            }

        }
    }

    public void TrackToyIntoViewerToggle()
    {
        // UIToggle.current is the toggle that fired this callback.
        trackToyIntoViewer = UIToggle.current.value;
    }

    public void FoundTracker(GameObject go)
    {
        if (!isReady)
            return;

        if (!knownTrackers.Contains(go))
            knownTrackers.Add(go);

        UpdateTrackingGUI();
    }

    public void LostTracker(GameObject go)
    {
        if (!isReady)
            return;

        if (knownTrackers.Contains(go))
            knownTrackers.Remove(go);
        UpdateTrackingGUI();
    }

    public void UpdateTrackingAfterTutorial()
    {
        StartCoroutine(WaitAFrameAndUpdate());
    }

    IEnumerator WaitAFrameAndUpdate()
    {
        // Delays the refresh until after the next physics step, so changes made later in the
        // current frame, such as to tutorialScreen, are already in place.
        yield return new WaitForFixedUpdate();
        UpdateTrackingGUI();
    }

    public void UpdateTrackingGUI()
    {
        // The x-ray toggle starts out shown. Both toggles are then reset and hidden at the first
        // tracker that is a card, a simple toy mode tracker, or the sole tracker when it is a
        // platform whose crate is untapped or whose data has no skeleton.
        toyModeXrayToggle.gameObject.SetActive(true);
        foreach (GameObject go in knownTrackers)
        {
            if (go.GetComponent<ToySceneCard>())
            {
                toyModeXrayToggle.value = false;
                toyModeXrayToggle.gameObject.SetActive(false);
                toyModeXrayLabelsToggle.value = false;
                toyModeXrayLabelsToggle.gameObject.SetActive(false);
                break;
            }
            else if (go.GetComponent<ToySceneToyPlatform>() && knownTrackers.Count == 1)
            {
                if (!go.GetComponent<ToySceneToyPlatform>().labelsCrateTapped || !go.GetComponent<ToySceneToyPlatform>().myDataNode.hasSkeleton)
                {
                    toyModeXrayToggle.value = false;
                    toyModeXrayToggle.gameObject.SetActive(false);
                    toyModeXrayLabelsToggle.value = false;
                    toyModeXrayLabelsToggle.gameObject.SetActive(false);
                    break;
                }
            }
            if(go.GetComponent<ToyModeSimpleTracker>())
            {
                toyModeXrayToggle.value = false;
                toyModeXrayToggle.gameObject.SetActive(false);
                toyModeXrayLabelsToggle.value = false;
                toyModeXrayLabelsToggle.gameObject.SetActive(false);
                break;
            }
        }
        UpdateXRayMode();

        bool active = true;

        // The pause screen and AR depth show when nothing is tracked or the tutorial is open, and
        // the GUI shows otherwise. For example, one tracker with the tutorial closed makes active
        // false, which hides pause and shows the GUI.
        if (knownTrackers.Count > 0 && !tutorialScreen.activeSelf)
        {
            active = false;
        }

        pauseScreen.SetActive(active);
        arCamera.arDepth.SetActive(active);
        guiScreen.SetActive(!active);
    }


    // UI Callbacks

    public void ToggleXRayMode()
    {
        // Turning x-ray off also clears labels, and the labels toggle is visible only while x-ray
        // is on.
        if (!toyModeXrayActive)
            toyModeXrayLabelsToggle.value = false;

        toyModeXrayLabelsToggle.gameObject.SetActive(toyModeXrayActive);
        UpdateTrackers();
        UpdateXRayMode();
    }

    public void ToggleXRayLabels()
    {
        UpdateTrackers();
    }

    void UpdateXRayMode()
    {
        if (arCamera != null && knownTrackers != null)
            arCamera.ToggleNightVision(toyModeXrayActive && knownTrackers.Count > 0);
    }


    void UpdateTrackers()
    {
        foreach (GameObject go in knownTrackers)
        {
            // Every tracked object needs an UpdateTracking method, because SendMessage without
            // options logs an error when no receiver is found.
            go.SendMessage("UpdateTracking");
        }
    }

    public void BackToMenu()
    {
        Application.LoadLevel(mainMenuScene);
    }


    private bool CheckUI()
    {
        Ray inputRay = uiCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(inputRay, out hit))
        {
            // Only the nearest hit of the UI camera's ray counts; the result is true when that hit
            // is on the layer named UI.
            return hit.collider.gameObject.layer == LayerMask.NameToLayer("UI");
        }

        return false;
    }
}
