/*
 * Builds a whole dolphin pen scene and drives it with taps, drags and elapsed time. The tests
 * cover care of the animal, shop purchases and refusals, the VR camera, stat decay and price
 * scaling. PenTest holds the shared objects. BuildPen must run before Enter, which picks AR or VR,
 * enters the pen, marks the card tracked and waits for an active pen with loading finished. Item
 * adds shop buttons after the scene exists, Buy taps them, and Wire fills unset engine-typed
 * public fields with new children.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Vuforia;
using Xunit;
using static Xunit.Assert;
using C = PenModeController.SelectedPenCreature;
using Cat = PenShop.PurchaseCategory;
using S = PenAnimal.AnimalState;

namespace Game.Tests
{
	public abstract class PenTest : HostTest
	{
		protected PenModeController pmc;
		protected EnterPenMenus menus;
		protected PenModeGUI gui;
		protected PenShop shop;
		protected PenAnimal animal, mate, baby;
		protected TrackableBehaviour card;
		protected PenVRController vr;
		protected PenCaretakerController care;
		protected IAPHandler iap;
		protected Camera ui, cam;

		// Gives each unset kit-typed field (GameObject, Transform, widget...) a new child, as the inspector would.
		protected static T Wire<T>(T c) where T : Component
		{
			// The fields come from typeof(T), not c.GetType(). When T is a base type, public
			// fields declared only by a subclass are not seen.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType, e = t.GetElementType();
				// A field is skipped if it is already set, or if its type (or its element type,
				// for arrays) is not from GameObject's assembly. So lists, strings and
				// game-defined components such as PenShopCategory are left for the caller to set,
				// and value types are never null and are skipped too.
				if (f.GetValue(c) != null || (e ?? t).Assembly != typeof(GameObject).Assembly) continue;
				// Arrays get an empty array rather than children, so loops over them run zero
				// times.
				if (e != null) f.SetValue(c, Array.CreateInstance(e, 0));
				else if (t == typeof(GameObject) || t.IsSubclassOf(typeof(Component)))
				{
					GameObject n = Make(f.Name, c.gameObject);
					// A GameObject field gets the new child itself. A component field gets the
					// child's existing component of that type, such as its Transform, or else a
					// newly added one.
					f.SetValue(c, t == typeof(GameObject) ? n : n.GetComponent(t) ?? n.AddComponent(t));
				}
			}
			return c;
		}

		/// <summary>
		/// Makes a child named name, adds T and wires it in one call.
		/// </summary>
		protected static T Add<T>(string name, GameObject parent = null) where T : Component => Wire(Make(name, parent).AddComponent<T>());

		// The scene in its menus, with a dolphin pen and its card, in AR.
		protected void BuildPen()
		{
			// These statics outlive a test, so each pen test starts from the same selection, mode,
			// caretaker, release, joystick and minigame state.
			PenModeController.selectedCreature = C.Dolphin;
			PenModeController.interactionType = PenModeController.InteractionType.AR;
			PenModeController.maleCaretaker = PenModeGUI.updateValues = true;
			PenReleaseAnimation.releasingAnimal = Joystick.inUse = false;
			PenGameSelectionScreen.unlockIntoMinigame = C.Clownfish;
			PenGameSelectionScreen.penGamePage = 0;
			// Small and large pen prefabs are registered under PenMode/Dolphin_ plus the size; the
			// bigger-pen test expects the large one to be active by name.
			foreach (string size in new[] { "Small", "Large" })
			{
				PenController pc = Wire(Engine.Prefab("Dolphin_" + size).AddComponent<PenController>());
				// The wake position is the only walk point.
				pc.walkPOIs = new List<Transform> { pc.wakePos };
				pc.sleepingPosition.localPosition = Vector3.right * 2;
				// A tappable bed collider at local -3,2,0 in each pen. The care test taps world
				// point -3,1,10, which is this point if the small pen sits at its smallPenPosition
				// of 0,-1,10.
				Tappable("SleepingCollider", new Vector3(-3, 2, 0), pc.gameObject);
				Resources.Register("PenMode/Dolphin_" + size, pc.gameObject);
			}
			using (Engine.Scene())
			{
				cam = MainCam();
				ui = UICam();
				Add<ARCameraController>("ARCamera");
				Add<FadeToBlackPanel>("Fade").backgroundSprite.gameObject.AddComponent<BoxCollider>().center = Vector3.down * 100;
				Add<PenCoinShop>("CoinShop");
				Add<PenLoadingScreen>("Loading");
				iap = Add<IAPHandler>("IAP");
				// The joystick's collider is centred at 1000,-3,0, the point the care test presses
				// to steer.
				Add<Joystick>("Joystick").gameObject.AddComponent<BoxCollider>().center = new Vector3(1000, -3, 0);

				GameObject g = Make("GUI");
				// The GUI root starts inactive, like the pen parent and the VR root.
				g.SetActive(false);
				gui = Wire(g.AddComponent<PenModeGUI>());
				gui.shop = shop = Add<PenShop>("Shop", g);
				shop.gameObject.AddComponent<AudioSource>();
				// Wire leaves game-typed arrays alone, so the five tabs are built by hand. Tab i
				// gets category i+1, so tab 0 holds category 1, and Item indexes them with cat
				// minus 1. The tabs sit 2 units apart from x 996 at y 4.
				shop.categories = new PenShopCategory[5];
				for (int i = 0; i < 5; i++)
				{
					PenShopCategory tab = shop.categories[i] = Wire(Tappable("Tab", new Vector3(996 + 2 * i, 4, 0), g).AddComponent<PenShopCategory>());
					tab.myCategory = (Cat)i + 1;
					tab.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(shop, "SelectCategory"));
				}
				pmc = Make("PenMode").AddComponent<PenModeController>();
				pmc.gameObject.AddComponent<AudioSource>();
				pmc.PenGUIScreen = g;
				// Wire gives pmc a penParent child, which is deactivated so that no pen shows
				// before Enter.
				Wire(pmc).penParent.SetActive(false);
				pmc.penShop = shop;

				care = Add<PenCaretakerController>("Caretaker", g);
				care.centerNotification.AddComponent<Animation>();
				PenQuestController q = shop.questController = pmc.questcontroller = Add<PenQuestController>("Quests");
				q.gameObject.AddComponent<AudioSource>();
				q.quests = new List<PenQuestData> { new PenQuestData() };
				q.penCaretaker = care;
				q.trackingGUI.SetActive(false);
				GameObject medals = Make("Medals");
				medals.SetActive(false);
				pmc.medalController = medals.AddComponent<PenMedals>();
				pmc.medalController.medals = new PenMedal[0];

				pmc.enterPenMenus = menus = Add<EnterPenMenus>("EnterPen");
				menus.penController = pmc;
				(menus.CameraPrompt = pmc.CameraPrompt).SetActive(false);
				// There is a single entry, for the dolphin, with a 4x4 card texture and a
				// scanned-unlock marker.
				menus.penEntries = new[] { new PenMenuEntry { creatureEnum = C.Dolphin, cardTexture = new Texture2D(4, 4), myScanUnlockIcon = Make("Scanned") } };
				menus.cardTextures = new[] { Make("Card").AddComponent<UITexture>() };

				GameObject v = Make("VR");
				v.SetActive(false);
				pmc.vrController = vr = v.AddComponent<PenVRController>();
				vr.cameraPivot = Make("Pivot", v).transform;
				vr.VRCamera = Make("VRCam", vr.cameraPivot.gameObject).AddComponent<Camera>();
				// Wire runs after the pivot and camera are set, so it keeps those and fills only
				// the remaining fields.
				Wire(vr);

				GameObject pp = Make("DolphinPen", pmc.penParent);
				pp.SetActive(false);
				PenParent pen = pp.AddComponent<PenParent>();
				pen.myAnimal = animal = Beast("Animal", pp);
				pen.myAnimalMate = mate = Beast("Mate", pp);
				pen.myAnimalBaby = baby = Beast("Baby", pp);
				// Mate and baby are flagged so the same component plays each role; the baby
				// follows a point under the main animal.
				mate.isMate = baby.isBaby = true;
				baby.babyFollowPosition = Make("Follow", animal.gameObject).transform;
				pen.penController = pmc;
				pen.myCreatureType = C.Dolphin;
				// Wire creates both position children. The small pen position goes to 0,-1,10 and
				// the large to 0,-1,20, which the bigger-pen test checks.
				Wire(pen).smallPenPosition.position = new Vector3(0, -1, 10);
				pen.largePenPosition.position = new Vector3(0, -1, 20);

				// Enter marks this TrackableBehaviour as TRACKED, and its tracker links the card
				// to the dolphin pen and the menus.
				card = Make("DolphinCard").AddComponent<TrackableBehaviour>();
				PenModeAnimalTracker tr = pen.myTracker = card.gameObject.AddComponent<PenModeAnimalTracker>();
				tr.enterPenMenus = menus;
				tr.penModeController = pmc;
				tr.myCreatureType = C.Dolphin;
				tr.myPen = pen;
				pmc.trackers = new[] { tr };
			}
			Engine.Step();
		}

		PenAnimal Beast(string name, GameObject parent)
		{
			GameObject a = Make(name, parent);
			a.AddComponent<NavMeshAgent>();
			a.AddComponent<AudioSource>();
			a.AddComponent<BoxCollider>();
			Animation anim = a.AddComponent<Animation>();
			// The clip names match walkAnim, attackAnim and idleAnims, which are set below.
			foreach (string n in new[] { "Idle", "Walk", "Attack" }) anim.AddClip(new AnimationClip(), n);
			PenAnimal b = a.AddComponent<PenAnimal>();
			b.walkAnim = "Walk";
			b.attackAnim = "Attack";
			b.idleAnims = new[] { "Idle" };
			b.attackSound = new AudioClip("bite", 1);
			b.eatSound = new AudioClip("munch", 1);
			b.penController = pmc;
			b.creatureType = C.Dolphin;
			(b.sleepingParticles = Make("Zzz", a)).AddComponent<ParticleSystem>();
			// Wire comes last so that the fields set above are kept.
			return Wire(b);
		}

		protected void Enter(bool vrMode = false)
		{
			if (vrMode) pmc.SelectVRMode(); else pmc.SelectARMode();
			pmc.EnterPen();
			card.SetStatus(TrackableBehaviour.Status.TRACKED);
			// Fails the test if the pen never becomes active or never finishes loading.
			True(Engine.RunUntil(() => PenController.activePen != null && !PenParent.loadingPen));
		}

		protected PenShopButton Item(Cat cat, string product, float cost, int grade = 0, float y = 0)
		{
			PenShopButton b;
			using (Engine.Scene())
			{
				// The button goes under its tab's myItems child, with (int)cat minus 1 mapping
				// category 1 to tab 0. Every item sits at x 1000, and y separates buttons within
				// one test.
				b = Add<PenShopButton>(product, shop.categories[(int)cat - 1].myItems);
				b.gameObject.AddComponent<BoxCollider>();
				b.transform.position = new Vector3(1000, y, 0);
				b.penShop = shop;
				b.myCategory = cat;
				b.productName = product;
				b.productCost = cost;
				b.productGrade = grade;
			}
			return b;
		}

		protected void Buy(PenShopButton b)
		{
			// A hidden button's grandparent is its tab, so the tab is tapped first to open that
			// category.
			if (!b.gameObject.activeInHierarchy) Engine.Tap(ScreenOf(ui, b.transform.parent.parent.position));
			Engine.Tap(ScreenOf(ui, b.transform.position));
		}
	}

	public class PenCareTests : PenTest
	{
		[Fact]
		public void AnimalWakesAttacksWhenTappedSleepsInBedAndFollowsTheStick()
		{
			BuildPen();
			Enter();
			// Waits for Idle, then runs one step so that the idle clip is playing.
			True(Engine.RunUntil(() => animal.currentState == S.Idle));
			Engine.Step();
			True(animal.GetComponent<Animation>().IsPlaying("Idle"));

			// A tap on the animal switches it to Attack, and bite is the last sound played; it
			// settles back to Idle within two seconds.
			Engine.Tap(ScreenOf(cam, animal.transform.position));
			Equal(S.Attack, animal.currentState);
			Equal("bite", AudioSource.history[^1].name);
			True(Engine.RunUntil(() => animal.currentState == S.Idle, 2));

			Engine.Run(1);
			// Tapping near the bed sends the animal to sleep. Two seconds later it is expected to
			// be shrunk below 0.1 in x, with the pen's sleep particles on.
			Engine.Tap(ScreenOf(cam, new Vector3(-3, 1, 10)));
			True(Engine.RunUntil(() => animal.currentState == S.Sleeping, 3));
			Engine.Run(2);
			True(animal.transform.localScale.x < 0.1f);
			True(PenController.activePen.sleepingParticles.activeSelf);

			Vector2 stick = ScreenOf(ui, new Vector3(1000, -3, 0));
			// Pressing the joystick wakes the animal into Walking. Moving 50 px right switches it
			// to JoystickWalking and carries it more than 0.5 units in x. Releasing returns it to
			// Idle after one step.
			Input.PressMouse(stick);
			True(Engine.RunUntil(() => animal.currentState == S.Walking, 2));
			Engine.Run(3);
			float x = animal.transform.position.x;
			Input.MoveMouse(stick + new Vector2(50, 0));
			Engine.Run(1);
			Equal(S.JoystickWalking, animal.currentState);
			True(animal.transform.position.x > x + 0.5f);
			Input.ReleaseMouse();
			Engine.Step();
			Equal(S.Idle, animal.currentState);
			Empty(Engine.Errors);
		}

		[Fact]
		public void BiggerPenLoadsTheLargePenBehindTheFadeAndLoadingScreen()
		{
			BuildPen();
			PenShopButton bigger = Item(Cat.Upgrade, "BiggerPen", 300);
			Enter();
			PenPlayerStats.AddCoins(500);
			Buy(bigger);
			// 500 coins minus the 300 price leaves 200.
			Equal(200, PenPlayerStats.playerCoins);
			GameObject loading = UnityEngine.Object.FindObjectOfType<PenLoadingScreen>().loadingScreen;
			// The loading screen must appear and then clear, within two seconds each. After that
			// the active pen is the large prefab at the large position.
			True(Engine.RunUntil(() => loading.activeSelf, 2));
			True(Engine.RunUntil(() => !loading.activeSelf, 2));
			Equal("Dolphin_Large", PenController.activePen.name);
			Equal(new Vector3(0, -1, 20), PenController.activePen.transform.position);
		}

		[Fact]
		public void MateAndBabyComeWhenBoughtAndTheMateTappedInVrLendsItsView()
		{
			BuildPen();
			PenShopButton addMate = Item(Cat.Upgrade, "AddMate", 100), addBaby = Item(Cat.Upgrade, "AddBaby", 100, 0, 2);
			Enter(true);
			// Each upgrade costs 100, so 200 coins pays for both.
			PenPlayerStats.AddCoins(200);
			False(mate.gameObject.activeSelf || baby.gameObject.activeSelf);
			Buy(addMate);
			True(mate.gameObject.activeSelf);
			Buy(addBaby);
			True(baby.gameObject.activeSelf);

			// Tapping the mate through the VR camera turns on its mate camera and the mate vision
			// GUI and hides the normal pen GUI.
			Engine.Tap(ScreenOf(vr.VRCamera, mate.transform.position));
			True(mate.mateCam.activeSelf && gui.MateVisionGUI.activeSelf);
			False(gui.PenGUI.activeSelf);
			Empty(Engine.Errors);
		}

		[Fact]
		public void VrCameraTurnsWithADragZoomsWithAPinchAndFocuses()
		{
			BuildPen();
			Enter(true);
			Transform pivot = vr.cameraPivot;
			// With rotateSpeed 100, a 900 px horizontal drag is expected to give a yaw between 89
			// and 90 degrees, with the pitch near 55.
			vr.rotateSpeed = 100;
			Engine.Drag(new Vector2(300, 300), new Vector2(900, 0));
			InRange(pivot.eulerAngles.y, 89, 90);
			Equal(55, pivot.eulerAngles.x, 2);
			// A pinch of -5 pulls the camera back to z -30, and a following pinch of +5 brings it
			// to -15.
			FingerGestures.Pinch(Vector2.zero, Vector2.one, -5);
			Equal(-30, vr.VRCamera.transform.localPosition.z, 3);
			FingerGestures.Pinch(Vector2.zero, Vector2.one, 5);
			Equal(-15, vr.VRCamera.transform.localPosition.z, 3);

			Vector3 target = pivot.position + Vector3.right * 2;
			// Focusing moves the pivot to within 0.1 of the target over three seconds and scales
			// it to 2.
			vr.FocusTarget(target, 2);
			Engine.Run(3);
			True(Vector3.Distance(pivot.position, target) <= 0.1f);
			Equal(2, pivot.localScale.x, 3);
		}

		[Fact]
		public void ToyFlungOutOfThePenComesBackToRest()
		{
			// Without gravity, a push of 30 units per second carries the toy past x 10 within half
			// a second. Half a second after that it is expected back at its start of 0,1,0 and at
			// rest.
			Rigidbody toy = Make("Toy", Make("Pen")).AddComponent<Rigidbody>();
			toy.position = Vector3.up;
			toy.useGravity = false;
			toy.gameObject.AddComponent<PenToy>();
			toy.velocity = Vector3.right * 30;
			Engine.Run(0.5f);
			True(toy.position.x > 10);
			Engine.Run(0.5f);
			Equal(Vector3.up, toy.position);
			Equal(Vector3.zero, toy.velocity);
		}

		[Fact]
		public void FoodAndCleaningBoughtRaiseTheStatsAndClearTheWater()
		{
			BuildPen();
			PenShopButton fish = Item(Cat.Food, "Fish", 10, 1), soap = Item(Cat.Clean, "Soap", 20, 2, 2);
			PenWaterMurkiness water = Add<PenWaterMurkiness>("Water");
			water.gui = gui;
			water.directionalLightClean = Color.white;
			// With a dirty emission of 10 and the starting stats, the rate is expected to be 4
			// before any purchase.
			water.cloudyWaterParticleDirty = 10;
			Enter();
			// 30 coins exactly pays for the fish at 10 and the soap at 20.
			PenPlayerStats.AddCoins(30);
			Engine.Step();
			Equal(4, water.cloudyWaterParticles.emissionRate, 3);

			// The grade-1 fish puts the animal into Eating for about a second and leaves hunger at
			// 0.9 and happiness at 0.75.
			Buy(fish);
			Equal(S.Eating, animal.currentState);
			Engine.Run(1.1f);
			Equal(S.Idle, animal.currentState);
			Equal(0.9f, gui.stats_Hunger.value, 3);
			Equal(0.75f, gui.stats_Happy.value, 3);

			// The grade-2 soap fills cleanliness to 1 and lifts happiness to 0.95, and the water
			// gets the clean light colour and no cloudy particles.
			Buy(soap);
			Engine.Run(1.1f);
			Equal(1, gui.stats_Clean.value, 3);
			Equal(0.95f, gui.stats_Happy.value, 3);
			Equal(Color.white, water.directionalLight.color);
			Equal(0, water.cloudyWaterParticles.emissionRate, 3);
		}

		[Fact]
		public void ShopRefusesWhatIsNotNeededSayingWhyAndWhatCostsTooMuch()
		{
			BuildPen();
			PenShopButton medicine = Item(Cat.FirstAid, "Medicine", 50);
			Enter();
			PenPlayerStats.AddCoins(40);
			// The medicine is refused while the animal is not sick: the reason shows and the coins
			// stay at 40.
			Buy(medicine);
			Equal("Your animal is not sick.", care.centerNotificationLabel.text);
			Equal(40, PenPlayerStats.playerCoins);
			// categories[2] holds the medicine's tab. The refusal leaves it highlighted and the
			// shop open, and tapping the tab closes both.
			True(shop.categories[2].mySelectedHighlight.activeSelf && shop.shopArea.activeSelf);
			Engine.Tap(ScreenOf(ui, shop.categories[2].transform.position));
			False(shop.shopArea.activeSelf || medicine.gameObject.activeInHierarchy);

			PenQuestController.animalSick = true;
			// The animal is sick now, but 40 coins is below the 50 price, so the not-enough-coins
			// screen shows. Ten more coins make it affordable and leave 0, closing the shop.
			Buy(medicine);
			True(PenCoinShop.instance.NotEnoughCoinsScreen.activeSelf);
			PenPlayerStats.AddCoins(10);
			Buy(medicine);
			Equal(0, PenPlayerStats.playerCoins);
			False(shop.shopArea.activeSelf);
			Empty(Engine.Errors);
		}

		[Fact]
		public void CoinCounterCountsUpAndTheStatsPanelStacksTheBars()
		{
			BuildPen();
			PenStatsBarAll bars = Add<PenStatsBarAll>("Bars");
			bars.hungerBar = gui.stats_Hunger;
			bars.cleanlinessBar = gui.stats_Clean;
			bars.happinessBar = gui.stats_Happy;
			Enter();
			PenPlayerStats.AddCoins(900);
			Engine.Step();
			// One step after adding 900 coins the label reads 20, and a second later it reads the
			// full 900, so the counter climbs over time.
			Equal("20", gui.coinLabel.text);
			Engine.Run(1);
			Equal("900", gui.coinLabel.text);
			// Each bar segment is expected to be 30 high, with the hunger segment stacked at y 60;
			// the release blocker is on.
			Equal(30, bars.hungerSegment.height);
			Equal(new Vector3(0, 60, 0), bars.hungerSegment.transform.localPosition);
			True(bars.fundReleaseBlocker.activeSelf);

			// The hidden position is set one unit down so that hiding can be told apart from the
			// shown position at zero.
			gui.statsPanelHiddenPosition.localPosition = Vector3.down;
			gui.HideStats();
			Equal(Vector3.down, gui.statsPanelPositioner.localPosition);
			True(gui.statsPanelDownButton.activeSelf && !gui.statsPanelUpButton.activeSelf);
			gui.ShowStats();
			Equal(Vector3.zero, gui.statsPanelPositioner.localPosition);
		}

		[Theory]
		[InlineData(3, 0, 0.35f, 0.6f, 0.475f)]
		[InlineData(6, 0, 0.1f, 0.6f, 0)]
		[InlineData(0, 12, 0.6f, 0.1f, 0)]
		[InlineData(9, 48, 0, 0, 0)]
		public void StatsFallOverHoursAndHappinessIsTheirMeanUnlessOneIsLow(int hungerHours, int cleanHours, float hunger, float clean, float happy)
		{
			PenAnimalStats.SetCreatureUnlocked(C.Orca);
			// Timestamps are stored as DateTime.ToBinary strings under the creature name plus
			// _HungerDateTime and _CleanlinessDateTime.
			PlayerPrefs.SetString("Orca_HungerDateTime", DateTime.Now.AddHours(-hungerHours).ToBinary().ToString());
			PlayerPrefs.SetString("Orca_CleanlinessDateTime", DateTime.Now.AddHours(-cleanHours).ToBinary().ToString());
			Equal(hunger, PenAnimalStats.GetHungerValue(C.Orca), 3);
			Equal(clean, PenAnimalStats.GetCleanlinessValue(C.Orca), 3);
			Equal(happy, PenAnimalStats.GetHappinessValue(C.Orca), 3);
		}

		[Theory]
		[InlineData(Cat.FirstAid, "Medicine", "", "MedicineError", "blocker")]
		[InlineData(Cat.FirstAid, "Medicine", "sick", "", "")]
		[InlineData(Cat.Repair, "Fence", "", "RepairFenceError", "blocker")]
		[InlineData(Cat.Upgrade, "AddMate", "mate", "AddMateError", "blocker")]
		[InlineData(Cat.Upgrade, "AddBaby", "", "AddBabyMateError", "blocker")]
		[InlineData(Cat.Upgrade, "AddBaby", "mate baby", "AddBabyError", "check")]
		[InlineData(Cat.Upgrade, "BiggerPen", "large", "UpgradePenError", "blocker")]
		[InlineData(Cat.Upgrade, "FundRelease", "mate", "ReleaseAnimalError", "blocker")]
		public void ShopBlocksWhatThePenDoesNotNeedWithItsReason(Cat cat, string product, string state, string reason, string shown)
		{
			BuildPen();
			PenQuestController.animalSick = state == "sick";
			if (state.Contains("mate")) PenAnimalStats.AddMate(C.Dolphin);
			if (state.Contains("baby")) PenAnimalStats.AddBaby(C.Dolphin);
			if (state == "large") PenAnimalStats.UpgradeCreaturePen(C.Dolphin);
			PenShopButton b = Item(cat, product, 0);
			Enter();
			shop.SetCategory(cat);
			Equal(LanguageDictionary.GetText(reason), b.ButtonBlockCheck());
			Equal(shown, b.myBlocker.activeSelf ? "blocker" : b.myBlockerCheck.activeSelf ? "check" : "");
		}

		[Theory]
		[InlineData(0, 0, "100")]
		[InlineData(2, 0, "140")]
		[InlineData(0, 3, "100")]
		public void PricesRiseAFifthPerAnimalOfTheKindReleased(int dolphins, int sharks, string cost)
		{
			PenModeController.selectedCreature = C.Dolphin;
			PlayerPrefs.SetInt("PenReleased_Dolphin", dolphins);
			PlayerPrefs.SetInt("PenReleased_Shark", sharks);
			PenShopButton b;
			using (Engine.Scene())
			{
				b = Add<PenShopButton>("Fish");
				b.productName = "Fish";
				b.productCost = 100;
			}
			// The cost label is expected to be filled as soon as the scene exists.
			Equal("Cost: " + cost, b.costLabel.text);
		}
	}
}
