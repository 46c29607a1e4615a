/*
 * Reports through the static isTracking flag whether this Vuforia target is tracked, and plays a
 * sound loaded from Resources when tracking is found. Awake stores this component in instance, and
 * Start registers it for tracking callbacks.
 */
using UnityEngine;

public class VRTracking : MonoBehaviour,Vuforia.ITrackableEventHandler {
    /// <summary>
    /// Static, so it is shared by every VRTracking component; each callback overwrites the value
    /// the others set.
    /// </summary>
    private static bool trackingVR = false;
    public static VRTracking instance = null;
    public static bool isTracking { get { return trackingVR; } }

    AudioClip trackingBoop;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        GetComponent<Vuforia.TrackableBehaviour>().RegisterTrackableEventHandler(this);
        trackingBoop = Resources.Load("TrackingBoop") as AudioClip;

    }

    public void OnTrackableStateChanged(Vuforia.TrackableBehaviour.Status previousStatus, Vuforia.TrackableBehaviour.Status newStatus)
    {
        // The same three statuses count as found. A repeated found status plays the sound again.
        if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED || newStatus == Vuforia.TrackableBehaviour.Status.TRACKED || newStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED)
        {

            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    void OnTrackingFound()
    {
        Debug.LogWarning("Tracking");
        NGUITools.PlaySound(trackingBoop, 1f);
        trackingVR = true;
    }

    void OnTrackingLost()
    {
        trackingVR = false;
    }
}
