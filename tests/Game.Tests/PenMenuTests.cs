/*
 * Checks the pen mode's menu flow on the dolphin card scene from PenTest. It covers entering in AR
 * or VR, reacting as card trackers gain and lose their target, stepping through animals in the
 * main menu, routing from the card question screen, unlocking by scan and choosing a caretaker.
 * Each test builds the scene with BuildPen, then calls controller and menu methods in the order a
 * player would.
 */
using UnityEngine;
using Vuforia;
using Xunit;
using static Xunit.Assert;
using C = PenModeController.SelectedPenCreature;

namespace Game.Tests
{
	public class PenMenuTests : PenTest
	{
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void EnteringShowsThePenAtOnceInVrAndWhileItsCardIsTrackedInAr(bool vrMode)
		{
			BuildPen();
			if (vrMode) pmc.SelectVRMode(); else pmc.SelectARMode();
			pmc.EnterPen();
			Equal(vrMode, pmc.penParent.activeSelf);
			Equal(!vrMode, pmc.ARPauseScreen.activeSelf && pmc.CameraPrompt.activeSelf);
			Equal(vrMode ? 400f : 2000f, RenderSettings.fogEndDistance);

			card.SetStatus(TrackableBehaviour.Status.TRACKED);
			True(pmc.penParent.activeSelf && pmc.PenGUIScreen.activeSelf);
			False(pmc.ARPauseScreen.activeSelf);
			True(Engine.RunUntil(() => PenController.activePen != null));
			Equal("Dolphin_Small", PenController.activePen.name);

			// Losing the card brings the pause back only in AR; VR keeps the pen shown.
			card.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
			Equal(vrMode, pmc.penParent.activeSelf);
			Equal(!vrMode, pmc.ARPauseScreen.activeSelf);
		}

		[Fact]
		public void AnotherCardSeenAndLostWhileAPenIsShownLeavesThatPenOn()
		{
			BuildPen();
			TrackableBehaviour shark;
			using (Engine.Scene())
			{
				shark = Make("SharkCard").AddComponent<TrackableBehaviour>();
				PenModeAnimalTracker tr = shark.gameObject.AddComponent<PenModeAnimalTracker>();
				tr.enterPenMenus = menus;
				tr.penModeController = pmc;
				tr.myCreatureType = C.Shark;
				GameObject pen = Make("SharkPen", pmc.penParent);
				pen.SetActive(false);
				tr.myPen = pen.AddComponent<PenParent>();
				// The shark tracker is appended so the dolphin tracker keeps index 0; its pen
				// starts inactive under penParent.
				pmc.trackers = new[] { pmc.trackers[0], tr };
			}
			Enter();
			// Seeing a second card while the dolphin pen is up does not switch the selected
			// creature, and losing that card does not pause. Only losing the dolphin card brings
			// the pause screen back.
			shark.SetStatus(TrackableBehaviour.Status.TRACKED);
			Equal(C.Dolphin, PenModeController.selectedCreature);
			shark.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
			True(pmc.penParent.activeSelf && pmc.PenGUIScreen.activeSelf);
			False(pmc.ARPauseScreen.activeSelf);
			card.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
			True(pmc.ARPauseScreen.activeSelf);
		}

		[Fact]
		public void ChoosingAnAnimalShowsItsNameFunFactStatsAndLock()
		{
			// Only the dolphin is unlocked, so the shark button keeps its lock showing.
			PenAnimalStats.SetCreatureUnlocked(C.Dolphin);
			BuildPen();
			PenMainMenu menu;
			using (Engine.Scene())
			{
				menu = Add<PenMainMenu>("Menu");
				menu.enterPenMenus = menus;
				menu.animalButtons = new PenMainMenuAnimal[3];
				for (int i = 0; i < 3; i++)
				{
					// Buttons sit off to the side at x 1000, one unit apart in y, so a tap hits
					// one button; each click calls SetAnimalButton by name.
					GameObject b = Tappable("Button" + i, new Vector3(1000, i, 0), menu.gameObject);
					Make("Glow", b);
					Make("Lock", b);
					b.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "SetAnimalButton"));
					menu.animalButtons[i] = new PenMainMenuAnimal { creatureEnum = new[] { C.Clownfish, C.Dolphin, C.Shark }[i], myButton = b, my3DCreature = Make("Model", b), funFacts = new[] { "TryAgain" } };
				}
			}
			// The menu opens on the first entry, the clownfish.
			Equal("Clown Anemonefish", menu.label_AnimalName.text);

