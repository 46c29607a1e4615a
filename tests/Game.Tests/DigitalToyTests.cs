/*
 * Checks a digital toy through the shared book scene: what happens when it is found and lost, and
 * how tapping focuses one toy while the others sink into their chambers. It also checks that
 * attack and flip play, with sound, only for a focused toy, and which tracked toy counts as
 * nearest the view's middle. Shown and Hidden read every renderer under a toy, inactive ones
 * included, so shown means all of them are enabled.
 */
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	public class DigitalToyTests : BookScene
	{
		static bool Shown(DigitalToy toy) => toy.GetComponentsInChildren<Renderer>(true).All(r => r.enabled);
		static bool Hidden(DigitalToy toy) => toy.GetComponentsInChildren<Renderer>(true).All(r => !r.enabled);

		[Fact]
		public void FoundToyStandsOnItsPageAndALostOneIsPutAway()
		{
			DigitalToy toy = null;
			Build(() => toy = Toy(new Vector3(2, 0, 5)));
			Track(toy, true);
			Assert.Equal(new[] { toy }, DigitalToy.activeToys);
			Assert.True(toy.GetComponent<Collider>().enabled);
			Assert.True(toy.mAnim.gameObject.activeInHierarchy);
			Assert.True(Shown(toy));

			// The tracker may report found again (detected, then tracked) before the page is lost.
			toy.GetComponent<TrackableBehaviour>().SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
			// Losing the toy after the repeated report still clears activeToys and puts it away at
			// the origin, with collider, model, chamber and prompt off.
			Track(toy, false);
			Assert.Empty(DigitalToy.activeToys);
			Assert.False(DigitalToy.isTracking);
			Assert.False(toy.GetComponent<Collider>().enabled);
			Assert.False(toy.mAnim.gameObject.activeSelf);
			Assert.False(toy.cullChamber.gameObject.activeSelf);
			Assert.False(toy.transform.Find("offset/TapMe").GetComponent<Renderer>().enabled);
			Assert.Equal(Vector3.zero, toy.transform.position);
		}

		[Fact]
		public void TappingAToyFocusesItAndHidesTheOthersInTheirChambersUntilTappedAgain()
		{
			DigitalToy a = null, b = null;
			Build(() => { a = Toy(new Vector3(-2, 0, 5)); b = Toy(new Vector3(2, 0, 5)); });
			Track(a, true);
			Track(b, true);
			Transform floorA = a.cullChamber.Find("innerFloor");

			// Focusing b hides the toy prompt; by 1.6 s a's floor has dropped one unit, a's
			// renderers are off and b's child is three times its size.
			Engine.Tap(ScreenOf(cam, b.transform.position));
			Assert.Same(b, DigitalToyUI.FocusedToy);
			Assert.False(tapMe.digitalToyTapMe.activeSelf);
			Engine.Run(1.6f);
			Assert.Equal(-Vector3.up, floorA.localPosition);
			Assert.Equal(Vector3.one, a.cullChamber.Find("innerLid").localScale);
			Assert.True(Hidden(a));
			Assert.True(Shown(b));
			Assert.Equal(Vector3.one * 3, b.mChild.transform.localScale);

			// A second tap on the focused toy unfocuses it, and the next 1.6 s undo all of that.
			Engine.Tap(ScreenOf(cam, b.transform.position));
			Assert.Null(DigitalToyUI.FocusedToy);
			Engine.Run(1.6f);
			Assert.Equal(Vector3.zero, floorA.localPosition);
			Assert.True(Shown(a));
			Assert.Equal(Vector3.one, b.mChild.transform.localScale);
		}

		[Fact]
		public void FocusedToyAttacksWithItsSoundAndFlipsOnItsSpinner()
		{
			DigitalToy toy = null;
			Build(() => toy = Toy(new Vector3(0, 0, 5)));
			Track(toy, true);
			// With no toy focused the call plays nothing and no sound is heard.
			DigitalToy.PlayAnimation("Attack");
			Assert.Empty(AudioSource.history);

			Engine.Tap(ScreenOf(cam, toy.transform.position));
			DigitalToy.PlayAnimation("Attack");
			Assert.True(toy.mAnim.IsPlaying("Attack"));
			// Flip also plays the attack sound, hence two "attack" clips.
			DigitalToy.PlayAnimation("Flip");
			Assert.True(toy.mySpinner.GetComponent<Animation>().IsPlaying("Spin"));
			Assert.Equal(new[] { "attack", "attack" }, AudioSource.history.Select(c => c.name));

			// Once the 1 s Attack clip is over, the model is back in Idle.
			Engine.Run(1.1f);
			Assert.True(toy.mAnim.IsPlaying("Idle"));
		}

		[Fact]
		public void NearestToyIsTheTrackedOneClosestToTheMiddleOfTheView()
		{
			DigitalToy far = null, near = null;
			Build(() => { far = Toy(new Vector3(3, 0, 5)); near = Toy(new Vector3(-0.5f, 0, 5)); });
			// With nothing tracked there is no nearest toy; near, 0.5 off centre, wins over far at
			// 3 until it is lost.
			Assert.Null(DigitalToy.NearestToyToCenter());
			Track(far, true);
			Track(near, true);
			Assert.Same(near, DigitalToy.NearestToyToCenter());
			Track(near, false);
			Assert.Same(far, DigitalToy.NearestToyToCenter());
		}
	}
}
