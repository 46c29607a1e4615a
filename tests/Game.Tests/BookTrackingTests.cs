/*
 * Assembles the book scene's MainController with its menus, toy-mode controller, tap prompts and
 * cameras, and offers helpers to build trackable pages and toys and report them found or lost. The
 * cases use it to check how tracking switches menus, unlocks VR, cycles the cover and resets a
 * page. Each case passes Build a callback that adds its targets inside the same scene scope. It
 * then flips trackable status with Track, which steps a frame so the handlers run.
 */
using System;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	/// <summary>The book scene's controllers, menus and prompts, for the book-mode tests.</summary>
	public abstract class BookScene : HostTest
	{
		protected MainController main;
		protected TapMeBookMode tapMe;
		protected Camera ui, cam;

		/// <summary>
		/// These are static and outlive the host reset between cases, so they are cleared before
		/// each one.
		/// </summary>
		protected BookScene()
		{
			DigitalToy.activeToys = null;
			DigitalToyUI.FocusedToy = null;
			BookCoverCycle.isTracking = false;
		}

		protected void Build(Action targets = null)
		{
			using (Engine.Scene())
			{
				Make("ARCamera").AddComponent<ARCameraController>().arDepth = Make("ARDepth");
				ui = UICam();
				cam = MainCam();
				main = Make("Main").AddComponent<MainController>();
				// Menus are set by reflection on public fields of these names; if a field is
				// renamed, GetField returns null and SetValue throws.
				foreach (string menu in new[] { "menu_Pause", "menu_Tracking", "menu_Viewer", "menu_DigitalToy", "menu_UnlockedVR", "coverTrackingArrows" })
					typeof(MainController).GetField(menu).SetValue(main, Make(menu));
				// Viewer and unlocked-VR menus start hidden, so their showing later is caused by
				// tracking.
				main.menu_Viewer.SetActive(false);
				main.menu_UnlockedVR.SetActive(false);
				// Placed at x 1002 in front of the UI camera so a tap through it reaches the reset
				// button.
				main.resetAnimButton = Tappable("Reset", new Vector3(1002, 0, 0));
				main.resetAnimButton.AddComponent<resetbutton>();
				var toys = Make("ToyMode").AddComponent<ToyModeController>();
				toys.mainController = main;
				toys.toys = new ToyModeActions[0];
				toys.toyModeToggleParent = Make("ToyToggle");
				toys.roarAttackButtons = Make("RoarAttack");
				toys.toyParent = Make("ToyParent");
				toys.toyModeOn = Make("On").AddComponent<UIToggle>();
				toys.toyModeOff = Make("Off").AddComponent<UIToggle>();
				main.toyModeController = toys;
				tapMe = Make("TapMe").AddComponent<TapMeBookMode>();
				tapMe.coverTapMe = Make("CoverTapMe");
				tapMe.digitalToyTapMe = Make("ToyTapMe");
				tapMe.bookTapMe = Make("BookTapMe");
				Make("DigitalToyUI").AddComponent<DigitalToyUI>();
				// Runs inside the scope so the caller's targets start together with the
				// controllers; the Step after it lets the first frame run.
				targets?.Invoke();
			}
			Engine.Step();
		}

		/// <summary>
		/// A trackable page with a DataNode and optional Toy and Platter children; which of them
		/// are present sets the node's tracking code.
		/// </summary>
		protected static DataNode Page(bool toy = true, bool platter = true)
		{
			GameObject go = Make("Page");
			go.AddComponent<TrackableBehaviour>();
			var node = go.AddComponent<DataNode>();
			if (toy) node.toy = Make("Toy", go);
			if (platter) node.platter = Make("Platter", go);
			return node;
		}

		/// <summary>
		/// Builds a tappable toy with the child names other cases look up: offset/CullChamber with
		/// innerLid and innerFloor, offset/Child/Model with Idle (2 s) and Attack (1 s),
		/// offset/TapMe, and a Spinner whose Spin clip does not play on its own.
		/// </summary>
		protected static DigitalToy Toy(Vector3 at)
		{
			GameObject go = Tappable("DigitalToy", at);
			go.AddComponent<TrackableBehaviour>();
			GameObject offset = Make("offset", go), chamber = Make("CullChamber", offset);
			var anim = Make("Model", Make("Child", offset)).AddComponent<Animation>();
			anim.gameObject.AddComponent<MeshRenderer>();
			anim.AddClip(new AnimationClip { name = "Idle", length = 2f }, "Idle");
			anim.AddClip(new AnimationClip { name = "Attack", length = 1f }, "Attack");
			Make("innerLid", chamber);
			Make("innerFloor", chamber).AddComponent<MeshRenderer>();
			Make("TapMe", offset).AddComponent<MeshRenderer>();
			var spinner = Make("Spinner", go).AddComponent<Animation>();
			spinner.playAutomatically = false;
			spinner.AddClip(new AnimationClip { name = "Spin", length = 1f }, "Spin");
			var toy = go.AddComponent<DigitalToy>();
			toy.mAnim = anim;
			toy.mySpinner = spinner.gameObject;
			toy.attackSound = new AudioClip("attack", 1f);
			return toy;
		}

		protected static void Track(Component target, bool seen)
		{
			// Seen maps to TRACKED and unseen to NOT_FOUND; the Step lets the handlers react
			// before any check.
			target.GetComponent<TrackableBehaviour>().SetStatus(seen ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
			Engine.Step();
		}
	}

	public class BookTrackingTests : BookScene
	{
		[Fact]
		public void TrackedPageOrToyReplacesPauseWithItsMenuAndTheFirstScanUnlocksVR()
		{
			DataNode page = null;
			DigitalToy toy = null;
			Build(() =>
			{
				page = Page();
				page.transform.position = new Vector3(3, 0, 5);
				page.gameObject.AddComponent<BoxCollider>();
				page.modelPrefab = page.scenePrefab = "Rex";
				ToySceneTests.NewViewer("Rex");
				toy = Toy(new Vector3(0, 0, 5));
			});
			Assert.True(main.menu_Pause.activeSelf);
			Assert.True(main.arCull.activeSelf);

			// On this first scan, tracking the page swaps the pause menu for the tracking menu,
			// hides the AR cull object, shows the unlocked-VR menu and saves the preference.
			Track(page, true);
			Assert.False(main.menu_Pause.activeSelf);
			Assert.True(main.menu_Tracking.activeSelf);
			Assert.False(main.arCull.activeSelf);
			Assert.True(main.menu_UnlockedVR.activeSelf);
			Assert.Equal("true", PlayerPrefs.GetString("unlockedByScanning"));

			Track(toy, true);
			Assert.True(main.menu_DigitalToy.activeSelf);
			Assert.False(main.menu_Tracking.activeSelf);

			Track(page, false);
			Track(toy, false);
			Assert.True(main.menu_Pause.activeSelf);
			Assert.False(main.menu_DigitalToy.activeSelf);
			// A tap on a lost page opens nothing; once the page is tracked again, the same tap
			// opens the viewer on it.
			Engine.Tap(ScreenOf(cam, page.transform.position));
			Assert.False(Viewer.isActive);
			Track(page, true);
			Engine.Tap(ScreenOf(cam, page.transform.position));
			Assert.Same(page, Viewer.i.activeNode);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ResetButtonRespawnsThePlatterAndPutsTheToyBack()
		{
			DataNode page = null;
			Build(() => page = Page());
			Track(page, true);
			GameObject platter = page.platter;
			page.toy.transform.localScale = Vector3.one * 2;
			page.toy.transform.localRotation = Quaternion.Euler(0, 90, 0);

			// The old platter is destroyed and a fresh one still named Platter takes its place,
			// while the toy's scale and rotation are put back.
			Engine.Tap(ScreenOf(ui, main.resetAnimButton.transform.position));
			Assert.True(platter == null);
			Assert.True(page.platter.activeInHierarchy);
			Assert.Equal("Platter", page.platter.name);
			Assert.Equal(Vector3.one, page.toy.transform.localScale);
			Assert.Equal(Quaternion.identity, page.toy.transform.localRotation);
		}

		[Fact]
		public void TrackedCoverMovesOnByTapsOutsideTheMenuAndByItsArrows()
		{
			BookCoverCycle cover = null;
			Build(() =>
			{
				GameObject go = Make("Cover");
				go.AddComponent<TrackableBehaviour>();
				cover = go.AddComponent<BookCoverCycle>();
				cover.items = new[] { Make("Croc", go), Make("Car", go), Make("Ship", go) };
				cover.isPlatter = new[] { true, false, false };
			});
			Track(cover, true);
			Assert.True(cover.items[0].activeSelf);
			Assert.True(main.coverTrackingArrows.activeSelf);
			Assert.True(main.resetAnimButton.activeSelf);

			// A tap at (100, 100) is away from any UI, so it advances the cover from Croc to Car
			// and hides the cover prompt and reset button, fitting Car's false isPlatter.
			Engine.Tap(new Vector2(100, 100));
			Assert.False(cover.items[0].activeSelf);
			Assert.True(cover.items[1].activeSelf);
			Assert.False(tapMe.coverTapMe.activeSelf);
			Assert.False(main.resetAnimButton.activeSelf);

			// From item 1, two steps back wrap to item 2, and one step forward wraps to item 0.
			main.LastCover();
			main.LastCover();
			Assert.True(cover.items[2].activeSelf);
			main.NextCover();
			Assert.Equal(new[] { true, false, false }, Array.ConvertAll(cover.items, i => i.activeSelf));

			Track(cover, false);
			Assert.False(main.coverTrackingArrows.activeSelf);
			Assert.False(cover.items[0].activeSelf);
			Assert.True(main.menu_Pause.activeSelf);
		}

		[Fact]
		public void BackToMenuLoadsTheMemoryDumpSceneAndLeavesNoTapHandler()
		{
			string level = null;
			Build();
			Engine.LevelLoaded += l => level = l;
			main.BackToMenu();
			Engine.Step();
			Assert.Equal("ForceMemoryDumpScene", level);
			// A tap after leaving must log no errors, so no tap handler may still refer to the
			// departed scene.
			Engine.Tap(new Vector2(100, 100));
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// The codes fit toy adding 1 and platter adding 2; the reset button shows only when there
		/// is a platter.
		/// </summary>
		[Theory]
		[InlineData(true, false, 1, false)]
		[InlineData(false, true, 2, true)]
		[InlineData(true, true, 3, true)]
		public void PageCodeDecidesTheResetButtonAndWhatResetRestores(bool toy, bool platter, int code, bool button)
		{
			DataNode page = null;
			Build(() => page = Page(toy, platter));
			Track(page, true);
			Assert.Equal(code, DataNode.isTracking);
			Assert.Equal(button, main.resetAnimButton.activeSelf);

			GameObject old = page.platter;
			if (toy) page.toy.transform.localScale = Vector3.one * 2;
			main.ResetAnimation();
			Engine.Step();
			if (toy) Assert.Equal(Vector3.one, page.toy.transform.localScale);
			if (platter) Assert.True(old == null && page.platter.activeSelf);
		}

		[Fact]
		public void ScanningAgainOnALaterRunDoesNotAnnounceVRAgain()
		{
			DataNode page = null;
			Build(() => page = Page());
			Track(page, true);
			// The host is reset with the same persistentDataPath, so the first run's saved unlock
			// carries over and the menu stays hidden.
			Engine.Reset(Application.persistentDataPath);
			Build(() => page = Page());
			Track(page, true);
			Assert.False(main.menu_UnlockedVR.activeSelf);
		}
	}
}
