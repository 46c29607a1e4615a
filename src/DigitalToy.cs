/*
 * Runs one image-tracked toy. Vuforia tracking callbacks enable or reset the toy and add it to or
 * remove it from a shared static list of active toys. On being found, the toy starts hidden or
 * shown according to DigitalToyUI.ShouldBeShown. HideChild and ShowChild are coroutines that
 * animate a chamber in three timed phases and switch renderers off at the end of hiding or on at
 * the start of showing. SetHidden and SetShown jump straight to those end states. Update stores
 * each active toy's angle from the camera's view direction, and NearestToyToCenter uses that angle
 * to pick a toy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DigitalToy : MonoBehaviour,Vuforia.ITrackableEventHandler {

	/// <summary>
	/// Filled in Awake with inactive children included, so hiding and showing also switch renderers
	/// on objects that start inactive.
	/// </summary>
	private Renderer[] rends;
	/// <summary>
	/// Length in real-time seconds of each animation phase. Each phase's elapsed time is divided by
	/// one of these, so that phase takes that long. The three phases add up to 1.5 s, the same as
	/// timeToWait.
	/// </summary>
	public const float timeToShrink = 0.5f;
	public const float timeToDrop = 0.5f;
	public const float timeToClose = 0.5f;

	public enum PagePosition { TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
	public PagePosition pagePosition;

	public AudioClip attackSound;
	public GameObject mChild;
	private GameObject mToy;
	[HideInInspector] public Transform cullChamber;
	private Transform cullChamberLid;
	private Transform cullChamberFloor;
	public Animation mAnim;
	public GameObject mySpinner;
	
	/// <summary>
	/// True from tracking found until tracking lost; only while it is true does Update refresh
	/// mAngle.
	/// </summary>
	[HideInInspector] public bool isActive;
	private bool isHidingToy;
	/// <summary>
	/// Angle in degrees (0 to 180) between the camera's forward direction and the direction to this
	/// toy. It is not updated after tracking is lost.
	/// </summary>
	private float mAngle;
	/// <summary>
	/// Shared by every toy and created lazily on the first tracking-found event, so it can be null
	/// before any toy has been found.
	/// </summary>
	public static List<DigitalToy> activeToys;
	public static float timeToWait { get { return 1.5f; } }
	private Vector3 defaultToyScale = Vector3.one;
	public string name = string.Empty;
	private GameObject myTapMe;
	public string walkAnimName = "walk";
	public string runAnimName = "run";

	private GameObject hideChild;
	public GameObject fmGround;

	public static bool isTracking
	{
		get { return activeToys != null && activeToys.Count > 0; }
	}

	/// <summary>
	/// Returns the toy with the smallest mAngle, keeping the earlier toy on a tie. For angles 12,
	/// 5, 5 it returns the second toy. Returns null when no toy is tracked.
	/// </summary>
	public static DigitalToy NearestToyToCenter()
	{
		if(activeToys == null) { return null; }
		if(activeToys.Count == 0) { return null; }
		if(activeToys.Count == 1) { return activeToys[0]; }
		
		DigitalToy returnToy = activeToys[0];
		for(int i = 1; i < activeToys.Count; i++)
		{
			if(activeToys[i].mAngle < returnToy.mAngle)
			{
				returnToy = activeToys[i];
			}
		}
		return returnToy;
	}
	
	private static string currentAnimation = string.Empty;
	/// <summary>
	/// Acts on DigitalToyUI.FocusedToy, not on an instance. The spinner is stopped and its rotation
	/// reset before the clip check, so this happens even when the clip turns out to be missing.
	/// "Flip" goes to DigitalToyUI.i.Flip instead of a clip.
	/// </summary>
	public static void PlayAnimation(string animationName)
	{
		if(DigitalToyUI.FocusedToy == null) { Debug.LogWarning("Null focus toy"); return; }

		DigitalToyUI.FocusedToy.mySpinner.GetComponent<Animation>().Stop();
		DigitalToyUI.FocusedToy.mySpinner.transform.localRotation = Quaternion.identity;

		if (animationName == "Flip")
		{
			DigitalToyUI.i.Flip();
			NGUITools.PlaySound(DigitalToyUI.FocusedToy.attackSound);
		}
		else if(DigitalToyUI.FocusedToy.mAnim.GetClip(animationName) == null)
		{
			Debug.Log(DigitalToyUI.FocusedToy.mToy.name + " does not have '" + animationName + "' animationClip");
			return;
		}
		else
		{

			DigitalToyUI.FocusedToy.mAnim.CrossFade(animationName);
			if(animationName == "Attack")
			{
				NGUITools.PlaySound(DigitalToyUI.FocusedToy.attackSound);
			}
		}
	}

	/// <summary>
	/// Expects the child paths offset/Child, offset/CullChamber (with innerLid and innerFloor) and
	/// offset/TapMe, and expects mAnim to be assigned. A missing one fails with a null reference
	/// here.
	/// </summary>
	void Awake()
	{
		rends = GetComponentsInChildren<Renderer>(true);
		mChild = transform.Find("offset").Find("Child").gameObject;

		mToy = mAnim.gameObject;
		// Kept so OnTrackingLost can restore the toy's scale.
		defaultToyScale = mToy.transform.localScale;
		cullChamber = transform.Find("offset").Find("CullChamber");
		cullChamberLid = cullChamber.Find("innerLid");
		cullChamberFloor = cullChamber.Find("innerFloor");
		cullChamberFloor.GetComponent<Renderer>().enabled = false;
		// Reparents the child onto the chamber floor, so moving the floor carries the child down
		// and up.
		mChild.transform.parent = cullChamberFloor;	
		myTapMe = transform.Find("offset").Find("TapMe").gameObject;
	}
	void Start() {
		// The same CullChamber object as cullChamber; it is turned on and off with tracking.
		hideChild = gameObject.transform.Find("offset").Find("CullChamber").gameObject;

        GetComponent<Vuforia.TrackableBehaviour>().RegisterTrackableEventHandler(this);
	}
	
	public void OnTrackableStateChanged (Vuforia.TrackableBehaviour.Status previousStatus, Vuforia.TrackableBehaviour.Status newStatus)
	{
		// Three statuses count as found; every other status counts as lost. A repeated status runs
		// the handler again.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED || newStatus == Vuforia.TrackableBehaviour.Status.TRACKED || newStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}
	/// <summary>
	/// Shrinks the child to half scale, lowers the floor one unit, closes the lid, then disables
	/// all renderers. Time comes from realtimeSinceStartup, so timeScale does not affect it. Each
	/// frame applies the elapsed value from the previous frame, so the first frame applies the
	/// start value.
	/// </summary>
	public IEnumerator HideChild()
	{
		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0;
		
		// SHRINK CHILD
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		// Only the x component is read, and it is applied to all three axes.
		float startScale = mChild.transform.localScale.x;
		while(elapsed < 1)
		{
			mChild.transform.localScale = Vector3.Lerp(Vector3.one * startScale, Vector3.one * 0.5f, elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToShrink;
			yield return null;
		}
		
		// LOWER CHILD
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		while(elapsed < 1)
		{
			cullChamberFloor.transform.localPosition = Vector3.Lerp(Vector3.zero, -Vector3.up, elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToDrop;
			yield return null;
		}
		cullChamberFloor.transform.localPosition = -Vector3.up;
		
		// CLOSE LID
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		while (elapsed < 1)
		{
			cullChamberLid.localScale = Vector3.one.WithX(elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToClose;
			yield return null;
		}
		cullChamberLid.localScale = Vector3.one;
		// Renderers go off only after the lid has closed. Null entries are skipped.
		foreach(Renderer r in rends)
		{
			if(r != null)
			{
				r.enabled = false;
			}
		}
	}

	/// <summary>
	/// The reverse of HideChild. Renderers are enabled first so the lid opening can be seen. With
	/// isFocus the child grows to 3 instead of 1.
	/// </summary>
	public IEnumerator ShowChild(bool isFocus = false)
	{
		foreach(Renderer r in rends)
		{
			if(r != null)
			{
				r.enabled = true;
			}
		}

		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0;

		// GET LID UP
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		while (elapsed < 1)
		{
			cullChamberLid.localScale = Vector3.one.WithX(1 - elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToClose;
			yield return null;
		}
		cullChamberLid.localScale = Vector3.zero;
		
		// BRING CHILD UP
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		while (elapsed < 1)
		{
			cullChamberFloor.transform.localPosition = Vector3.Lerp(-Vector3.up, Vector3.zero, elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToDrop;
			yield return null;
		}
		cullChamberFloor.transform.localPosition = Vector3.zero;
		
		// GROW CHILD
		startTime = Time.realtimeSinceStartup;
		elapsed = 0;
		while(elapsed < 1)
		{
			mChild.transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one * (isFocus ? 3 : 1), elapsed);
			elapsed = (Time.realtimeSinceStartup - startTime) / timeToShrink;
			yield return null;
		}
		mChild.transform.localScale = Vector3.one * (isFocus ? 3 : 1);
	}

	/// <summary>
	/// The end state of ShowChild without animation. The child's scale is not changed.
	/// </summary>
	public void SetShown()
	{
		cullChamberLid.localScale = Vector3.zero;
		cullChamberFloor.transform.localPosition = Vector3.zero;
		foreach(Renderer r in rends)
		{
			if(r != null)
			{
				r.enabled = true;
			}
		}
	}
	/// <summary>
	/// The end state of HideChild without animation. The child's scale is not changed.
	/// </summary>
	public void SetHidden()
	{
		cullChamberFloor.transform.localPosition = -Vector3.up;
		cullChamberLid.localScale = Vector3.one;
		foreach (Renderer r in rends)
		{
			if (r != null)
			{
				r.enabled = false;
			}
		}
	}

	void Update()
	{
		if(isActive) 
		{
			mAngle = Vector3.Angle(Camera.main.transform.forward, (transform.position - Camera.main.transform.position));
		}

		// Whenever no clip is playing, this crossfades back to "Idle", so one-off clips return to
		// Idle when they finish.
		if(!mAnim.isPlaying)
		{
			mAnim.CrossFade("Idle");
		}
	}
	private void OnTrackingFound()
	{
		GetComponent<Collider>().enabled = isActive = true;
		
		// The assignment inside the condition records in isHidingToy whether the toy was put into
		// the hidden state.
		if(isHidingToy = !DigitalToyUI.ShouldBeShown(this))
		{
			SetHidden();
		}
		else
		{
			SetShown();
		}
		
		if(activeToys == null) { activeToys = new List<DigitalToy>(); }
		if(!activeToys.Contains(this)) { activeToys.Add(this); }
		mToy.SetActive(true);

		hideChild.SetActive(true);

		// fmGround is switched only if it is a direct child of this transform.
		foreach(Transform t in transform)
		{
			if(t.gameObject == fmGround)
			{
				fmGround.SetActive(true);
			}
		}
		
		foreach(MeshRenderer tapMe in myTapMe.GetComponentsInChildren<MeshRenderer>())
		{
			tapMe.enabled = true;
		}

		// Focused toy gets child scale 1.5, other toys 0.5, and all toys 1 when nothing is
		// focused.
		if(DigitalToyUI.FocusedToy != null)
		{
			if(DigitalToyUI.FocusedToy == this)
			{
				mChild.transform.localScale = Vector3.one * 1.5f;
			}
			else
			{
				mChild.transform.localScale = Vector3.one * 0.5f;
			}
		}
		else
		{
			mChild.transform.localScale = Vector3.one;
		}
	}
	/// <summary>
	/// Restores the shown state and the toy's default scale and moves this transform back to the
	/// origin, so the next tracking-found event starts from a known state.
	/// </summary>
	private void OnTrackingLost()
	{
		GetComponent<Collider>().enabled = isActive = isHidingToy = false;
		SetShown();

		mToy.transform.localScale = defaultToyScale;
		
		if(activeToys != null)
		{
			activeToys.Remove(this);
		}
		
		mToy.SetActive(false);
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	

		hideChild.SetActive(false);


		foreach (Transform t in transform)
		{
			if (t.gameObject == fmGround)
			{
				fmGround.SetActive(false);
			}
		}
		
		foreach(MeshRenderer tapMe in myTapMe.GetComponentsInChildren<MeshRenderer>())
		{
			tapMe.enabled = false;
		}
	}
}
