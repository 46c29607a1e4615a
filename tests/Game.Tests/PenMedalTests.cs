/*
 * Drives a PenMedals panel holding one medal, either by tapping a trophy in a loaded pen or by
 * calling ProgressAchievement with saved PlayerPrefs state. It then checks the tier, the earned
 * flag, the medal sound and the panel widgets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PenMedalTests : PenScene
	{
		const PenMedals.MedalList Pop = PenMedals.MedalList.PopTillYouDrop;

		/// <summary>
		/// The one medal that each test installs in medals.medals.
		/// </summary>
		PenMedal Only => medals.medals[0];

		[Fact]
		public void TappingATrophyEarnsItsMedalThenRaisesItsTier()
		{
			Build(pen => Tappable("Trophy", Vector3.zero, pen).AddComponent<PenAwardMedalOnTap>().awardedMedal = Pop);
			// A Progress medal needing 2: three taps end on tier 2, and that tier's animation
			// object must be the one shown.
			medals.medals = new[] { Medal(Pop, PenMedal.MedalType.Progress, 2) };
			Enter();
			Vector2 at = ScreenOf(cam, Pen.transform.position);
			for (int i = 0; i < 3; i++) Engine.Tap(at);
			Assert.Equal(2, Only.awardTier);
			Assert.True(medals.medalAnimTiers[2].activeSelf);
			Assert.Equal("Arcade", medals.medalName.text);
			// 65 is half the 130-pixel height of the texture that Medal builds.
			Assert.Equal(65, medals.medalTexture.height);
			Assert.Empty(Engine.Errors);
		}

		[Theory]
		[InlineData(false, 1, 2, "Medal_Silver")] // earned again: one tier up
		[InlineData(false, 6, 6, "Trophy_Gold")]  // no tier past the gold trophy
		[InlineData(true, 1, 1, "Medal_Special")] // a once-only medal is not earned again
		public void AMedalEarnedAgainAndThePanel(bool once, int tier, int after, string shown)
		{
			Build();
			medals.medals = new[] { Medal(Pop, once: once) };
			// Marks the medal as already earned at the row's tier before progress is added again.
			PlayerPrefs.SetInt("MedalEarned_PopTillYouDrop", 1);
			PlayerPrefs.SetInt("MedalTier_PopTillYouDrop", tier);
			pmc.medalController.ProgressAchievement(Pop);
			Assert.Equal(after, Only.awardTier);
			Assert.Equal(!once, AudioSource.history.Any(c => c.name == "medal"));
			medals.gameObject.SetActive(true);
			Assert.True(Only.medalButton.transform.Find(shown).gameObject.activeSelf);
			Assert.Equal(once ? 0 : 1, medals.tieredMedals.Count(m => m.activeSelf));
			Assert.Equal(once, medals.specialMedal.activeSelf);
			Assert.Equal(once ? "Special Medal" : "", medals.medalTypeLabel.text);
			// Lit widgets run from tier 0 up to the reached tier, with arrows between them: at
			// tier 2 that is three widgets and two arrows.
			Assert.Equal(after + 1, medals.medalProgressionWidgets.Count(w => w.alpha == 1f));
			Assert.Equal(after, medals.medalProgressionArrows.Count(w => w.alpha == 1f));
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
			// A Binary medal leaves the bar at the saved progress, while a Progress medal adds the
			// 1: a saved 2 gives (2 + 1) / 3 = 1, and a Binary 0 gives 0.
			Assert.Equal((type == PenMedal.MedalType.Binary ? before : before + 1) / 3, medals.medalProgressBar.value, 3);
		}
	}
}
