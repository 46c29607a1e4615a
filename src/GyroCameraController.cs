/*
 * Steers an inner camera rig either through the gyroscope controller or through an on-screen d-pad
 * dragged by one finger. It hides the rig while the Viewer is active or while any override object
 * is active. A touch on the d-pad's collider switches off the gyro controller and subscribes move
 * and up handlers for that finger; lifting the finger restores the down handler. Update turns the
 * rig from the d-pad values and rolls it when it tips past 135 degrees. It shows a look-around
 * prompt after 5 seconds of a still gyro or 15 seconds of an idle d-pad.
 */
using UnityEngine;
using System.Collections;

public class GyroCameraController : MonoBehaviour {
    public UnityEngine.GameObject cInner;
    public GyroController controller;
    public UISprite dPadDongle;
    private const float UIRootHeight = 200;
    public float dPadRange = 90;
    public UnityEngine.GameObject GyroButton;
    public VRModeInput vrInput;
    public UIWidget dPadBackground;
    public GameObject[] overrideVRObjects;
    public GameObject lookAroundPrompt;
    public GameObject lookAroundPromptDeleteChild;
    public Camera vrCam;

    /// <summary>
    /// -1 means no finger owns the d-pad. Only the finger that hit it drives moves and release.
    /// </summary>
    private int activeFingerIndex = -1;
    /// <summary>
    /// The d-pad background pulses until the first touch on it, then keeps its solid color.
    /// </summary>
    private bool blinking = true;
    /// <summary>
    /// The d-pad offset, each axis in -1 to 1, which Update reads as turn rates.
    /// </summary>
    private float xVal, yVal;

    private float joystickTimer;
    private float accelerometerTimer;
    private Vector3 lastVRRotation;

    void OnEnable() {
        FingerGestures.OnFingerDown += CheckFingerHit;
        GyroButton.SetActive(false);
        controller.enabled = SystemInfo.supportsGyroscope;
        ColorDpad();
    }

    void ColorDpad() {
        if (controller.enabled) {
            dPadBackground.color = Color.red;
        } else {
            dPadBackground.color = Color.green;
        }
    }

    void OnDisable() {
        FingerGestures.OnFingerDown -= CheckFingerHit;
        FingerGestures.OnFingerMove -= CheckFingerMove;
        FingerGestures.OnFingerUp -= CheckFingerUp;
    }

