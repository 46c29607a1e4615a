/*
 * Drives the landing screen through its actions. About and Main slide the panels between positions
 * with a spring that overshoots. Each mode button shows the loading panel and tap blocker, fills
 * the progress bar and asks for its own scene. The memory-dump and load-next-scene components move
 * on to the scene named in their fields. Landing builds a fresh screen whose panels start at
 * positionByX 1, and scene requests are seen through the Engine.LevelLoaded event.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LandingTests : HostTest
	{
		LandingScreen Landing()
		{
			LandingScreen landing;
			using (Engine.Scene())
			{
				landing = Make("Landing").AddComponent<LandingScreen>();
				landing.panels = Make("Panels").AddComponent<PositionByScreen>();
				landing.panels.setX = true;
				// A positionByX of 1 is expected to put the panels at local x 1280, and 0 puts
				// them at x 0.
				landing.panels.positionByX = 1;
				landing.progressBarBook = new[] { Make("Bar").AddComponent<UISlider>() };
				landing.progressBarBook[0].value = 0;
				landing.BookModeSceneName = "Book";
				landing.ToyModeSceneName = "Toy";
				landing.VRModeSceneName = "VR";
				landing.GameModeSceneName = "Game";
				landing.loadingScreenToggle = Make("Loading");
				landing.tapBlocker = Make("Blocker");
				landing.tapBlocker.SetActive(false);
			}
			Engine.Step();
			return landing;
		}

		[Fact]
		public void AboutAndMainSlideThePanelsWithASpring()
		{
			LandingScreen landing = Landing();
			Transform panels = landing.panels.transform;
			Assert.Equal(1280, panels.localPosition.x);
			Assert.False(landing.loadingScreenToggle.activeSelf);

			landing.ShowAbout();
			float low = 1;
			// The predicate records the lowest positionByX seen and always returns false, so the
			// run lasts the full 0.4 s. A minimum below 0 shows that the spring went past the
			// About target before settling at x 0.
			Engine.RunUntil(() => { low = Mathf.Min(low, landing.panels.positionByX); return false; }, 0.4f);
			Assert.True(low < 0);
			Assert.Equal(0, panels.localPosition.x);

			landing.ShowMain();
			Engine.Run(0.4f);
			Assert.Equal(1280, panels.localPosition.x);
		}

		[Theory]
		[InlineData("StartBookMode", "Book", false)]
		[InlineData("StartToyMode", "Toy", true)]
		[InlineData("StartVRMode", "VR", false)]
		[InlineData("StartGameMode", "Game", false)]
		public void EachModeLoadsItsSceneBehindTheLoadingPanel(string button, string scene, bool toy)
		{
			// The flag starts opposite to what the button should leave, so the later check proves
			// the button set it.
			ToyModeController.toyModeActive = !toy;
			// A Portrait start lets the orientation check single out Game, which is expected to
			// switch to LandscapeLeft.
			Screen.orientation = ScreenOrientation.Portrait;
			LandingScreen landing = Landing();
			string next = null;
			Engine.LevelLoaded += l => next = l;
			float shown = 0;

			landing.SendMessage(button);
			Assert.True(landing.loadingScreenToggle.activeSelf && landing.tapBlocker.activeSelf);
			Assert.Equal(toy, ToyModeController.toyModeActive);
			// Tracks the highest progress value while waiting for the scene request, to show that
			// the bar rose above 0 before the load.
			Assert.True(Engine.RunUntil(() => { shown = Mathf.Max(shown, landing.progressBarBook[0].value); return next != null; }));
			Assert.Equal(scene, next);
			Assert.True(shown > 0);
			// Once a mode starts, the panels are expected at positionByX -1.
			Assert.Equal(-1, landing.panels.positionByX);
			Assert.Equal(scene == "Game" ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait, Screen.orientation);
			// Reset because toyModeActive is static and would carry into later tests.
			ToyModeController.toyModeActive = false;
		}

		[Fact]
		public void MemoryDumpAndLoadNextSceneMoveOnToTheSceneTheyName()
		{
			Screen.orientation = ScreenOrientation.Portrait;
			// Landscape autorotation is cleared first, so the check after the load shows that the
			// dump scene turned it on together with AutoRotation.
			Screen.autorotateToLandscapeLeft = false;
			string next = null;
			Engine.LevelLoaded += l => next = l;
			MemoryDumpScene dump;
			using (Engine.Scene())
			{
				dump = Make("Dump").AddComponent<MemoryDumpScene>();
				dump.mainSceneName = "Pen";
				dump.progress = Make("Bar").AddComponent<UISlider>();
			}
			Assert.True(Engine.RunUntil(() => next != null));
			Assert.Equal("Pen", next);
			Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
			Assert.True(Screen.autorotateToLandscapeLeft);

			// LoadNextScene is expected to ask for its scene after a single step.
			using (Engine.Scene()) Make("Next").AddComponent<LoadNextScene>().nextSceneName = "Landing";
			Engine.Step();
			Assert.Equal("Landing", next);
		}
	}
}
