/*
 * Combines the tracking flags of BookCoverCycle, DataNode and DigitalToy into isTracking, and each
 * frame Update uses it to choose between the pause, tracking and digital-toy menus and to set
 * arCull. Taps are routed here: they cycle book covers, toggle toy focus, or open the viewer and
 * stop the object tracker. A PlayerPrefs flag records the first tracking and shows the unlocked-VR
 * menu. Awake needs ARCameraController.i to exist already.
 */
using UnityEngine;

/// <summary>
/// Main controller.
/// This is a central script that everything sends notifications to
/// </summary>

public class MainController : MonoBehaviour {
    /// <summary>
    /// Static handle to the most recently woken instance, set in Awake.
    /// </summary>
    public static MainController i;

    public GameObject menu_Pause;
    public GameObject menu_Tracking;
    public GameObject menu_Viewer;
    public GameObject menu_DigitalToy;
    public GameObject menu_UnlockedVR;
    public GameObject resetAnimButton;
    public GameObject menu_tutorial;
    public GameObject coverTrackingArrows;
    public GameObject arCull;
    public GameObject LanguageValidation;

    public static bool isTracking {
        get {
            if( BookCoverCycle.isTracking ) return true;
            // DataNode.isTracking is a number, and any nonzero value counts as tracking.
            if( DataNode.isTracking != 0 ) return true;
            if( DigitalToy.isTracking ) return true;
            return false;
        }
    }

    public System.Collections.Generic.List<GameObject> knownTrackers = new System.Collections.Generic.List<GameObject>();

    public ToyModeController toyModeController;

    bool unlockedByScanning;

    void Awake() {
        i = this;
        // Replaces any inspector value of arCull with the AR camera's depth object.
        arCull = ARCameraController.i.arDepth;
    }