    private void CheckFingerHit(int fingerIndex, Vector2 fingerPos) {
        RaycastHit hit;
        if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
            // Only a hit on the d-pad's parent collider claims the finger. Swapping the down
            // handler for the move and up handlers keeps another touch from taking over.
            if (hit.collider == dPadDongle.transform.parent.GetComponent<Collider>()) {
                activeFingerIndex = fingerIndex;
                FingerGestures.OnFingerDown -= CheckFingerHit;
                FingerGestures.OnFingerUp += CheckFingerUp;
                FingerGestures.OnFingerMove += CheckFingerMove;
                controller.enabled = false;
                ColorDpad();
                if (SystemInfo.supportsGyroscope) {
                    GyroButton.SetActive(true);
                }
                // Re-aims the rig along its current forward with world up, which clears any roll
                // left from gyro control.
                cInner.transform.LookAt(cInner.transform.position + cInner.transform.forward, Vector3.up);
                // Applies the touch point at once, so the dongle jumps under the finger.
                CheckFingerMove(fingerIndex, fingerPos);
                blinking = false;
            }
        }
    }

    private void CheckFingerMove(int fingerIndex, Vector2 fingerPos) {
        if (fingerIndex != activeFingerIndex) return;

        // Maps the finger to centered coordinates scaled by screen height, so the top edge is 1.
        // On a 1080 px tall screen, a finger 270 px above center gives y = 0.5.
        var v = ((fingerPos - new Vector2(Screen.width / 2, Screen.height / 2))*2) / Screen.height;
        Vector3 p = dPadDongle.transform.parent.worldToLocalMatrix.MultiplyPoint(Vector3.up * UIRootHeight + new Vector3(v.x, v.y));
        // Clamps the dongle to a circle of radius dPadRange. At 90, a point 180 units out lands 90
        // out in the same direction, which gives a value of 1 below.
        if (p.sqrMagnitude > dPadRange * dPadRange) {
            p = p.normalized * dPadRange;
        }
        if (lookAroundPrompt.activeSelf) {
            lookAroundPrompt.SetActive(false);
        }
        dPadDongle.transform.localPosition = p;
        xVal = p.x / dPadRange;
        yVal = p.y / dPadRange;
        // Any movement resets the idle timer that triggers the prompt.
        joystickTimer = 0;
    }

    private void CheckFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
        if (fingerIndex != activeFingerIndex) return;

        FingerGestures.OnFingerMove -= CheckFingerMove;
        FingerGestures.OnFingerUp -= CheckFingerUp;
        // Re-arms the down handler, so the next touch can claim the d-pad again.
        FingerGestures.OnFingerDown += CheckFingerHit;

        ResetDPadDongle();
    }

    private void ResetDPadDongle() {
        dPadDongle.transform.localPosition = Vector3.zero;
        xVal = yVal = 0;
    }

    void Update() {
        if (blinking) dPadBackground.color = Color.Lerp(Color.red, Color.white, Mathf.PingPong(Time.time, 1));

        // An active override object hides the rig and skips all steering and the prompt timers for
        // this frame.
        foreach (var go in overrideVRObjects) {
            if (go == null) {
                continue;
            }
            if (go.activeInHierarchy) {
                cInner.SetActive(false);
                return;
            }
        }
        if (Viewer.isActive) {
            if (cInner.activeSelf) {
                cInner.SetActive(false);
            }
            return;
        } else {
            if (!cInner.activeSelf) {
                cInner.SetActive(true);
            }
        }
        if (!controller.enabled) {
            joystickTimer += Time.deltaTime;

            // When the rig's up tips more than 135 degrees from world up, a roll is started.
            // TwistCamera returns at once if a roll is already running.
            if (Vector3.Angle(Vector3.up, cInner.transform.up) > 135) {
                StartCoroutine(TwistCamera());
            }
            // Yaw turns about world up at up to 90 degrees per second. Pitch turns about the rig's
            // own right at half that rate and pauses during a roll.
            cInner.transform.Rotate(Vector3.up, xVal * 90f * Time.deltaTime, Space.World);
            if (!isTwisting) {
                cInner.transform.Rotate(Vector3.right, -yVal * 90f * Time.deltaTime * 0.5f, Space.Self);
            }
        }
        if (controller.enabled) {
            MeasureAccelerometer();
        }
        // Five seconds of a still gyro, or fifteen of an idle d-pad, shows the prompt for four
        // seconds and resets both timers.
        if (accelerometerTimer > 5f || joystickTimer > 15f) {
            accelerometerTimer = 0;
            joystickTimer = 0;
            if (!lookAroundPrompt.activeSelf) {
                StartCoroutine(GyroPrompt());
            }
        }
    }

    void MeasureAccelerometer() {
        accelerometerTimer += Time.deltaTime;

        // Compares Euler angles from frame to frame. A change of more than 2 degrees counts as
        // looking around and resets the timer.
        Vector3 diff = lastVRRotation - controller.transform.rotation.eulerAngles;
        if (diff.magnitude > 2) {
            accelerometerTimer = 0;
            if (lookAroundPrompt.activeSelf) {
                lookAroundPrompt.SetActive(false);
            }
        }
        lastVRRotation = controller.transform.rotation.eulerAngles;
    }

    IEnumerator GyroPrompt() {
        lookAroundPrompt.SetActive(true);
        yield return new WaitForSeconds(4);
        lookAroundPrompt.SetActive(false);
        accelerometerTimer = 0;
    }

    /// <summary>
    /// Hands control back to the gyroscope: it re-colors the d-pad, hides the button, drops the
    /// move and up handlers and centers the dongle.
    /// </summary>
    private void EnableGyro() {
        controller.enabled = true;
        ColorDpad();
        GyroButton.SetActive(false);
        FingerGestures.OnFingerMove -= CheckFingerMove;
        FingerGestures.OnFingerUp -= CheckFingerUp;
        ResetDPadDongle();
    }

    bool isTwisting = false;
    
    IEnumerator TwistCamera() {
        if (isTwisting) yield break;
        isTwisting = true;

        yield return null;

        float twistTime = .5f;
        // Rolls at 360 degrees per second for half a second, 180 degrees in all. The step after
        // the loop uses the leftover time, so the total comes out exact.
        while (twistTime > Time.deltaTime) {
            twistTime -= Time.deltaTime;
            cInner.transform.Rotate(Vector3.forward, 360f*Time.deltaTime, Space.Self);
            yield return null;
        }
        cInner.transform.Rotate(Vector3.forward, 360 * twistTime, Space.Self);
        yield return null;
        isTwisting = false;
    }

    public UISlider zoomSlider;

    public void ZoomCamera() {
        if (Viewer.isActive)
            return;
        // Maps the slider's 0 to 1 onto a field of view from 60 down to 25 degrees; at 0.5 it is
        // 42.5.
        vrCam.fieldOfView = Mathf.Lerp(60,25, UIProgressBar.current.value);
    }

    public void DeleteLookAroundPrompt() {
        Destroy(lookAroundPromptDeleteChild);
    }
}
