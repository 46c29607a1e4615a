/*
 * Drives single-purpose scene components through the scripted host. Each case builds objects
 * inside an Engine.Scene() scope and sets the components' public fields. It then advances time
 * with Step or Run, or injects taps, drags and key presses, and checks the resulting object state.
 * Checks that follow a scope with no Step show that closing the scope already runs the components'
 * start-up work. The expected numbers fit frames of a sixtieth of a second, as the gravity case
 * shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The small scene behaviours, grouped by what they do.</summary>
	public class BehaviourTests : HostTest
	{
		/// <summary>
		/// Its Ping method is private, so it is reached only by message name, and the count shows
		/// how many messages arrived.
		/// </summary>
		class Receiver : MonoBehaviour { public int pings; void Ping() => pings++; }

		/// <summary>
		/// Makes a named object, optionally parented, and returns the one component added to it.
		/// </summary>
		static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SwitchersSetOthersOnEnableAndUndoOnDisableWhenAsked(bool undo)
		{
			// Declared outside the scope so the objects stay usable for the checks after the scene
			// has started.
			GameObject panel, hide, show, on, off;
			using (Engine.Scene())
			{
				panel = Make("Panel");
				hide = Make("Hide"); show = Make("Show"); on = Make("On"); off = Make("Off");
				// Show and On start inactive, and Hide and Off start active, so every change seen
				// afterwards comes from the panel's enable callbacks.
				show.SetActive(false); on.SetActive(false);
				var s = panel.AddComponent<SetActiveOnEnable>();
				s.hideObjects = new[] { hide }; s.showObjects = new[] { show };
				var e = panel.AddComponent<EnableOtherOnEnable>(); e.targetToEnable = on; e.alsoDisableTargetOnDisable = undo;
				var d = panel.AddComponent<DisableOtherOnEnable>(); d.targetToDisable = off; d.alsoEnableTargetOnDisable = undo;
				panel.AddComponent<EnableFogWithObject>().fogOnEnable = true;
			}
			// No Step runs before these checks, so the enable-time switching already happened when
			// the scope closed.
			Assert.False(hide.activeSelf); Assert.True(show.activeSelf);
			Assert.True(on.activeSelf); Assert.False(off.activeSelf);
			Assert.True(RenderSettings.fog);

			// With undo true, On goes back off and Off back on; with undo false both keep their
			// enabled-time state, while fog goes off either way.
			panel.SetActive(false);
			Assert.Equal(!undo, on.activeSelf); Assert.Equal(undo, off.activeSelf);
			Assert.False(RenderSettings.fog);
		}

		[Fact]
		public void ObjectCycleShowsOneAtATimeWrapsAndATapDismissesItBackToTheFirst()
		{
			Camera ui; GameObject tips; GameObject[] items;
			using (Engine.Scene())
			{
				ui = UICam();
				// Placed at x 1000, in front of the UI camera, so a tap through that camera lands
				// on it.
				tips = Tappable("Tips", new Vector3(1000, 0, 0));
				items = new[] { Make("A", tips), Make("B", tips), Make("C", tips) };
				var c = tips.AddComponent<ObjectCycle>();
				c.CycleObjects = items; c.dismissOnClick = true;
			}
			// Joins the names of the active items, so "A" means that A alone is showing.
			string Shown() => string.Concat(items.Where(i => i.activeSelf).Select(i => i.name));
			Assert.Equal("A", Shown());
			// The expected names fit one item per second: B at 1.1 s, A again at 3.2 s after
			// wrapping past C, and B at 4.25 s.
			Engine.Run(1.1f); Assert.Equal("B", Shown());
			Engine.Run(2.1f); Assert.Equal("A", Shown());
			Engine.Run(1.05f); Assert.Equal("B", Shown());

			// The tap hides the whole Tips object; re-activating it restarts the cycle at A rather
			// than resuming at B.
			Engine.Tap(ScreenOf(ui, tips.transform.position));
			Assert.False(tips.activeSelf);
			tips.SetActive(true);
			Assert.Equal("A", Shown());
		}

		[Fact]
		public void OrientationObjectsFollowTheScreensShape()
		{
			GameObject wide, tall;
			using (Engine.Scene())
			{
				var o = Add<OrientationChangeGameObjects>("Layout");
				o.horizontalObject = new[] { wide = Make("Wide") };
				o.verticalObject = new[] { tall = Make("Tall") };
			}
			// The host starts with a screen wider than tall, and each size change needs a Step
			// before the objects follow it.
			Assert.True(wide.activeSelf); Assert.False(tall.activeSelf);
			Screen.width = 720; Screen.height = 1280; Engine.Step();
			Assert.False(wide.activeSelf); Assert.True(tall.activeSelf);
			Screen.width = 1280; Screen.height = 720; Engine.Step();
			Assert.True(wide.activeSelf); Assert.False(tall.activeSelf);
		}

		[Fact]
		public void TapsOpenTheLinkOrAMailWithTheDeviceAndSendTheMessageAsEscapeDoes()
		{
			Camera ui; Receiver r; GameObject link, mail, back;
			using (Engine.Scene())
			{
				ui = UICam();
				// The three buttons sit two units apart in front of the UI camera, so each tap
				// hits only its own collider.
				link = Tappable("Link", new Vector3(998, 0, 0));
				link.AddComponent<OpenURLOnTap>().url = "https://example.org/more";
				mail = Tappable("Mail", new Vector3(1000, 0, 0));
				mail.AddComponent<EmailOnClick>();
				back = Tappable("Back", new Vector3(1002, 0, 0));
				var s = back.AddComponent<SendMessageOnClick>();
				r = Add<Receiver>("Menu");
				s.target = r.gameObject; s.messageToSend = "Ping"; s.TriggerOnEscape = true;
			}
			Engine.Tap(ScreenOf(ui, link.transform.position));
			Engine.Tap(ScreenOf(ui, mail.transform.position));
			Assert.Equal("https://example.org/more", Application.openedURLs[0]);
			string m = Application.openedURLs[1];
			Assert.StartsWith("mailto:", m);
			// Spaces are not form-encoded as plus signs, and the unescaped body carries the device
			// model on a line of its own.
			Assert.DoesNotContain("+", m);
			Assert.Contains("\nModel: " + SystemInfo.deviceModel + "\n", Uri.UnescapeDataString(m));

			// One tap sends Ping once; with TriggerOnEscape set, the Escape key sends it again,
			// giving 2.
			Engine.Tap(ScreenOf(ui, back.transform.position));
			Assert.Equal(1, r.pings);
			Input.PressKey(KeyCode.Escape); Engine.Step();
			Assert.Equal(2, r.pings);
		}

		/// <summary>
		/// Each row gives the touch height, the horizontal drag and the strip's expected local x
		/// after settling.
		/// </summary>
		[Theory]
		[InlineData(40, -190, -250)]
		[InlineData(40, 300, 0)]
		[InlineData(40, -2000, -875)]
		[InlineData(400, -190, 0)]
		public void MiniSliderDragsTheStripAlongTheBottomWithinItsEndsAndSnapsToAStep(int y, int dx, int x)
		{
			MiniSlider s;
			using (Engine.Scene()) { s = Add<MiniSlider>("Slider"); s.slideObject = Make("Strip", s.gameObject); }
			// The same drag moves the strip at height 40 but not at 400, so only touches near the
			// bottom count. Drags of +300 and -2000 stop at the ends, 0 and -875. A drag of -190
			// settles on -250, a snapped position.
			Engine.Drag(new Vector2(600, y), new Vector2(600 + dx, y));
			Engine.Run(0.3f);
			Assert.Equal(x, s.slideObject.transform.localPosition.x, 3);
		}

		[Fact]
		public void SpaceSavesAScreenshotNamedByLevelAndCount()
		{
			// The level is loaded first because the file names start with the level name.
			Application.LoadLevel("Shot"); Engine.Step();
			using (Engine.Scene()) Add<TakeScreenshot>("Shooter");
			// Files land in the data folder's parent directory, named by level, then count, then
			// ".png".
			string path = Path.Combine(Path.GetDirectoryName(Application.dataPath), "Shot");
			try
			{
				// The first press is held for two frames and a second press follows its release,
				// yet together they make only files 0 and 1.
				Input.PressKey(KeyCode.Space); Engine.Step(); Engine.Step();
				Input.ReleaseKey(KeyCode.Space); Engine.Step();
				Input.PressKey(KeyCode.Space); Engine.Step();
				Assert.True(File.Exists(path + "0.png"));
				Assert.True(File.Exists(path + "1.png"));
				Assert.False(File.Exists(path + "2.png"));
			}
			finally { for (int i = 0; i < 3; i++) File.Delete(path + i + ".png"); }
		}

		[Fact]
		public void TheBeepPlaysTheClipSetAndPauseStopsScaledTime()
		{
			// Pause state is static, so it is cleared to start unpaused.
			GameConfig.setPaused(false);
			var beep = new AudioClip("beep", 0.2f);
			using (Engine.Scene()) Add<TrackingBeep>("Beep").beep = beep;
			TrackingBeep.PlayBeep();
			Assert.Same(beep, AudioSource.history.Last());

			// A 1 s run while paused leaves Time.time at 0, so pausing zeroes the time scale;
			// unpausing puts it back to 1.
			GameConfig.togglePause();
			Engine.Run(1f);
			Assert.True(GameConfig.getPaused()); Assert.Equal(0f, Time.time);
			GameConfig.togglePause();
			Assert.False(GameConfig.getPaused()); Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void WidgetsTakeTheirTextColourFillAndFactAsTheirSourcesSay()
		{
			UILabel source, copy, fact; ColorWrapper tint; UISprite fill; GUIText old;
			string[] facts = { "a", "b", "c" };
			using (Engine.Scene())
			{
				source = Add<UILabel>("Score"); source.text = "12";
				copy = Add<UILabel>("Shadow"); copy.gameObject.AddComponent<MatchLabelValue>().targetLabel = source;
				tint = Add<UIWidget>("Tinted").gameObject.AddComponent<ColorWrapper>();
				fill = Add<UISprite>("Fill"); fill.gameObject.AddComponent<Filltweener>();
				fact = Add<UILabel>("Fact");
				var f = fact.gameObject.AddComponent<FunFactRandomizer>(); f.funFactLabel = fact; f.funFacts = facts;
				old = Add<GUIText>("Old"); old.gameObject.AddComponent<GUIText_Color>().labelColor = Color.red;
			}
			// The material is already red when the scope closes, before any frame runs.
			Assert.Equal(Color.red, old.material.color);
			Engine.Run(1.25f);
			Assert.Equal("12", copy.text);
			Assert.Equal(0.75f, fill.fillAmount, 2);
			// One Step is enough for the copy to follow its changed source and for ColorWrapper to
			// pass its colour to the widget.
			source.text = "13"; tint.color = Color.green; Engine.Step();
			Assert.Equal("13", copy.text);
			Assert.Equal(Color.green, tint.GetComponent<UIWidget>().color);

			var seen = new HashSet<string>();
			// Each re-enable sets the fact again. With 30 draws from three, the chance that one
			// fact stays unseen is about 3 × (2/3)^30, near 0.00002.
			for (int i = 0; i < 30; i++) { fact.gameObject.SetActive(false); fact.gameObject.SetActive(true); seen.Add(fact.text); }
			Assert.Equal(facts, seen.OrderBy(s => s));
		}

		[Fact]
		public void MaterialsScrollByTheSecondAndTakeTheQueueSet()
		{
			Renderer river, lake, glass; RenderQueue q;
			using (Engine.Scene())
			{
				river = Add<MeshRenderer>("River");
				// 0.5 per second over the 2 s run gives an x offset of 1.
				river.gameObject.AddComponent<MaterialScroller>().scrollAmount = new Vector2(0.5f, 0);
				lake = Add<MeshRenderer>("Lake");
				lake.gameObject.AddComponent<MaterialScroller>();
				glass = Add<MeshRenderer>("Glass");
				q = glass.gameObject.AddComponent<RenderQueue>(); q.renderQueue = 3100;
			}
			Engine.Run(2f);
			Assert.Equal(1f, river.material.mainTextureOffset.x, 3);
			// The message sets the lake's rate to 0.5 on y, so the next 2 s bring y to 1.
			lake.SendMessage("ChangeScrollAmount", new Vector2(0, 0.5f));
			Engine.Run(2f);
			Assert.Equal(1f, lake.material.mainTextureOffset.y, 3);
			Assert.Equal(3100, glass.material.renderQueue);
			// The queue is applied again after a Step whenever the field changes, whether up to
			// 3200 or back to 3100.
			q.renderQueue = 3200; Engine.Step();
			Assert.Equal(3200, glass.material.renderQueue);
			q.renderQueue = 3100; Engine.Step();
			Assert.Equal(3100, glass.material.renderQueue);
		}

		[Fact]
		public void MoversTurnSlideAndPulseEachFrameAndTheScanlineSweepsAndFlips()
		{
			Transform planet, cloud, pulse, line, scan;
			using (Engine.Scene())
			{
				var p = Add<PlanetRotate>("Planet"); p.rotateAmount = new Vector3(0, 90, 0); planet = p.transform;
				// Six units after 1 s fits 0.1 per frame at 60 frames a second.
				var c = Add<ConstantMove>("Cloud"); c.direction = new Vector3(0.1f, 0, 0); cloud = c.transform;
				var r = Add<RandomPulses>("Pulse"); pulse = r.transform;
				// Equal bounds fix the gap between pulses at 2 s. The scale starts at maxScale
				// 1.5, is back to 1 by 1 s, and lies between 1.2 and 1.3 at 2.5 s.
				r.maxScale = 1.5f; r.minTimeBetween = r.maxTimeBetween = 2;
				var s = Add<PauseScanline>("Pause");
				s.ping_Line = Make("Ping").transform;
				(s.pong_Line = Make("Pong").transform).position = new Vector3(0, 10, 0);
				// The line runs between Ping at y 0 and Pong at y 10. The values fit 5 units per
				// second: y 5 at 1 s, a turn at 10 after 2 s, and 7.5 at 2.5 s on the way back,
				// with the scan texture flipped after the turn.
				s.linePositioner = line = Make("Line").transform;
				s.scanLine = Add<UITexture>("Scan"); scan = s.scanLine.transform;
				s.lineSpeed = 2;
			}
			Assert.Equal(1.5f, pulse.localScale.x);
			Engine.Run(1f);
			Assert.Equal(90f, planet.eulerAngles.y, 1);
			Assert.Equal(6f, cloud.localPosition.x, 3);
			Assert.Equal(1f, pulse.localScale.x);
			Assert.Equal(5f, line.position.y, 2);
			Assert.True(scan.up.y < -0.99f);

			Engine.Run(1.5f);
			Assert.InRange(pulse.localScale.x, 1.2f, 1.3f);
			Assert.Equal(7.5f, line.position.y, 2);
			Assert.True(scan.up.y > 0.99f);
		}

		[Fact]
		public void OnStartGravityIsSetTheShatterFliesApartAndTheWalkerStandsOnTheGround()
		{
			GameObject vase, left, right; Transform walker;
			using (Engine.Scene())
			{
				Add<SetGravity>("Gravity");
				// The vase also carries DestroyNonMobile, yet it still exists after the first Step
				// on this host.
				vase = Make("Vase"); vase.AddComponent<ShatterMaker>(); vase.AddComponent<DestroyNonMobile>();
				(left = Make("L", vase)).transform.localPosition = new Vector3(-1, 0, 0);
				(right = Make("R", vase)).transform.localPosition = new Vector3(1, 0, 0);
				left.AddComponent<MeshRenderer>(); right.AddComponent<MeshRenderer>();
				// The ground box spans x 15 to 25 with its top at y 0.5, under the walker at x 21.
				Tappable("Ground", new Vector3(20, 0, 0)).GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
				var w = Add<WalkerHelper>("Walker"); w.yRot = 90; walker = w.transform;
				walker.position = new Vector3(21, 5, 0);
			}
			Engine.Step();
			Assert.False(vase == null);
			Assert.Equal(new Vector3(0, -79, 0), Physics.gravity);
			// Each mesh child gets a convex MeshCollider and a Rigidbody; L and R fly apart
			// sideways and upward, faster than 50.
			Assert.True(left.GetComponent<MeshCollider>().convex);
			Vector3 l = left.GetComponent<Rigidbody>().velocity, r = right.GetComponent<Rigidbody>().velocity;
			Assert.True(l.x < 0 && r.x > 0 && l.y > 50 && r.y > 50, l + " " + r);
			Engine.Step();
			// One more Step lowers the y velocity by 79/60, one frame of gravity.
			Assert.Equal(l.y - 79f / 60, left.GetComponent<Rigidbody>().velocity.y, 2);

			// The walker drops from y 5 onto the ground's top at 0.5 and takes yRot as its
			// heading.
			Assert.Equal(new Vector3(21, 0.5f, 0), walker.position);
			Assert.Equal(90f, walker.eulerAngles.y, 1);
		}

		[Fact]
		public void TilesSnapToTheGridAndTheHoleMarkerToTheHole()
		{
			Tile tile, spare; GizmoDrawHole marker; GameObject hole;
			using (Engine.Scene())
			{
				// The grid scale multiplies the tile indices: (2, 1, -1) times (2, 1, 3) gives (4,
				// 1, -3), while a tile not in use keeps its own position.
				Add<TileSetter>("Grid").scale = new Vector3(2, 1, 3);
				tile = Add<Tile>("Tile"); tile.tileX = 2; tile.tileY = 1; tile.tileZ = -1;
				spare = Add<Tile>("Spare"); spare.inUse = false; spare.tileX = 4;
				spare.transform.position = new Vector3(0.5f, 0, 0);
				marker = Add<GizmoDrawHole>("Marker");
				hole = Make("Hole"); hole.tag = "Hole"; hole.transform.position = new Vector3(3, 0, 4);
			}
			Engine.Step();
			Assert.Empty(Engine.Errors);
			Assert.Equal(new Vector3(4, 1, -3), tile.transform.position);
			Assert.Equal(new Vector3(0.5f, 0, 0), spare.transform.position);

			// Called directly; it moves the marker onto the object tagged Hole and draws in the
			// marker's colour, and falls back to red once no object has the tag.
			marker.OnDrawGizmos();
			Assert.Equal(hole.transform.position, marker.transform.position);
			Assert.Equal(marker.color, Gizmos.color);
			hole.tag = "Untagged";
			marker.OnDrawGizmos();
			Assert.Equal(Color.red, Gizmos.color);
		}
	}
}
