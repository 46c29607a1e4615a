/*
 * Runs the AR toy scene: a tracked platform, card or simple target shows the GUI, a first tap on
 * the platform breaks the labels crate and grows the labels, and a later tap opens the viewer for
 * the platform's node. Fill and NewViewer are shared with the other scene tests, filling scripts'
 * empty public fields and setting up a closed viewer with registered prefabs. Build puts these
 * pieces into one scene, and each test tracks a target by setting its status and then checks
 * screens, toggles and the viewer.
 */
using System;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;
using static Vuforia.TrackableBehaviour.Status;

namespace Game.Tests
{
	public class ToySceneTests : HostTest
	{
		/// <summary>
		/// Records a call to triggerBreak, so a test can tell that the crate was broken.
		/// </summary>
		class Crate : MonoBehaviour { public bool broken; void triggerBreak() => broken = true; }

		/// <summary>Sets a script's empty fields as its scene would: empty lists, and a child for each object or engine/NGUI part.</summary>
		internal static T Fill<T>(T b) where T : MonoBehaviour
		{
			// Only null public instance fields are filled, so a field set before the call is kept.
			// Arrays become empty, a GameObject becomes a child named after the field, and a
			// component type from GameObject's own assembly is added on such a child (Transform
			// takes the child's own transform).
			foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType;
				if (f.GetValue(b) != null) continue;
				if (t.IsArray) f.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(GameObject)) f.SetValue(b, Make(f.Name, b.gameObject));
				else if (t.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(t))
				{
					GameObject g = Make(f.Name, b.gameObject);
					f.SetValue(b, t == typeof(Transform) ? g.transform : g.AddComponent(t));
				}
			}
			return b;
		}

		/// <summary>The closed viewer, far off, with the prefabs of the creature named.</summary>
		internal static void NewViewer(string creature)
		{
			GameObject v = Make("Viewer");
			v.SetActive(false);
			// The closed viewer is placed far from the scene under test.
			v.transform.position = new Vector3(-5000, 0, 0);
			v.AddComponent<AudioSource>();
			v.AddComponent<UIPanel>();
			v.AddComponent<UIScrollView>();
			Viewer w = Fill(v.AddComponent<Viewer>());
			w.descriptionLabel.gameObject.AddComponent<BoxCollider>();
			// The pivot gets a child of its own and a screen placement script before the viewer is
			// used.
			Make("Old", w.objectPivot.gameObject);
			w.objectPivot.gameObject.AddComponent<PositionByScreen>();
			w.objectPivot.gameObject.AddComponent<BoxCollider>();
			Make("Text", w.modelBtnSprite.gameObject).AddComponent<UIWidget>();
			Make("Text", w.sceneBtnSprite.gameObject).AddComponent<UIWidget>();
			foreach (string s in new[] { "Platter", "BeIt", "Joystick" })
			{
				GameObject p = Engine.Prefab(s);
				Make("Body", p);
				if (s == "Joystick") p.AddComponent<ViewerJoystickCreature>();
				Resources.Register("_Viewer_" + s + "/" + creature, p);
			}
		}

		ToySceneController ctl;
		ToySceneToyPlatform plat;
		TrackableBehaviour platT;
		Camera main;
		DataNode node;

		void Build()
		{
			using (Engine.Scene())
			{
				main = MainCam();
				Fill(Make("AR Camera").AddComponent<ARCameraController>());
				ctl = Make("Toy Scene").AddComponent<ToySceneController>();
				ctl.uiCam = UICam();
				// Fill makes these screens as active children, so the ones that start hidden are
				// switched off right away.
				Fill(ctl).tutorialScreen.SetActive(false);
				ctl.LanguageValidation.SetActive(false);
				ctl.guiScreen.SetActive(false);
				// The X-ray toggles only reach the controller through these change handlers.
				ctl.toyModeXrayToggle.onChange.Add(new EventDelegate(ctl, "ToggleXRayMode"));
				ctl.toyModeXrayLabelsToggle.onChange.Add(new EventDelegate(ctl, "ToggleXRayLabels"));
				node = Make("Node").AddComponent<DataNode>();
				// The node's model and scene prefab are both Rex, matching the prefabs NewViewer
				// registers.
				node.modelPrefab = node.scenePrefab = "Rex";
				node.hasSkeleton = true;
				NewViewer("Rex");

				GameObject p = Make("Platform");
				p.transform.position = new Vector3(0, 0, 5);
				p.AddComponent<BoxCollider>();
				platT = p.AddComponent<TrackableBehaviour>();
				plat = p.AddComponent<ToySceneToyPlatform>();
				plat.toySceneController = ctl;
				plat.myDataNode = node;
				// The crate prefab carries the Crate recorder and stays inactive; the test later
				// finds an active object by that name.
				Fill(plat).myLabelsCratePrefab.AddComponent<Crate>();
				plat.myLabelsCratePrefab.SetActive(false);
				// The labels object's first child is the label whose scale the first test watches.
				Make("Label", plat.labelsObject.AddComponent<LabelFlair>().gameObject);

				GameObject c = Make("Card");
				c.AddComponent<TrackableBehaviour>();
				Fill(c.AddComponent<ToySceneCard>()).myDataNode = node;
				GameObject s = Make("Simple");
				s.AddComponent<TrackableBehaviour>();
				s.AddComponent<ToyModeSimpleTracker>();
				Make("Child", s);
			}
			Engine.Step();
		}

		[Fact]
		public void TrackedPlatformShowsGuiFirstTapBreaksCrateAndGrowsLabelsLaterTapOpensViewer()
		{
			Build();
			platT.SetStatus(TRACKED);
			Assert.True(ctl.guiScreen.activeSelf && plat.myToy.activeSelf && plat.myTapMe.activeSelf);
			Assert.True(GameObject.Find("myLabelsCratePrefab").activeSelf);
			Assert.False(ctl.pauseScreen.activeSelf || ctl.toyModeXrayToggle.gameObject.activeSelf);

			Vector2 at = ScreenOf(main, plat.transform.position);
			Engine.Tap(at);
			// The first tap only breaks the crate: the labels start small, reach full scale after
			// one second, and the viewer stays closed.
			Assert.True(GameObject.Find("myLabelsCratePrefab").GetComponent<Crate>().broken);
			Transform label = plat.labelsObject.transform.GetChild(0);
			Assert.InRange(label.localScale.x, 0f, 0.5f);
			Assert.True(ctl.toyModeXrayToggle.gameObject.activeSelf);
			Engine.Run(1);
			Assert.Equal(1f, label.localScale.x);
			Assert.False(Viewer.isActive);

			// A second tap on the same point opens the viewer for this node and hides the tap-me
			// hint.
			Engine.Tap(at);
			Assert.True(Viewer.isActive);
			Assert.Same(node, Viewer.i.activeNode);
			Assert.False(plat.myTapMe.activeSelf || ctl.guiScreenChildToggle.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void XRayShowsSkeletonAndHidesLabelsUntilXRayLabelsIsOn()
		{
			Build();
			platT.SetStatus(TRACKED);
			UIToggle xray = ctl.toyModeXrayToggle, labels = ctl.toyModeXrayLabelsToggle;
			// With X-ray on, the skeleton shows and the labels hide until the labels toggle is on.
			xray.value = true;
			Assert.True(labels.gameObject.activeSelf && plat.skeletonObject.activeSelf);
			Assert.False(plat.labelsObject.activeSelf);
			Engine.Step();
			labels.value = true;
			Assert.True(plat.labelsObject.activeSelf && plat.skeletonObject.activeSelf);
			// Turning X-ray off clears and hides the labels toggle and the skeleton, and the
			// labels come back.
			xray.value = false;
			Assert.False(labels.value || labels.gameObject.activeSelf || plat.skeletonObject.activeSelf);
			Assert.True(plat.labelsObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Theory]
		[InlineData("Card", true, true, false)]
		[InlineData("Simple", true, true, false)]
		[InlineData("Platform", false, true, false)]
		[InlineData("Platform", true, false, false)]
		[InlineData("Platform", true, true, true)]
		public void AnyTrackedTargetShowsGuiButXRayStaysOnlyForAPlatformWithCrateBrokenAndSkeleton(string target, bool crateBroken, bool skeleton, bool xrayKept)
		{
			Build();
			node.hasSkeleton = skeleton;
			plat.labelsCrateTapped = crateBroken;
			// X-ray is switched on before tracking, so each case shows whether tracking keeps it.
			ctl.toyModeXrayToggle.value = true;
			TrackableBehaviour t = GameObject.Find(target).GetComponent<TrackableBehaviour>();
			t.SetStatus(TRACKED);
			Assert.True(ctl.guiScreen.activeSelf);
			Assert.False(ctl.pauseScreen.activeSelf);
			// It stays, with night vision, only for the platform case with the crate broken and a
			// skeleton.
			Assert.Equal(xrayKept, ctl.toyModeXrayToggle.value && ctl.toyModeXrayToggle.gameObject.activeSelf);
			Assert.Equal(xrayKept, ARCameraController.i.nightVision.activeSelf);
			// Losing any target swaps the GUI for the pause screen.
			t.SetStatus(NOT_FOUND);
			Assert.True(ctl.pauseScreen.activeSelf);
			Assert.False(ctl.guiScreen.activeSelf);
		}

		[Fact]
		public void TapMeReturnsOnlyThirtySecondsAfterTheViewerCloses()
		{
			Build();
			// With the crate already broken, the first tap opens the viewer at once.
			plat.labelsCrateTapped = true;
			platT.SetStatus(TRACKED);
			Engine.Tap(ScreenOf(main, plat.transform.position));
			// Forty seconds with the viewer open, run in steps of 0.1 s, must not bring the hint
			// back.
			Engine.Run(40, 0.1f);
			Assert.False(plat.myTapMe.activeSelf);
			Viewer.i.SendMessage("OnCloseViewer");
			// Twenty-nine seconds after closing the hint is still hidden; two more bring it back,
			// so it returns at about thirty seconds.
			Engine.Run(29, 0.1f);
			Assert.False(plat.myTapMe.activeSelf || Viewer.isActive);
			Engine.Run(2, 0.1f);
			Assert.True(plat.myTapMe.activeSelf);
		}

		[Fact]
		public void LockedLanguageOtherThanEnglishShowsValidationAndNoToy()
		{
			Build();
			// The language is static, so the finally block puts it back to English for later
			// tests.
			LanguageDictionary.currentLanguage = "German";
			try
			{
				platT.SetStatus(TRACKED);
				Assert.True(ctl.LanguageValidation.activeSelf && ctl.pauseScreen.activeSelf);
				Assert.False(ctl.guiScreen.activeSelf);
				Engine.Tap(ScreenOf(main, plat.transform.position));
				Assert.False(Viewer.isActive);
			}
			finally { LanguageDictionary.currentLanguage = "English"; }
		}
	}
}
