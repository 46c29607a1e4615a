/*
 * Plays through toy mode: tracking a page, switching toy mode on with an on-screen toggle, then
 * driving the chosen toy with the roar and attack buttons and the joystick. Toy() builds each toy
 * with its animation clips and sounds, and Toggle() wires a clickable toggle to the controller's
 * ToggleToyMode. The test ends by switching off with the other toggle and by tracking the book
 * cover, which also has to end toy mode.
 */
using UnityEngine;
using Vuforia;
using Xunit;
using static Game.Tests.ToySceneTests;
using static Vuforia.TrackableBehaviour.Status;

namespace Game.Tests
{
	public class ToyModeTests : HostTest
	{
		/// <summary>
		/// Shared clip objects, so the audio history can be compared to these exact instances.
		/// </summary>
		readonly AudioClip roar = new AudioClip("roar", 1), bite = new AudioClip("bite", 1);

		/// <summary>
		/// The Animation that plays the toy's clips sits on Body, two levels down, which the test
		/// reaches as GetChild(0).GetChild(0). Each clip lasts one second, so a roar ends after one
		/// second.
		/// </summary>
		ToyModeActions Toy(string name, GameObject parent)
		{
			GameObject t = Make(name, parent);
			t.AddComponent<UnityEngine.AI.NavMeshAgent>();
			ToyModeActions a = t.AddComponent<ToyModeActions>();
			a.idleAnimation = "Idle";
			a.walkAnimation = "Walk";
			a.roarAnimation = "Roar";
			a.attackAnimation = "Attack";
			a.roarSound = roar;
			a.attackSound = bite;
			GameObject spinner = Make("Spinner", t);
			spinner.AddComponent<Animation>();
			Animation anim = Make("Body", spinner).AddComponent<Animation>();
			foreach (string c in new[] { "Idle", "Walk", "Roar", "Attack" })
				anim.AddClip(new AnimationClip { name = c, length = 1 }, c);
			return a;
		}

		/// <summary>
		/// Both toggles call the same ToggleToyMode; they sit at x 1000 plus or minus 2, y 2, so
		/// taps tell them apart and miss the joystick at y -2.
		/// </summary>
		UIToggle Toggle(ToyModeController tm, float x)
		{
			GameObject g = Make("Toggle");
			g.transform.position = new Vector3(1000 + x, 2, 0);
			g.AddComponent<BoxCollider>();
			UIToggle t = g.AddComponent<UIToggle>();
			g.AddComponent<UIButton>().onClick.Add(new EventDelegate(tm, "ToggleToyMode"));
			return t;
		}

		[Fact]
		public void ToyModeShowsTheFirstTrackedNodesToyToRoarAttackAndWalkUntilTurnedOffOrTheCoverIsTracked()
		{
			Camera ui;
			ToyModeController tm;
			ToyModeActions rex, other;
			DataNode node;
			Joystick pad;
			TrackableBehaviour cover;
			using (Engine.Scene())
			{
				MainCam();
				ui = UICam();
				Fill(Make("AR Camera").AddComponent<ARCameraController>());
				tm = Make("Toy Mode").AddComponent<ToyModeController>();
				tm.toyModeOn = Toggle(tm, -2);
				tm.toyModeOff = Toggle(tm, 2);
				tm.toyParent = Make("Toys");
				rex = Toy("REX", tm.toyParent);
				other = Toy("Shark", tm.toyParent);
				// The page's model is "Rex" and the toy shown must be REX, although it is listed
				// second.
				tm.toys = new[] { other, rex };
				(tm.mainController = Fill(Make("Main").AddComponent<MainController>())).toyModeController = Fill(tm);

				node = Make("Page").AddComponent<DataNode>();
				node.transform.position = new Vector3(1, 0, 5);
				node.gameObject.AddComponent<TrackableBehaviour>();
				node.modelPrefab = "Rex";
				node.toy = Make("Own Toy", node.gameObject);
				GameObject c = Make("Cover");
				cover = c.AddComponent<TrackableBehaviour>();
				BookCoverCycle book = c.AddComponent<BookCoverCycle>();
				book.items = new[] { Make("Item", c) };
				book.isPlatter = new[] { false };

				GameObject j = Make("Joystick");
				j.transform.position = new Vector3(1000, -2, 0);
				j.AddComponent<BoxCollider>();
				pad = Fill(j.AddComponent<Joystick>());
			}
			Engine.Step();
			// The page has to be tracked before toy mode is turned on, so there is a node for the
			// toy to stand on.
			node.GetComponent<TrackableBehaviour>().SetStatus(TRACKED);
			Engine.Tap(ScreenOf(ui, tm.toyModeOn.transform.position));
			Assert.True(rex.gameObject.activeInHierarchy && tm.roarAttackButtons.activeSelf);
			// The other toy and the page's own toy stay hidden while REX stands at the page's
			// position.
			Assert.False(other.gameObject.activeSelf || node.toy.activeSelf);
			Assert.Equal(node.transform.position, rex.transform.position);

			Animation anim = rex.transform.GetChild(0).GetChild(0).GetComponent<Animation>();
			tm.RoarButton();
			Assert.True(anim.IsPlaying("Roar"));
			// After the one-second roar clip the toy is back to Idle.
			Engine.Run(1.1f);
			Assert.True(anim.IsPlaying("Idle"));
			tm.AttackButton();
			Assert.True(anim.IsPlaying("Attack"));
			Assert.Equal(new[] { roar, bite }, AudioSource.history);

			Vector2 at = ScreenOf(ui, pad.transform.position);
			Input.PressMouse(at);
			Engine.Step();
			// Holding the joystick 100 pixels to the right for one second walks the toy about one
			// unit along +x.
			Input.MoveMouse(at + new Vector2(100, 0));
			Engine.Run(1);
			Assert.True(anim.IsPlaying("Walk"));
			Assert.InRange(rex.transform.position.x - node.transform.position.x, 0.9f, 1.1f);
			Input.ReleaseMouse();
			Engine.Step();
			// Walking back to the page ends within 0.25 units of it, in the Idle state.
			rex.WalkToPoint(node.transform.position);
			Engine.Run(1);
			Assert.Equal(ToyModeActions.ToyState.Idle, rex.currentState);
			Assert.InRange(Vector3.Distance(rex.transform.position, node.transform.position), 0, 0.25f);

			Engine.Tap(ScreenOf(ui, tm.toyModeOff.transform.position));
			Assert.False(rex.gameObject.activeInHierarchy || tm.roarAttackButtons.activeSelf);
			Assert.True(node.toy.activeSelf);
			Engine.Tap(ScreenOf(ui, tm.toyModeOn.transform.position));
			Assert.True(rex.gameObject.activeInHierarchy);
			// Tracking the cover ends toy mode by itself: the toy and the toggles go, the on
			// toggle is cleared and the page's own toy returns.
			cover.SetStatus(TRACKED);
			Assert.False(rex.gameObject.activeInHierarchy || tm.toyModeToggleParent.activeSelf || tm.toyModeOn.value);
			Assert.True(node.toy.activeSelf);
			// The cover is lost again before the error log is checked.
			cover.SetStatus(NOT_FOUND);
			Assert.Empty(Engine.Errors);
		}
	}
}