	void Start() {
        FingerGestures.OnFingerTap += HandleFingerGesturesOnTap;


        // Only the exact string "false", which is also the default for a missing key, reads as
        // locked; any other stored value counts as unlocked.
        unlockedByScanning = PlayerPrefs.GetString( "unlockedByScanning", "false" ) == "false" ? false : true;

        // This will only work on iOS and Android devices, it has no effect in the Unity editor
        if( !Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO ) ) {
            // If continuous autofocus can't be set, a single autofocus is triggered every second
            // after two seconds, and skipped while tracking.
            InvokeRepeating( "CameraFocus", 2f, 1f );
        }
	}

	void OnDisable() {
		FingerGestures.OnFingerTap -= HandleFingerGesturesOnTap;
	}

	void CameraFocus() {
		if( isTracking ) {
			// no need to change focus
			return;
		} else {
			Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO );
		}
	}

	/// <summary>
	/// A tracker is added only once, so knownTrackers holds no duplicates.
	/// </summary>
	public void FoundTracker( GameObject _tracker ) {
		if( !knownTrackers.Contains( _tracker ) ) {
			knownTrackers.Add( _tracker );
		}
	}

	public void LostTracker( GameObject _tracker ) {
		if( knownTrackers.Contains( _tracker ) ) {
			knownTrackers.Remove( _tracker );
		}
	}

	void GoHome() {
		Application.LoadLevel( 0 );
	}

	void HandleFingerGesturesOnTap( int finger, Vector2 fingerPos ) {

		// dont do anything if we are over the menu
		if( Physics.Raycast( UICamera.mainCamera.ScreenPointToRay( Input.mousePosition ) ) ) {
			return;
		}

		// While a book cover is tracked, a tap always advances the cover and ends here, without
		// checking what it hit.
		if( BookCoverCycle.isTracking ) {
			Debug.Log( "Book Cycle" );
			TapMeBookMode.i.CoverTapped();
			BookCoverCycle.instance.Next();
			return;
		}

		RaycastHit hit;
		if( Physics.Raycast( Camera.main.ScreenPointToRay( Input.mousePosition ), out hit ) ) {
			GameObject hitObject = hit.collider.gameObject;
			DigitalToy toyHit = hitObject.GetComponent<DigitalToy>();
			LabelNode labelNode = hitObject.GetComponent<LabelNode>();
			DataNode node = hitObject.GetComponent<DataNode>();

			Debug.Log( hitObject.name );

			// The toy is handled before the toysActive check, so it responds even when the rest of
			// the tap is ignored.
			if( toyHit != null ) {
				DigitalToyUI.ToggleFocus( toyHit );
				TapMeBookMode.i.DigitalToyTapped();
			}

			// trying to tap a toy while in AR mode
			if( toyModeController.toysActive ) {
				return;
			} else {
				// we hit a general model (windmill) or car guy
				if( labelNode != null || node != null ) {
					// this is here because viewer starts out as SetActive(false)
					Viewer.i.gameObject.SetActive( true );
					// Stops the object tracker from the next frame until the viewer closes.
					StartCoroutine( DisableTrackingWhileViewer() );
				}

				// we hit a windmill
				if( labelNode != null ) {
					Viewer.SetNodeLabel( labelNode );
				}

				// we hit a car guy
				if( node != null ) {
					// An object with both LabelNode and DataNode receives both calls.
					Viewer.SetNode( node );
					TapMeBookMode.i.BookTapped();
				}
			}

		}

	}

	void Update() {

		// This runs once: the saved flag makes later frames and launches skip it.
		if( !unlockedByScanning && isTracking ) {
			// unlocked VR!
			unlockedByScanning = true;
			PlayerPrefs.SetString( "unlockedByScanning", "true" );
			PlayerPrefs.Save();
			menu_UnlockedVR.SetActive( true );
		}

		// An open viewer overrides tracking: arCull stays on and all three menus are hidden.
		if( menu_Viewer.activeSelf ) {
			arCull.SetActive( true );
			if( menu_Pause.activeSelf ) {
				menu_Pause.SetActive( false );
			}
			if( menu_Tracking.activeSelf ) {
				menu_Tracking.SetActive( false );
			}
			if( menu_DigitalToy.activeSelf ) {
				menu_DigitalToy.SetActive( false );
			}
		} else {
			// hide/show arCull based on tracking
			arCull.SetActive( !isTracking );

			if( !isTracking ) {
				if( !menu_Pause.activeSelf ) {
					menu_Pause.SetActive( true );
				}
				if( menu_Tracking.activeSelf ) {
					menu_Tracking.SetActive( false );
				}
				if( menu_DigitalToy.activeSelf ) {
					menu_DigitalToy.SetActive( false );
				}

			} else {
				// tracking something
				bool availableReset = DataNode.isTracking == 3 || DataNode.isTracking == 2 || ( BookCoverCycle.isTracking && BookCoverCycle.isTrackingPlatter );
				// Example: DataNode.isTracking 2 gives true, and active toys turn it off. If a
				// book cover is tracked, the platter flag alone decides, even with toys active.
				if( toyModeController.toysActive ) availableReset = false;
				if( BookCoverCycle.isTracking ) availableReset = BookCoverCycle.isTrackingPlatter;
				resetAnimButton.SetActive( availableReset );

				if( menu_Pause.activeSelf ) {
					menu_Pause.SetActive( false );
				}

				if( DigitalToy.isTracking ) {
					// hide general menu and show digital toy menu

					if( menu_Tracking.activeSelf ) {
						menu_Tracking.SetActive( false );
					}
					if( !menu_DigitalToy.activeSelf ) {
						menu_DigitalToy.SetActive( true );
					}

				} else {

					// show general menu and hide digital toy menu

					if( !menu_Tracking.activeSelf ) {
						menu_Tracking.SetActive( true );
					}

					if( menu_DigitalToy.activeSelf ) {
						menu_DigitalToy.SetActive( false );
					}
				}
			}
		}

		// Book Cover buttons/arrows

		coverTrackingArrows.SetActive( BookCoverCycle.isTracking );

	}

	System.Collections.IEnumerator DisableTrackingWhileViewer() {
		yield return null;

		var tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();
		if( tracker != null ) {
			tracker.Stop();
		} else {
			Debug.Log( "ImageTracker null" );
		}

		// Polled each frame; if the tracker was null, nothing is restarted.
		while( Viewer.isActive ) {
			yield return null;
		}

		if( tracker != null )
			tracker.Start();
	}

	public void BackToMenu() {
		Application.LoadLevel( "ForceMemoryDumpScene" );
	}

	public void ResetAnimation() {
		// Value 2 respawns the platter, value 1 resets the toy, and value 3 does both.
		if( DataNode.isTracking == 3 || DataNode.isTracking == 2 )
			DataNode.RespawnPlatter();
		if( DataNode.isTracking == 3 || DataNode.isTracking == 1 )
			DataNode.ResetToyRotScale();
		if( BookCoverCycle.isTracking && BookCoverCycle.isTrackingPlatter )
			BookCoverCycle.instance.Show();
	}


	/// <summary>
	/// The cover buttons act only while a book cover is tracked.
	/// </summary>
	public void NextCover() {
		if( BookCoverCycle.isTracking ) {
			BookCoverCycle.instance.Next();
			TapMeBookMode.i.CoverTapped();
		}
	}

	public void LastCover() {
		if( BookCoverCycle.isTracking ) {
			BookCoverCycle.instance.Last();
			TapMeBookMode.i.CoverTapped();
		}
	}

}
