/*
 * On-screen directional pad. A press that lands on one of the child colliders starts a drag. The
 * drag offset from the press point is scaled to an 800-unit screen height, drawn as the pad's knob
 * clamped to dPadRange, and exposed as a unit vector through the static dPadDirection. When the
 * timer runs out without a drag, the hint animation returns and the background pulses between red
 * and white.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public UISprite dPadCenter;
	public UIWidget dPadBackground;
	public float dPadRange = 90f;
	public GameObject fingerAnimation;
	public float inactiveFingerTime = 15f;
	
	private float inactivityTimer;
	private int activeFingerIndex = -1;
	public static bool inUse = false;
	
	private Collider[] mColliders;
	
	private Vector3 startPosition;
	/// <summary>
	/// Static, so dPadDirection reads the last pad updated. It is zero when idle, and unit length
	/// or zero while dragging.
	/// </summary>
	private static Vector3 currentDelta;
	
	public static Vector2 dPadDirection { get { return new Vector2(currentDelta.x, currentDelta.y); } }
	
	void Awake()
	{
		fingerAnimation.SetActive(true);
		mColliders = GetComponentsInChildren<Collider>();
	}
	
	void OnEnable()
	{
		inUse = false;
		ResetDPad();
		inactivityTimer = 0f;
	}
	
	void Update()
	{
		inactivityTimer -= Time.deltaTime;
		if (inactivityTimer < 0f)
		{
			inactivityTimer = 0f;
			fingerAnimation.SetActive(true);
			
			dPadBackground.color = Color.Lerp(Color.red, Color.white, Mathf.PingPong(Time.time, 1f));
		}
		
		if (Input.GetMouseButtonDown(0) && CheckRaycast() )
		{
			inUse = true;
			dPadBackground.color = Color.green;
			startPosition = Input.mousePosition;
		}
		
		if (inUse && Input.GetMouseButton(0))
		{
			inactivityTimer = inactiveFingerTime;
			fingerAnimation.SetActive(false);
			
			Vector3 currentPosition = Input.mousePosition;
			Vector3 diff = currentPosition - startPosition;
			// e.g. 360 pixels up on a 720-pixel screen gives 400 units, which is longer than the
			// default range of 90, so the knob sits at 90.
			currentDelta = diff * 800 / (float)Screen.height; // 1280 x 720, 720 maps to 800, stretches to 889
			
			if (currentDelta.magnitude > dPadRange)
			{
				dPadCenter.transform.localPosition = currentDelta.normalized * dPadRange;
			}
			else
			{
				dPadCenter.transform.localPosition = currentDelta;
			}
			// Normalized after the knob is placed, so the knob keeps the clamped offset while the
			// direction is unit length.
			currentDelta.Normalize();
		}
		
		if (inUse && Input.GetMouseButtonUp(0))
		{
			inUse = false;
			ResetDPad();
		}
	}
	
	private void ResetDPad()
	{
		currentDelta = Vector3.zero;
		dPadBackground.color = Color.red;
		dPadCenter.transform.localPosition = Vector3.zero;
	}
	
	private bool CheckRaycast()
	{
		// Takes every hit along the ray, so a press counts even when other colliders lie in front
		// of the pad.
		RaycastHit[] hits = Physics.RaycastAll(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition));
		
		foreach (RaycastHit hit in hits)
		{
			foreach (Collider collider in mColliders)
			{
				if (hit.collider == collider)
					return true;
			}
		}
		
		return false;
	}
}
