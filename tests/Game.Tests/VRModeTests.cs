/*
 * Covers VR mode: unlocking it by scanning a page or by buying it, looking around by gyroscope or
 * d-pad, tapping a creature to open the viewer, and two small helper scripts. BuildUnlock and
 * BuildLook each build one scene and step it once, and the unlock tests read PlayerPrefs and the
 * fake store. Input and the gyroscope are driven through the test Input stub, and time is advanced
 * with Engine.Run.
 */
using System;
using Prime31;
using UnityEngine;
using Vuforia;
using Xunit;
using static Game.Tests.ToySceneTests;
using static Vuforia.TrackableBehaviour.Status;

namespace Game.Tests
{
	public class VRModeTests : HostTest
	{
		IAPHandler iap;
		VRTrackingAndUnlock vr;
		TrackableBehaviour page;
		GameObject buy;

		void BuildUnlock()
		{
			using (Engine.Scene())
			{
				iap = Fill(Make("Store").AddComponent<IAPHandler>());
				vr = Make("VR").AddComponent<VRTrackingAndUnlock>();
				// The list is set before Fill so Fill leaves it; the Buy object is the one
				// destroyed once VR is unlocked.
				vr.destroyIfUnlocked = new[] { buy = Make("Buy") };
				Fill(vr);
				page = Make("Page").AddComponent<TrackableBehaviour>();
				page.gameObject.AddComponent<VRTracking>();
			}
			Engine.Step();
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void VROpensToTheTutorialOnceUnlockedByAScanElseToThePromptWhereAScanUnlocksIt(bool scanned)
		{
			// A value stored before the scene is built makes VR start already unlocked.
			if (scanned) PlayerPrefs.SetString("unlockedByScanning", "true");
			BuildUnlock();
			Assert.Equal(scanned, vr.tutorialMenu.activeSelf);
			Assert.Equal(!scanned, vr.promptUnlockMenus.activeSelf);
			// A destroyed Unity object compares equal to null, so this checks that Buy is
			// destroyed only when VR starts unlocked.
			Assert.Equal(!scanned, buy != null);
			page.SetStatus(TRACKED);
			Engine.Step();
			// Tracking and then losing the page unlocks VR if it was still locked, and in both
			// cases the unlock is saved as "true".
			page.SetStatus(NOT_FOUND);
			Assert.Equal(!scanned, vr.unlockAcquiredMenu.activeSelf);
			Assert.Equal(scanned, vr.tutorialMenu.activeSelf);
			Assert.Equal("true", PlayerPrefs.GetString("unlockedByScanning"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void BuyingVRUnlocksItOnlyWhenTheStoreSaysPaid(bool paid)
		{
			if (paid) GoogleIAB.MarkPaid(IAPHandler.VRMODE_UNLOCK);
			BuildUnlock();
			vr.BuyVRMode();
			Engine.Run(0.2f);
			Assert.Equal(paid, iap.alertPurchaseSuccessful.activeSelf);
			Assert.Equal(!paid, iap.alertPurchaseFail.activeSelf);
			(paid ? iap.ButtonPurchaseGood : (Action)iap.ButtonPurchaseBad)();
			Assert.Equal(paid, vr.unlockAcquiredMenu.activeSelf);
			Assert.Equal(!paid, vr.promptUnlockMenus.activeSelf);
			// Switching the object off and on again makes it show the tutorial only once VR was
			// paid.
			vr.gameObject.SetActive(false);
			vr.gameObject.SetActive(true);
			Assert.Equal(paid, vr.tutorialMenu.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		GyroCameraController look;
		Transform inner;

		/// <summary>
		/// The d-pad is 100 units across at scale 0.01, so one unit in world space, at the UI
		/// camera's height. The gyroscope starts at a 90 degree pitch before the first step.
		/// </summary>
		void BuildLook()
		{
			using (Engine.Scene())
			{
				// The rig reads the finger in the UI root's space, whose d-pad sits 200 units up.
				UICam().transform.position = new Vector3(0, 200, -10);
				look = Make("Rig").AddComponent<GyroCameraController>();
				inner = (look.cInner = Make("Inner", look.gameObject)).transform;
				look.controller = inner.gameObject.AddComponent<GyroController>();
				look.vrCam = inner.gameObject.AddComponent<Camera>();
				GameObject pad = Make("DPad");
				pad.transform.position = new Vector3(0, 200, 0);
				pad.transform.localScale = Vector3.one * 0.01f;
				pad.AddComponent<BoxCollider>().size = Vector3.one * 100;
				look.dPadDongle = Make("Dongle", pad).AddComponent<UISprite>();
				Fill(look).lookAroundPrompt.SetActive(false);
				look.zoomSlider.onChange.Add(new EventDelegate(look, "ZoomCamera"));
			}
			Input.gyro.attitude = Quaternion.Euler(90, 0, 0);
			Engine.Step();
		}

		float Yaw => inner.eulerAngles.y;

		[Fact]
		public void VRLooksByGyroscopeOrByTheDPadOnceTouchedPromptsWhenStillAndZoomsByTheSlider()
		{
			BuildLook();
			// A 90 degree pitch from the gyroscope faces the rig forward, and identity faces it
			// down.
			Assert.InRange(Vector3.Angle(Vector3.forward, inner.forward), 0, 1);
			Input.gyro.attitude = Quaternion.identity;
			Engine.Step();
			Assert.InRange(Vector3.Angle(Vector3.down, inner.forward), 0, 1);
			// After five seconds with no movement the look-around prompt appears; moving the
			// gyroscope hides it within 0.05 s.
			Engine.Run(5.1f);
			Assert.True(look.lookAroundPrompt.activeSelf);
			Input.gyro.attitude = Quaternion.Euler(90, 0, 0);
			Engine.Run(0.05f);
			Assert.False(look.lookAroundPrompt.activeSelf);

			Vector2 centre = new Vector2(640, 360);
			Input.PressMouse(centre);
			Engine.Step();
			// Touching the d-pad hands control from the gyroscope to the pad and shows the button
			// to go back.
			Assert.False(look.controller.enabled);
			Assert.True(look.GyroButton.activeSelf);
			float yaw = Yaw;
			Input.MoveMouse(centre + new Vector2(180, 0));
			Engine.Run(1);
			// Holding the finger 180 pixels right for one second turns about 50 degrees.
			Assert.InRange(Yaw - yaw, 49, 51);
			Input.ReleaseMouse();
			Engine.Step();
			// Letting go recentres the dongle.
			Assert.Equal(Vector3.zero, look.dPadDongle.transform.localPosition);

			look.zoomSlider.value = 0.5f;
			// A zoom slider at 0.5 gives a 42.5 degree field of view.
			Assert.Equal(42.5f, look.vrCam.fieldOfView);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void DPadPushedPastItsRimHoldsTheDongleThereAndTurnsAtMost90DegreesASecond()
		{
			BuildLook();
			Input.PressMouse(new Vector2(640, 360));
			Engine.Step();
			// A drag of 640 pixels reaches past the rim: the dongle stays at 90 units and the rig
			// turns about 90 degrees in one second, where 180 pixels turned about 50.
			Input.MoveMouse(new Vector2(1280, 360));
			Engine.Run(1);
			Assert.InRange(look.dPadDongle.transform.localPosition.x, 89.99f, 90.01f);
			Assert.InRange(Yaw, 89, 91);
		}

		[Fact]
		public void TappingACreatureOpensTheViewerAndPausesTheCreaturesAndAPinchZooms()
		{
			VRModeInput vin;
			Camera cam;
			DataNode rex;
			using (Engine.Scene())
			{
				Fill(Make("AR Camera").AddComponent<ARCameraController>());
				NewViewer("Rex");
				cam = MainCam();
				rex = Make("Rex").AddComponent<DataNode>();
				rex.modelPrefab = rex.scenePrefab = "Rex";
				rex.transform.position = new Vector3(0, 0, 5);
				rex.gameObject.AddComponent<BoxCollider>();
				rex.gameObject.AddComponent<VRDinoColliders>();
				Make("Mesh", rex.gameObject).AddComponent<MeshRenderer>();
				rex.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "Swim", wrapMode = WrapMode.Loop }, "Swim");
				vin = Make("Input").AddComponent<VRModeInput>();
				vin.vrCam = cam;
				vin.dinosaurAnimations = new[] { rex.gameObject };
				vin.tapMeObjects = new[] { Make("Tap Me") };
				Fill(vin);
				vin.zoomSlider.onChange.Add(new EventDelegate(vin, "ZoomCamera"));
			}
			Engine.Step();
			Material outline = rex.GetComponentInChildren<MeshRenderer>().material;
			// Creatures start with an outline of 0.0125.
			Assert.Equal(0.0125f, outline.GetFloat("_Outline"));
			Engine.Tap(ScreenOf(cam, rex.transform.position));
			// A tap while the tutorial is still up opens nothing.
			Assert.False(Viewer.isActive);

			vin.DestroyTutorial();
			Engine.Step();
			Engine.Tap(ScreenOf(cam, rex.transform.position));
			Assert.True(Viewer.isActive);
			Assert.Same(rex, Viewer.i.activeNode);
			AnimationState swim = rex.GetComponent<Animation>()["Swim"];
			// Opening the viewer stops the creature's animation, removes its outline and hides the
			// tap-me and explore UI; closing it restores the speed and the explore UI.
			Assert.Equal(0, swim.speed);
			Assert.Equal(0, outline.GetFloat("_Outline"));
			Assert.False(vin.tapMeObjects[0].activeSelf || vin.ExploreUI.activeSelf);
			Viewer.i.SendMessage("OnCloseViewer");
			Engine.Run(0.1f);
			Assert.Equal(1, swim.speed);
			Assert.True(vin.ExploreUI.activeSelf);

			vin.zoomSlider.value = 0;
			// The pinch takes the zoom slider from 0 to 0.5, which gives the same 42.5 degree view
			// as the rig's slider.
			FingerGestures.Pinch(new Vector2(400, 360), new Vector2(880, 360), 320, 320);
			Assert.Equal(0.5f, vin.zoomSlider.value);
			Assert.Equal(42.5f, cam.fieldOfView);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AnimationEventsArePassedToTheObjectOfTheirIndex()
		{
			GameObject[] targets = new GameObject[2];
			using (Engine.Scene())
			{
				for (int i = 0; i < 2; i++)
				{
					targets[i] = Make("Target" + i);
					targets[i].AddComponent<Animation>();
					foreach (string c in new[] { "Idle", "Bite" })
						targets[i].GetComponent<Animation>().AddClip(new AnimationClip { name = c }, c);
					// Each target can play only its own clips.
					targets[i].AddComponent<AnimationEventPlayAnimOnObject>().animationObjects = new[] { targets[i] };
				}
				GameObject rex = Make("Rex");
				var clip = new AnimationClip { name = "Hunt" };
				// The event at 0.1 s asks for Bite on object "_01", which is targets[1], the
				// second in the list; the run of 0.2 s passes that time.
				clip.AddEvent(new AnimationEvent { functionName = "PlayAnimationOn_01", stringParameter = "Bite", time = 0.1f });
				Animation anim = rex.AddComponent<Animation>();
				anim.AddClip(anim.clip = clip, "Hunt");
				rex.AddComponent<VRAnimationEvents>().animationObjects = targets;
			}
			Engine.Run(0.2f);
			Assert.True(targets[1].GetComponent<Animation>().IsPlaying("Bite"));
			Assert.False(targets[0].GetComponent<Animation>().IsPlaying("Bite"));
		}

		[Fact]
		public void AButtonSetsWhatTheHideShowButtonHidesAndShows()
		{
			GameObject a = Make("A"), b = Make("B");
			b.SetActive(false);
			HideShow back = Make("Back").AddComponent<HideShow>();
			// Back starts with empty lists, so whatever it hides and shows comes from To B.
			back.HideThese = back.ShowThese = new GameObject[0];
			SetHideShowValues toB = Make("To B").AddComponent<SetHideShowValues>();
			toB.targetHideShow = back;
			toB.HideThese = new[] { a };
			toB.ShowThese = new[] { b };
			// Clicking To B first gives Back its lists; clicking Back then hides A and shows B.
			toB.SendMessage("OnClick");
			back.SendMessage("OnClick");
			Assert.False(a.activeSelf);
			Assert.True(b.activeSelf);
		}
	}
}