			menu.NextAnimal();
			Equal("Bottlenose Dolphin", menu.label_AnimalName.text);
			Equal("Try again!", menu.label_AnimalFunFact.text);
			// 0.6 is the same starting hunger that a scanned dolphin gets.
			Equal(0.6f, menu.statsBar_Hunger.value, 3);
			True(menu.animalButtons[1].my3DCreature.activeSelf && menu.animalButtons[2].myLock.activeSelf);
			False(menu.animalLocked.activeSelf || menu.animalButtons[1].myLock.activeSelf);
			// The selection is saved under this PlayerPrefs key as the creature's name.
			Equal("Dolphin", PlayerPrefs.GetString("PenSavedCreatureSelection"));

			Engine.Tap(ScreenOf(ui, menu.animalButtons[2].myButton.transform.position));
			True(menu.animalLocked.activeSelf);
			menu.NextAnimal();
			Equal(0.625f, menu.statsBar_Happiness.value, 3);
		}

		[Theory]
		[InlineData(false, true, "AnimalScanScreen")]
		[InlineData(false, false, "IAPScreen")]
		[InlineData(true, true, "chooseARVRMode")]
		[InlineData(true, false, "ChooseACaretakerScreen")]
		public void CardScreenLeadsToScanOrBuyALockedAnimalAndOnToModesForAnUnlockedOne(bool unlocked, bool hasCard, string next)
		{
			if (unlocked) PenAnimalStats.SetCreatureUnlocked(C.Dolphin);
			BuildPen();
			True(menus.DoYouHaveThisCardScreen.activeSelf);
			if (hasCard) menus.DoYouHaveThisCard_Yes(); else menus.DoYouHaveThisCard_No();
			// Reads the EnterPenMenus field named in the row by reflection, so each row's string
			// has to match a public field name.
			True(((GameObject)typeof(EnterPenMenus).GetField(next).GetValue(menus)).activeSelf);
			Equal(!unlocked && hasCard, menus.CameraPrompt.activeSelf);
			// Only an unlocked animal without a card is sent on in VR.
			Equal(unlocked && !hasCard, PenModeController.interactionType == PenModeController.InteractionType.VR);
		}

		[Fact]
		public void ScanningTheCardUnlocksTheAnimalWithStartingStats()
		{
			BuildPen();
			menus.DoYouHaveThisCard_Yes();
			card.SetStatus(TrackableBehaviour.Status.TRACKED);
			True(menus.UnlockedScanScreen.activeSelf);
			True(PenAnimalStats.CreatureUnlocked(C.Dolphin));
			Equal(0.6f, PenAnimalStats.GetHungerValue(C.Dolphin), 3);
			Same(menus.penEntries[0].cardTexture, menus.cardTextures[0].mainTexture);
			// The pen stays hidden on the unlock screen until UnlockFinished moves on to the mode
			// choice.
			False(pmc.penParent.activeSelf);
			menus.UnlockFinished();
			True(menus.chooseARVRMode.activeSelf);
		}

		[Fact]
		public void ChosenCaretakerShowsInThePenAndItsScreenComesBack()
		{
			BuildPen();
			pmc.SelectFemaleCaretaker();
			Enter(true);
			True(care.femaleCaretaker.activeSelf);
			False(care.maleCaretaker.activeSelf);

			pmc.ReturnToCaretakerScreen();
			True(menus.ChooseACaretakerScreen.activeSelf);
			// Returning to the caretaker screen hides the pen, its GUI and the VR object, so a
			// second entry can pick the other caretaker.
			False(pmc.penParent.activeSelf || pmc.PenGUIScreen.activeSelf || vr.gameObject.activeSelf);
			pmc.SelectMaleCaretaker();
			Enter();
			True(care.maleCaretaker.activeSelf);
		}
	}
}
