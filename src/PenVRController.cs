/*
 * Orbit camera for the pen view. One-finger drags turn cameraPivot, pinches step the camera's
 * zoom, and Update eases the pivot toward a target position and scale set by FocusTarget or the
 * reset methods. Input handling and the camera itself are suspended while
 * PenReleaseAnimation.releasingAnimal is set.
 */
using UnityEngine;

public class PenVRController : MonoBehaviour {

    public static PenVRController i;

    public Transform cameraPivot;
    public Camera VRCamera;

    public Transform startPosition;

    public float zoomSpeed = 1f;

    public float minZoom = -15f;
    public float maxZoom = -30f;

    float zoomVal = 0.75f;

    public float rotateSpeed = 1f;

    public float minPivot = 15f;
    public float maxPivot = 55f;

    void Awake() {
        i = this;
    }

    /// <summary>
    /// Each enable resets the pitch to 15 degrees, the zoom to 0.75 and the pivot to startPosition;
    /// OnDisable removes the handlers added here.
    /// </summary>
    void OnEnable() {

        FingerGestures.OnFingerDragMove += HandleOnFingerDragMove;
        FingerGestures.OnPinchMove += HandleOnPinchMove;

        zoomVal = 0.75f;
        cameraPivot.rotation = Quaternion.Euler(15, 0, 0);
        UpdateZoom();
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
        cameraPivot.position = targetPosition;
        cameraPivot.localScale = Vector3.one;
    }

    public float cameraMoveSpeed = 1f;
    public float cameraScaleSpeed = 1f;

    Vector3 targetPosition;
    float targetScaleFactor;

    void Update() {

        VRCamera.enabled = !PenReleaseAnimation.releasingAnimal;

        // The pivot moves at cameraMoveSpeed units per second and stops within 0.1 units. Scale
        // uses MoveTowards, which lands exactly on the target, so its exact comparison ends.
        if (Vector3.Distance(targetPosition, cameraPivot.position) > 0.1f) {
            cameraPivot.position = Vector3.MoveTowards(cameraPivot.position, targetPosition, Time.deltaTime * cameraMoveSpeed);
        }
        if (cameraPivot.localScale.x != targetScaleFactor) {
            cameraPivot.localScale = Vector3.MoveTowards(cameraPivot.localScale, Vector3.one * targetScaleFactor, Time.deltaTime * cameraScaleSpeed);
        }
    }

    void OnDisable() {

        FingerGestures.OnFingerDragMove -= HandleOnFingerDragMove;
        FingerGestures.OnPinchMove -= HandleOnPinchMove;

    }

    void HandleOnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {

        if (PenReleaseAnimation.releasingAnimal) {
            return;
        }

        if (Joystick.inUse) {
            return;
        }

        Vector3 rot = cameraPivot.rotation.eulerAngles;

        // Drag is scaled by screen width; a 100-pixel drag on a 1000-pixel-wide screen at 0.02 s
        // per frame with rotateSpeed 1 turns about 0.1 * 2 * 0.02 * 57.3 ≈ 0.23 degrees.
        rot += new Vector3(-delta.y / Screen.width, delta.x / Screen.width, 0) * 2f * Time.deltaTime * Mathf.Rad2Deg * rotateSpeed;

        // Pitch is limited to the range minPivot to maxPivot, while yaw is free.
        rot.x = Mathf.Clamp(rot.x, minPivot, maxPivot);

        cameraPivot.rotation = Quaternion.Euler(rot);
    }

    void HandleOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
        if (PenReleaseAnimation.releasingAnimal) {
            return;
        }
        // Only the sign of delta matters; with the default zoomSpeed of 1, any pinch jumps zoomVal
        // straight to 0 or 1.
        float zoomChange = (delta < 0 ? 1 : -1) * zoomSpeed;
        zoomVal = Mathf.Clamp01(zoomVal + zoomChange);
        UpdateZoom();
        

    }

    void UpdateZoom() {
        // A zoomVal of 0 puts the camera at z = minZoom and 1 puts it at z = maxZoom; the default
        // 0.75 gives -26.25 with the default limits.
        VRCamera.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, minZoom), new Vector3(0, 0, maxZoom), zoomVal);
    }

    public void FocusTarget ( Vector3 _position, float _zoomFactor ) {
        targetPosition = _position;
        targetScaleFactor = _zoomFactor;
    }

    public void ResetCamera () {
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
    }

    /// <summary>
    /// Unlike ResetCamera, the position jumps at once, while the scale still eases back to 1.
    /// </summary>
    public void ResetSnap () {
        cameraPivot.position = startPosition.position;
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
    }

}
