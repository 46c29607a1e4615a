/*
 * Controls one toy target found by Vuforia: the toy model, its breakable labels crate, its labels
 * and skeleton, and a tap-me prompt. Tracking events, or the forceOn and forceOff inspector flags,
 * go through OnTrackingFound and OnTrackingLost. These report to ToySceneController and then
 * rebuild the visible pieces in UpdateTracking. The first tap breaks the crate and scales the
 * labels in. Later taps open the Viewer on this target's DataNode, and the prompt then stays
 * hidden until 30 seconds of tracking with the Viewer closed have passed.
 */
using UnityEngine;
using Vuforia;
using System;
using System.Collections.Generic;

public class ToySceneToyPlatform : MonoBehaviour, ITrackableEventHandler
{

    public List<GameObject> tapMeObjects;
    public ToySceneController toySceneController;
    public DataNode myDataNode;

    public GameObject myToy;
    public GameObject labelsObject;
    public GameObject skeletonObject;

    private bool xRayModeActive = false;

    public bool crateDetonated { get; set; }
    public bool labelsCrateTapped { get; set; }

    float totalInactivityTime = 30f;
    float inactivityTimer;

    public GameObject myLabelsCratePrefab;
    GameObject myLabelsCrate;

    LabelFlair myLabelFlair;

    private bool tappedLabels;

    public GameObject myTapMe;

    void Awake()
    {
        crateDetonated = false;
        // The labels crate shows until its first tap breaks it.
        labelsCrateTapped = false;

        myLabelFlair = labelsObject.GetComponent<LabelFlair>();
    }

    // Use this for initialization
    void Start()
    {
        TrackableBehaviour trackableBehaviour = GetComponent<TrackableBehaviour>();

        // Registering makes Vuforia call OnTrackableStateChanged on each status change; without a
        // TrackableBehaviour, only the force flags drive tracking.
        if (trackableBehaviour)
            trackableBehaviour.RegisterTrackableEventHandler(this);
    }

    public bool forceOn = false;
    public bool forceOff = false;

    void Update()
    {
        // Each inspector flag fires one found or lost event and then resets itself.
        if (forceOn)
        {
            forceOn = false;
            OnTrackingFound();
        }
        if (forceOff)
        {
            forceOff = false;
            OnTrackingLost();
        }

        // Counts down only while the target is tracked, after a Viewer tap, and while the Viewer
        // is closed. After 30 seconds it clears tappedLabels so the tap-me prompt shows again,
        // then rearms.
        if (isTracking && tappedLabels && !Viewer.isActive)
        {
            inactivityTimer -= Time.deltaTime;
            if (inactivityTimer < 0)
            {
                tappedLabels = false;
                UpdateTracking();
                inactivityTimer = totalInactivityTime;
            }

        }
    }

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Detected, tracked and extended-tracked count as found; any other status counts as lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();

        }
        else
        {
            OnTrackingLost();
        }
    }

    /// <summary>
    /// Shared by all platforms; holds every platform currently tracked.
    /// </summary>
    private static List<ToySceneToyPlatform> trackedToys = new List<ToySceneToyPlatform>();
    private bool isTracking = false;
    private bool ignoreNextLostTracking = false;
    public bool cardIsTracking
    {
        get
        {
            return isTracking;
        }
    }

    void OnTrackingFound()
    {
        // If the chosen language is not English and is still locked, the target is not reported.
        // The validation screen shows instead, and the next lost event is skipped so the
        // controller never receives a loss it did not see found.
        if (!AuthCheck.IsLanguageUnlocked() && LanguageDictionary.currentLanguage != "English")
        {
            ignoreNextLostTracking = true;
            toySceneController.LanguageValidation.SetActive(true);
            return;
        }

        // The controller is told first; then the platform's own state is set and the inactivity
        // timer restarts.
        toySceneController.FoundTracker(gameObject);

        if (!trackedToys.Contains(this))
        {
            trackedToys.Add(this);
        }

        isTracking = true;

        xRayModeActive = false;

        inactivityTimer = totalInactivityTime;

        UpdateTracking();
    }

    void OnTrackingLost()
    {

        if (ignoreNextLostTracking)
        {
            ignoreNextLostTracking = false;
            return;
        }

        toySceneController.LostTracker(gameObject);

        if (trackedToys.Contains(this))
        {
            trackedToys.Remove(this);
        }
        isTracking = false;

        UpdateTracking();

        // When lost, the target is moved back to the origin.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

    }

    public void UpdateTracking()
    {
        if (isTracking)
        {
            TurnOffCrateCreature();

            // Until the crate is tapped, each call while tracked replaces the crate with a fresh
            // copy of the scene template. The copy gets the same parent and the same local
            // position, rotation and scale.
            if (!labelsCrateTapped)
            {
                if (myLabelsCrate != null)
                    Destroy(myLabelsCrate);
                myLabelsCrate = GameObject.Instantiate(myLabelsCratePrefab);
                myLabelsCrate.transform.parent = myLabelsCratePrefab.transform.parent;
                myLabelsCrate.transform.localPosition = myLabelsCratePrefab.transform.localPosition;
                myLabelsCrate.transform.localRotation = myLabelsCratePrefab.transform.localRotation;
                myLabelsCrate.transform.localScale = myLabelsCratePrefab.transform.localScale;
                myLabelsCrate.SetActive(true);
                myLabelsCrate.name = myLabelsCratePrefab.name;
            }
        }
        else
        {
            TurnOffCrateCreature();

            if (myLabelsCrate != null)
                Destroy(myLabelsCrate);
        }

        myToy.SetActive(isTracking);
        // Labels show when x-ray is off, or when x-ray and labels are both on.
        labelsObject.SetActive((toySceneController.toyModeXrayLabelsActive && toySceneController.toyModeXrayActive) || !toySceneController.toyModeXrayActive);
        if (skeletonObject != null)
            skeletonObject.SetActive(toySceneController.toyModeXrayActive);

        myTapMe.SetActive(isTracking && !tappedLabels);

        if (isTracking && labelsCrateTapped)
        {
            myLabelFlair.ScaleLabelsIn();
        }

        // The collider is enabled only while tracked, so a lost target cannot take taps.
        GetComponent<Collider>().enabled = isTracking;
    }

    void TurnOffCrateCreature()
    {
        myTapMe.SetActive(false);
    }

    public void OnTap()
    {

        // The first tap, while a crate exists and the labels are not yet scaled in, breaks the
        // crate. The GUI refresh then re-evaluates the x-ray toggles now that labelsCrateTapped is
        // true.
        if (myLabelsCrate != null && !myLabelFlair.labelsScaledIn)
        {
            myLabelsCrate.SendMessage("triggerBreak");
            myLabelFlair.ScaleLabelsIn();
            labelsCrateTapped = true;

            toySceneController.UpdateTrackingGUI();

        }
        else
        {


            tappedLabels = true;

            myTapMe.SetActive(false);
            Viewer.SetNode(myDataNode);
        }


    }

}
