/*
 * Builds a whole AR pen scene for the clownfish and tests quests in it. PenScene.Build registers
 * the small and large pen prefabs as resources. It then creates the controllers, medal panel,
 * release animation, menus and the marker's tracker, links them to each other and fills every
 * remaining object field through Wire. Enter must follow Build, since it enters the pen and waits
 * for PenController.activePen. The tests then run the engine clock so the caretaker starts quests,
 * and check coins, prefs, alerts and which quest objects are active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	/// <summary>The pen mode's scene in AR, with the Clownfish marker and pen.</summary>
	public abstract class PenScene : HostTest
	{
		protected PenModeController pmc;
		protected PenQuestController quests;
		protected PenCaretakerController caretaker;
		protected PenMedals medals;
		protected PenReleaseAnimation release;
		protected FadeToBlackPanel fade;
		protected TrackableBehaviour marker;
		protected Camera cam, ui;

		/// <summary>
		/// Static flags outlive a test, so each new test resets them. English makes translation
		/// keys such as ArcadeTip read as English text.
		/// </summary>
		protected PenScene()
		{
			PenModeController.interactionType = PenModeController.InteractionType.AR;
			PenReleaseAnimation.releasingAnimal = PenEasterEgg.animationPlaying = PenMaestroController.MaestroQuestComplete = false;
			LanguageDictionary.currentLanguage = "English";
		}

		/// <summary>Links empty object, engine component and array fields to new children.</summary>
		protected static T Wire<T>(T c) where T : Component
		{
			// Walks every public field of T and fills only the ones still null.
			foreach (FieldInfo f in typeof(T).GetFields())
			{
				Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
				// && binds before ||, so a field links when its type is GameObject or a Component
				// type from the engine's own assembly; game components are never created here.
				bool link = e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e) && e.Assembly == typeof(GameObject).Assembly;
				// Fields already set are kept, so callers assign anything special before calling
				// Wire. A null array of any other element type still becomes an empty array.
				if (f.GetValue(c) != null || !link && !t.IsArray) continue;
				// A linkable array gets seven children, a single field one, and other arrays none:
				// a null Transform[] named points gets children points0 to points6.
				Array a = Array.CreateInstance(e, !link ? 0 : t.IsArray ? 7 : 1);
				for (int i = 0; i < a.Length; i++)
				{
					var go = Make(f.Name + i, c.gameObject);
					// A Transform already comes with the new object, so it is taken rather than
					// added.
					a.SetValue(e == typeof(GameObject) ? go : e == typeof(Transform) ? go.transform : (object)go.AddComponent(e), i);
				}
				f.SetValue(c, t.IsArray ? a : a.GetValue(0));
			}
			return c;
		}

		/// <summary>
		/// The reward of 30 is what the coin checks expect. Giving a shop item turns the quest into
		/// a BuyFromShop quest.
		/// </summary>
		protected static PenQuestData Q(int id, bool tutorial = false, string buy = null) => new PenQuestData
		{
			name = "Q" + id, questID = id, isTutorial = tutorial, reward = 30, translationKey = "ArcadeTip", buyFromShopName = buy,
			questType = buy == null ? PenQuestData.PenQuestType.TapAllThings : PenQuestData.PenQuestType.BuyFromShop
		};

		/// <summary>
		/// Quest objects start inactive; the game shows the one for the running quest, which Active
		/// reads.
		/// </summary>
		protected static PenQuestObject QuestObject(GameObject pen, int id, params GameObject[] spawns)
		{
			var go = Make("Quest" + id, pen);
			go.SetActive(false);
			var q = go.AddComponent<PenQuestObject>();
			q.questID = id;
			q.toggleObjectsOn = q.toggleObjectsOff = new GameObject[0];
			q.spawnPrefabs = spawns;
			return q;
		}

		/// <summary>
		/// The image's texture is 260 by 130, and the medal is named after its enum value.
		/// </summary>
		protected static PenMedal Medal(PenMedals.MedalList which, PenMedal.MedalType type = PenMedal.MedalType.Binary, float need = 0, bool once = false)
		{
			var image = Make("Image");
			image.AddComponent<UITexture>().mainTexture = new Texture2D(260, 130);
			return new PenMedal { name = which.ToString(), medalEnum = which, medalType = type, progressRequirement = need, medalCanOnlyBeEarnedOnce = once, translationKey = "ArcadeTip", medalImage = image };
		}

		protected static GameObject Animated(string name, GameObject parent) => Make(name, parent).AddComponent<Animation>().gameObject;

		protected static PenController Pen => PenController.activePen;
		/// <summary>
		/// IDs of the active pen's quest objects that are currently shown.
		/// </summary>
		protected static int[] Active => Pen.quests.Where(q => q.gameObject.activeSelf).Select(q => q.questID).ToArray();

		PenAnimal Animal(string name, GameObject parent)
		{
			var go = Animated(name, parent);
			go.AddComponent<NavMeshAgent>();
			var a = go.AddComponent<PenAnimal>();
			a.isMate = name == "Mate";
			a.isBaby = name == "Baby";
			a.penController = pmc;
			a.idleAnims = new[] { "Idle" };
			a.sleepingParticles = Make("Zzz", go);
			a.sleepingParticles.AddComponent<ParticleSystem>();
			// Wire runs last so the fields set above are kept.
			return Wire(a);
		}

		/// <summary>Content goes into the small and large pen prefabs, loaded 10 in front of the camera.</summary>
		protected void Build(Action<GameObject> content = null, params PenQuestData[] questList)
		{
			foreach (string size in new[] { "Small", "Large" })
			{
				// Whatever content adds then exists in whichever size the pen loads as.
				var p = Engine.Prefab("Clownfish_" + size);
				content?.Invoke(p);
				// Every pen gets at least quest object 0.
				if (p.GetComponentInChildren<PenQuestObject>(true) == null) QuestObject(p, 0);
				var pc = p.AddComponent<PenController>();
				// Inactive quest objects are included, so quests lists them all.
				pc.quests = p.GetComponentsInChildren<PenQuestObject>(true);
				pc.walkPOIs = new List<Transform> { Make("POI", p).transform };
				Wire(pc);
				// Registered as PenMode/ plus the prefab name, e.g. PenMode/Clownfish_Small.
				Resources.Register("PenMode/" + p.name, p);
			}
			using (Engine.Scene())
			{
				cam = MainCam();
				ui = UICam();
				Wire(Make("ARCamera").AddComponent<ARCameraController>());
				fade = Wire(Make("Fade").AddComponent<FadeToBlackPanel>());
				fade.backgroundSprite.gameObject.AddComponent<BoxCollider>().enabled = false;
				var msg = fade.displayMessageLabel.gameObject.AddComponent<Animation>();
				// Notification in and out clips, half a second each.
				foreach (string n in new[] { "In", "Out" }) msg.AddClip(new AnimationClip { length = 0.5f }, "Caretaker_Notification_" + n);

				pmc = Make("PenMode").AddComponent<PenModeController>();
				pmc.gameObject.AddComponent<AudioSource>();
				pmc.upgradePenSound = new AudioClip("upgrade", 1f);
				caretaker = Wire(Make("Caretaker").AddComponent<PenCaretakerController>());
				quests = Make("Quests").AddComponent<PenQuestController>();
				quests.gameObject.AddComponent<AudioSource>();
				quests.penCaretaker = caretaker;
				// With no quests given, a single non-tutorial quest 0 is used.
				quests.quests = questList.Any() ? questList.ToList() : new List<PenQuestData> { Q(0) };
				Wire(quests);

				var panel = Make("Medals");
				panel.SetActive(false);
				medals = panel.AddComponent<PenMedals>();
				// Filled before Wire, so it keeps its seven empty entries.
				medals.medalTypeTiers = Enumerable.Repeat("", 7).ToArray();
				Wire(medals);
				// Every medal button copies these named children, and tests find states such as
				// Medal_Silver or Medal_Blank by these names.
				foreach (string n in "Label Medal_Blank Medal_Bronze Medal_Silver Medal_Gold Trophy_Bronze Trophy_Silver Trophy_Gold Medal_Special Background".Split())
					Make(n, medals.medalPrefab).AddComponent<UILabel>();
				medals.medalPrefab.SetActive(false);
				medals.medalAnimation.AddComponent<Animation>();
				// The clip name "medal" is what the medal tests look for in AudioSource.history.
				medals.medalAnimation.AddComponent<AudioSource>().clip = new AudioClip("medal", 1f);

				var r = Make("Release");
				r.SetActive(false);
				r.AddComponent<AudioSource>();
				release = r.AddComponent<PenReleaseAnimation>();
				release.penController = pmc;
				release.walkTime = release.runTime = 1f;
				release.animalSets = new[] { new PenReleaseAnimationAnimals { animal_Main = Animated("Main", r), animal_Mate = Animated("Mate", r), animal_Baby = Animated("Baby", r) } };
				// Wire created the gate targets as Transforms, so their positions can be set right
				// after.
				Wire(release).walkToPosition_OutsideGate_Main.position = new Vector3(5, 0, 10);
				release.walkToPosition_OutsideGate_Mate.position = new Vector3(6, 0, 10);

				var menus = Make("PenMenus").AddComponent<EnterPenMenus>();
				menus.penController = pmc;
				var vr = Make("VR");
				vr.SetActive(false);
				var pens = Make("Pens");
				pens.SetActive(false);
				var home = Make("Clownfish", pens);
				home.transform.position = new Vector3(0, 0, 10);
				var parent = home.AddComponent<PenParent>();
				parent.penController = pmc;
				parent.myAnimal = Animal("Animal", home);
				parent.myAnimalMate = Animal("Mate", home);
				parent.myAnimalBaby = Animal("Baby", home);
				marker = Make("Marker").AddComponent<TrackableBehaviour>();
				// The marker's tracker is shared by the PenParent and the controller's tracker
				// list.
				PenModeAnimalTracker tracker = parent.myTracker = marker.gameObject.AddComponent<PenModeAnimalTracker>();
				tracker.enterPenMenus = Wire(menus);
				tracker.penModeController = pmc;
				tracker.myPen = Wire(parent);

				pmc.questcontroller = quests;
				pmc.medalController = medals;
				pmc.enterPenMenus = menus;
				pmc.releaseController = release;
				pmc.penShop = Wire(Make("Shop").AddComponent<PenShop>());
				pmc.vrController = vr.AddComponent<PenVRController>();
				pmc.penParent = pens;
				// Only the clownfish tracker is listed.
				pmc.trackers = new[] { tracker };
				Wire(pmc);
			}
		}

		/// <summary>Enter is pressed, the camera finds the card and its pen loads.</summary>
		protected void Enter()
		{
			// One engine step runs before EnterPen, and the test fails if no pen becomes active.
			Engine.Step();
			pmc.EnterPen();
			marker.SetStatus(TrackableBehaviour.Status.TRACKED);
			Assert.True(Engine.RunUntil(() => PenController.activePen != null));
		}
	}

	public class PenQuestTests : PenScene
	{
		[Fact]
		public void CaretakerAsksForAQuestAndTappingItsShellPaysTheReward()
		{
			var quest = Q(0, true);
			quest.awardedMedal = PenMedals.MedalList.GoodSamaritan;
			Build(pen =>
			{
				// The shell starts inactive and is spawned through quest object 0 when the quest
				// starts; the test taps its clone.
				var shell = Tappable("Shell", Vector3.zero, pen);
				shell.SetActive(false);
				shell.AddComponent<PenQuestTappable>().tappedParticle = Make("Pop", shell);
				QuestObject(pen, 0, shell);
			}, quest);
			medals.medals = new[] { Medal(PenMedals.MedalList.GoodSamaritan) };
			Enter();

			// After 10.5 s the caretaker has posted the tutorial quest with its ArcadeTip text.
			Engine.Run(10.5f);
			Assert.True(caretaker.exclamationMark.activeSelf);
			Assert.Equal("Play the arcade games to earn more coins!", caretaker.descriptionLabel[0].text);
			var spawned = GameObject.Find("Shell(Clone)");
			Engine.Tap(ScreenOf(cam, spawned.transform.position));
			Engine.Run(0.1f);

			// The reward of 30 is paid, the tutorial count and the quest's medal are saved, and
			// the quest object is hidden again.
			Assert.Equal(30f, PenPlayerStats.playerCoins);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialQuestsComplete"));
			Assert.Equal(1, PlayerPrefs.GetInt("MedalEarned_GoodSamaritan"));
			Assert.False(caretaker.exclamationMark.activeSelf);
			Assert.False(Pen.quests[0].gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		static void FourQuestObjects(GameObject pen) { for (int i = 0; i < 4; i++) QuestObject(pen, i); }

		[Theory]
		[InlineData(1, 1)] // the saved tutorial progress picks the next tutorial quest
		[InlineData(2, 3)] // past the tutorials a random quest, never the skipped one
		public void SavedTutorialProgressChoosesTheQuest(int tutorialsDone, int chosen)
		{
			var skipped = Q(2);
			skipped.skipQuest = true;
			// Quests 0 and 1 are tutorials and 2 is skipped, so once both tutorials are done only
			// quest 3 can be picked, which fixes the random choice.
			Build(FourQuestObjects, Q(0, true), Q(1, true), skipped, Q(3));
			quests.numTutorialQuests = 2;
			PlayerPrefs.SetInt("TutorialQuestsComplete", tutorialsDone);
			Enter();
			Engine.Run(10.5f);
			Assert.Equal(new[] { chosen }, Active);
		}

		[Fact]
		public void ShopQuestWaitsForItsItemBoughtAfterItStarts()
		{
			Build(null, Q(0, true, "Medicine"));
			Enter();
			// Bought before the quest starts, so this purchase does not count.
			quests.BuyFromShop("Medicine");
			Engine.Run(10.5f);
			Assert.True(PenQuestController.animalSick);
			// The wrong item pays nothing; only the quest's own item pays 30 and cures the sick
			// animal.
			quests.BuyFromShop("Toy");
			Engine.Run(0.1f);
			Assert.Equal(0f, PenPlayerStats.playerCoins);
			quests.BuyFromShop("Medicine");
			Engine.Run(0.1f);
			Assert.Equal(30f, PenPlayerStats.playerCoins);
			Assert.False(PenQuestController.animalSick);
		}

		[Theory]
		[InlineData(2, false)] // another tutorial follows 5 s later, the alert lowered
		[InlineData(1, true)]  // the last tutorial leaves the arcade tip open, nothing follows soon
		public void AfterATutorialQuest(int tutorials, bool last)
		{
			Build(FourQuestObjects, Q(0, true, "Toy"), Q(1, true, "Toy"));
			// With 2 tutorial quests the second one follows; with 1, the first was the last.
			quests.numTutorialQuests = tutorials;
			Enter();
			Engine.Run(10.5f);
			quests.BuyFromShop("Toy");
			Engine.Run(0.1f);
			Assert.Equal(last, caretaker.descriptionBubble.activeSelf);
			Assert.Equal(last, caretaker.icon_Arcade.activeSelf);
			Engine.Run(5.5f);
			Assert.Equal(!last, Pen.quests[1].gameObject.activeSelf);
		}

		[Fact]
		public void QuestCutShortByAnUpgradeResumesUnpaid()
		{
			// Four ordinary quests, none of them tutorials, so the first pick is random and is
			// recorded for comparison after the upgrade.
			Build(FourQuestObjects, Q(0), Q(1), Q(2), Q(3));
			quests.numTutorialQuests = 0;
			Enter();
			Engine.Run(10.5f);
			int[] started = Active;
			Pen.UpgradePen();
			// The upgrade reloads the pen as the large prefab. 1.2 s later the same quest is
			// active again, the caretaker still shows the alert and no coins have been paid.
			Assert.True(Engine.RunUntil(() => Pen?.name == "Clownfish_Large"));
			Engine.Run(1.2f);
			Assert.Equal(started, Active);
			Assert.True(caretaker.exclamationMark.activeSelf);
			Assert.Equal(0f, PenPlayerStats.playerCoins);
			Assert.Empty(Engine.Errors);
		}
	}
}

