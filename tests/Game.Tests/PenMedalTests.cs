using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PenMedalTests : PenScene
	{
		const PenMedals.MedalList Pop = PenMedals.MedalList.PopTillYouDrop;

		PenMedal Only => medals.medals[0];

		[Fact]
		public void TappingATrophyEarnsItsMedalThenRaisesItsTierShownInThePanel()
		{
			Build(pen => Tappable("Trophy", Vector3.zero, pen).AddComponent<PenAwardMedalOnTap>().awardedMedal = Pop);
			medals.medals = new[] { Medal(Pop, PenMedal.MedalType.Progress, 2) };
			Enter();
			Vector2 at = ScreenOf(cam, PenController.activePen.transform.position);
			Engine.Tap(at);
			Assert.False(Only.medalEarned);
			Engine.Tap(at);
			Engine.Tap(at);
			Assert.Equal(2, Only.awardTier);
			Assert.True(medals.medalAnimTiers[2].activeSelf);
			Assert.Equal("Arcade", medals.medalName.text);
			Assert.Equal(65, medals.medalTexture.height);

			medals.gameObject.SetActive(true);
			Transform button = Only.medalButton.transform;
			Assert.Equal("00_PopTillYouDrop", button.name);
			Assert.True(button.Find("Medal_Silver").gameObject.activeSelf);
			Assert.False(button.Find("Medal_Blank").gameObject.activeSelf);
			Assert.True(medals.tieredMedals[2].activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Theory]
		[InlineData(false, 1, 2)] // earned again: one tier up
		[InlineData(false, 6, 6)] // no tier past the gold trophy
		[InlineData(true, 1, 1)]  // a once-only medal is not earned again
		public void AMedalAlreadyEarned(bool once, int tier, int after)
		{
			Build();
			medals.medals = new[] { Medal(Pop, once: once) };
			PlayerPrefs.SetInt("MedalEarned_PopTillYouDrop", 1);
			PlayerPrefs.SetInt("MedalTier_PopTillYouDrop", tier);
			pmc.medalController.ProgressAchievement(Pop);
			Assert.Equal(after, Only.awardTier);
			Assert.Equal(!once, AudioSource.history.Any(c => c.name == "medal"));
		}

		[Theory]
		[InlineData(PenMedal.MedalType.Progress, 1f, false)] // 1 + 1 of 3: kept, not earned
		[InlineData(PenMedal.MedalType.Progress, 2f, true)]  // 2 + 1 reaches 3
		[InlineData(PenMedal.MedalType.Binary, 0f, true)]    // earned on the first award
		public void ProgressAddsUpToTheRequirement(PenMedal.MedalType type, float before, bool earned)
		{
			Build();
			medals.medals = new[] { Medal(Pop, type, 3) };
			PlayerPrefs.SetFloat("MedalProgress_PopTillYouDrop", before);
			pmc.medalController.ProgressAchievement(Pop, 1f);
			Assert.Equal(earned, Only.medalEarned);
			Assert.Equal(earned ? 1 : 0, Only.awardTier);
			medals.gameObject.SetActive(true);
			Assert.Equal(!earned, Only.medalButton.transform.Find("Medal_Blank").gameObject.activeSelf);
			Assert.Equal((type == PenMedal.MedalType.Binary ? before : before + 1) / 3, medals.medalProgressBar.value, 3);
		}

		[Theory]
		[InlineData(true)]  // the special medal, no tier
		[InlineData(false)] // bronze, its tier icon and the progression up to it
		public void PanelShowsAnEarnedMedal(bool once)
		{
			Build();
			medals.medals = new[] { Medal(Pop, once: once) };
			PlayerPrefs.SetInt("MedalEarned_PopTillYouDrop", 1);
			PlayerPrefs.SetInt("MedalTier_PopTillYouDrop", 1);
			medals.gameObject.SetActive(true);
			Transform button = Only.medalButton.transform;
			Assert.Equal(once, button.Find("Medal_Special").gameObject.activeSelf);
			Assert.Equal(!once, button.Find("Medal_Bronze").gameObject.activeSelf);
			Assert.Equal(!once, medals.tieredMedals[1].activeSelf);
			Assert.Equal(once, medals.specialMedal.activeSelf);
			Assert.Equal(!once, medals.medalProgressionGrid.activeSelf);
			Assert.Equal(once ? "Special Medal" : "", medals.medalTypeLabel.text);
			Assert.Equal(new[] { 1f, 1f, 0.4f }, medals.medalProgressionWidgets.Take(3).Select(w => w.alpha));
			Assert.Equal(new[] { 1f, 0.4f }, medals.medalProgressionArrows.Take(2).Select(w => w.alpha));
		}
	}
}
