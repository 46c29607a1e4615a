/*
 * Runs the pen's extra features end to end on the clownfish pen that the base scene builds. These
 * are funding a release once the animal is fed, cleaned and mated, and upgrading to the large pen
 * behind the fade. They also include an easter egg that is prompted and then plays its nodes, a
 * ball kicked into a goal, footsteps whose volume and dust follow distance, and the Maestro
 * note-repeating minigame. Build takes an optional callback that adds objects to the pen, and
 * Enter follows it. Clip makes clips that fire a named event at 0.3 s and at 0.6 s.
 */
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	public class PenExtrasTests : PenScene
	{
		const PenModeController.SelectedPenCreature Clownfish = PenModeController.SelectedPenCreature.Clownfish;

		[Fact]
		public void FundReleaseIsOfferedOnceFedCleanedAndMatedThenWalksTheAnimalsOutAndFollowsTheMarker()
		{
			Build();
			quests.releaseAnimalQuest = Q(9, buy: "FundRelease");
			medals.medals = new[] { Medal(PenMedals.MedalList.ClowningAround) };
			PenShop shop = pmc.penShop;
			shop.gameObject.AddComponent<AudioSource>();
			shop.questController = quests;
			caretaker.centerNotification.AddComponent<Animation>();
			// A local factory: every button sits at x 1000 and y 2 times (category plus grade),
			// and each costs 10.
			PenShopButton Button(PenShop.PurchaseCategory category, string product, int grade = 0)
			{
				var b = Wire(Tappable(product, new Vector3(1000, 2 * ((int)category + grade), 0)).AddComponent<PenShopButton>());
				b.penShop = shop;
				b.myCategory = category;
				b.productName = product;
				b.productGrade = grade;
				b.productCost = 10;
				return b;
			}
			PenShopButton food, soap, addMate, addBaby, fund;
			PenStatsBarAll bars;
			using (Engine.Scene())
			{
				PenModeGUI gui = Wire(Make("GUI").AddComponent<PenModeGUI>());
				bars = Wire(Make("Bars").AddComponent<PenStatsBarAll>());
				bars.hungerBar = gui.stats_Hunger;
				bars.cleanlinessBar = gui.stats_Clean;
				bars.happinessBar = gui.stats_Happy;
				food = Button(PenShop.PurchaseCategory.Food, "Food", 2);
				soap = Button(PenShop.PurchaseCategory.Clean, "Soap", 2);
				addMate = Button(PenShop.PurchaseCategory.Upgrade, "AddMate");
				addBaby = Button(PenShop.PurchaseCategory.Upgrade, "AddBaby", 1);
				fund = Button(PenShop.PurchaseCategory.Upgrade, "FundRelease", 2);
			}
			Enter();
			Pen.myAnimal.gameObject.AddComponent<AudioSource>();
			// From 100 coins, food and soap take 20, which leaves 80 when the early release is
			// refused.
			PenPlayerStats.AddCoins(100);
			void Tap(PenShopButton b) => Engine.Tap(ScreenOf(ui, b.transform.position));
			Tap(food);
			Tap(soap);
			Engine.Run(1.1f);
			System.Threading.Thread.Sleep(1000);
			Tap(fund);
			// With no mate yet the release is refused, so its reason shows, the coins stay at 80
			// and the bar's release blocker stays on.
			Assert.Equal(LanguageDictionary.GetText("ReleaseAnimalError"), caretaker.centerNotificationLabel.text);
			Assert.Equal(80, PenPlayerStats.playerCoins);
			Assert.True(bars.fundReleaseBlocker.activeSelf);
			// After the mate and baby are bought, within five seconds the caretaker shows the
			// exclamation mark and the release blocker clears.
			Tap(addMate);
			Tap(addBaby);
			Engine.Run(5f);
			Assert.True(caretaker.exclamationMark.activeSelf);
			Assert.False(bars.fundReleaseBlocker.activeSelf);

			Tap(fund);
			Assert.True(Engine.RunUntil(() => fade.displayMessageLabel.text.StartsWith("Time")));
			Assert.Equal("Time for a new Clown Anemonefish to care for!", fade.displayMessageLabel.text);
			Assert.True(release.releaseGUI.activeSelf);
			Assert.Equal(6f, release.animalSets[0].animal_Baby.transform.position.x, 3);
			Assert.Equal(1, PlayerPrefs.GetInt("MedalEarned_ClowningAround"));
			// 60 left after the mate and baby, 10 for the release, 30 from the release quest.
			Assert.Equal(80, PenPlayerStats.playerCoins);
			// Losing the marker during the release is expected to leave the pen parent active.
			marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
			Assert.True(pmc.penParent.activeSelf);

			// When the release object deactivates, the releasing flag is clear and the AR pause
			// screen shows. One clownfish counts as released, its mate flag is reset and its
			// happiness reads 0.25.
			Assert.True(Engine.RunUntil(() => !release.gameObject.activeSelf));
			Assert.False(PenReleaseAnimation.releasingAnimal);
			Assert.True(pmc.ARPauseScreen.activeSelf);
			Assert.Equal(1, PenPlayerStats.AnimalsReleased(Clownfish));
			Assert.False(PenAnimalStats.MateAdded(Clownfish));
			Assert.Equal(0.25f, PenAnimalStats.GetHappinessValue(Clownfish), 3);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void UpgradingThePenSwapsInTheLargePenBehindAFade()
		{
			Build();
			Enter();
			// The upgrade fades in past half alpha within 0.3 s and swaps to Clownfish_Large. Two
			// seconds later the fade is fully clear with its collider off, and the upgrade sound
			// has played.
			Pen.UpgradePen();
			Engine.Run(0.3f);
			Assert.True(fade.backgroundSprite.alpha > 0.5f);
			Assert.True(Engine.RunUntil(() => Pen?.name == "Clownfish_Large"));
			Engine.Run(2f);
			Assert.Contains(pmc.upgradePenSound, AudioSource.history);
			Assert.Equal(0f, fade.backgroundSprite.alpha);
			Assert.False(fade.backgroundSprite.GetComponent<Collider>().enabled);
			Assert.Empty(Engine.Errors);
		}

		static AnimationClip Clip(string call, float length = 1)
		{
			var clip = new AnimationClip { length = length };
			// Both events call the same function: the one at 0.3 s has intParameter 0 and the one
			// at 0.6 s has 1.
			clip.AddEvent(new AnimationEvent { functionName = call, time = 0.3f });
			clip.AddEvent(new AnimationEvent { functionName = call, time = 0.6f, intParameter = 1 });
			return clip;
		}

		[Fact]
		public void TappedEasterEggIsPromptedThenPlaysItsNodesAndLoops()
		{
			AudioClip secret = new AudioClip("secret", 1), creak = new AudioClip("creak", 1);
			PenEasterEggPrompt prompt;
			using (Engine.Scene())
			{
				Build(pen =>
				{
					var wreck = Tappable("Wreck", Vector3.zero, pen);
					var anim = wreck.AddComponent<Animation>();
					anim.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "GeneralLoop");
					anim.AddClip(Clip("TriggerNode"), "Sink");
					var egg = wreck.AddComponent<PenEasterEgg>();
					// The ID and the main clip are both Sink, matching the prompt data's name and
					// the clip that fires TriggerNode.
					egg.easterEggID = egg.anim_Main = "Sink";
					// The clip fires TriggerNode twice, with 0 and then 1, and there are two
					// nodes: the first turns the chest on and the second plays creak.
					egg.animationNodes = new[]
					{
						new PenEasterEggAnimNode { toggleObjectsOn = new[] { Make("Chest", wreck) }, toggleObjectsOff = new GameObject[0] },
						new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.PlaySound, sound = creak }
					};
					Wire(egg);
					var bubbles = Make("Bubbles", pen);
					bubbles.AddComponent<AudioSource>();
					// Proximity activates within 1 unit. After a second in the pen its particles
					// emit and its audio volume is 0.6.
					Wire(bubbles.AddComponent<PenEasterEggProximity>()).distanceToActivate = 1;
				});
				prompt = Wire(Make("Prompt").AddComponent<PenEasterEggPrompt>());
				prompt.easterEggData = new[] { new EasterEggPromptData { name = "Sink", thumbnailImage = Make("Thumb"), secretSound = secret } };
			}
			Enter();
			Engine.Run(1f);
			var near = Pen.GetComponentInChildren<PenEasterEggProximity>();
			Assert.True(near.particlesToEnable[0].enableEmission);
			Assert.Equal(0.6f, near.GetComponent<AudioSource>().volume, 3);

			var egg = Pen.GetComponentInChildren<PenEasterEgg>();
			// Tapping the egg shows the prompt's thumbnail and plays the secret sound;
			// PlayEasterEgg then hides the prompt and the egg's particles.
			Engine.Tap(ScreenOf(cam, egg.transform.position));
			Assert.True(prompt.easterEggData[0].thumbnailImage.activeSelf);
			Assert.Contains(secret, AudioSource.history);
			prompt.PlayEasterEgg();
			Assert.False(prompt.promptToggle.activeSelf);
			Assert.False(egg.easterEggParticles.activeSelf);
			// By 0.7 s both events have fired, so the chest is on and creak has played. Half a
			// second later the animation has ended, the chest is off again and the loop clip
			// plays.
			Engine.Run(0.7f);
			var chest = egg.animationNodes[0].toggleObjectsOn[0];
			Assert.True(chest.activeSelf);
			Assert.Contains(creak, AudioSource.history);
			Engine.Run(0.5f);
			Assert.False(PenEasterEgg.animationPlaying);
			Assert.False(chest.activeSelf);
			Assert.True(egg.GetComponent<Animation>().IsPlaying("GeneralLoop"));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void KickedBallFliesIntoTheGoalToCheersAndIsSentBack()
		{
			AudioClip cheer = new AudioClip("cheer", 1);
			Build(pen =>
			{
				var ball = Tappable("Ball", new Vector3(-3, 0, 0), pen);
				ball.AddComponent<Rigidbody>();
				ball.AddComponent<AudioSource>();
				var kick = ball.AddComponent<EasterEggBall>();
				kick.cheerSound = cheer;
				kick.resetBallPosition = pen.transform;
				kick.targetGoal = Tappable("Goal", new Vector3(3, 0, 0), pen);
				kick.targetGoal.GetComponent<BoxCollider>().isTrigger = true;
				// Ball and goal colliders are shrunk to 0.2, with the goal as a trigger, and the
				// two stand 6 units apart.
				kick.targetGoal.GetComponent<BoxCollider>().size = ball.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
			});
			Enter();
			var flying = GameObject.Find("Ball");
			Engine.Tap(ScreenOf(cam, flying.transform.position));
			Assert.True(Engine.RunUntil(() => AudioSource.history.Contains(cheer), 3));
			// After the cheer the ball is expected to be moving in negative x.
			Assert.True(flying.GetComponent<Rigidbody>().velocity.x < 0);
		}

		[Fact]
		public void DinoStompsLouderNearerWithDustUnderTheFoot()
		{
			PenDinoFootstepsEasterEgg dino;
			using (Engine.Scene())
			{
				var go = Make("Dino");
				go.AddComponent<AudioSource>();
				go.AddComponent<Animation>().AddClip(Clip("Stomp", 2), "Walk");
				dino = go.AddComponent<PenDinoFootstepsEasterEgg>();
				dino.stompDistance = Make("Listener").transform;
				dino.stompDistance.position = new Vector3(0, 0, -10);
				Wire(dino).leftFootParticles.SetActive(false);
				dino.rightFootParticles.SetActive(false);
			}
			// The listener is at z -10 and the dino at -5, so at 5 units apart the volume is
			// expected to be 0.3.
			dino.transform.position = new Vector3(0, 0, -5);
			Engine.Run(0.4f);
			Assert.Equal(0.3f, dino.GetComponent<AudioSource>().volume, 3);
			// At 0.4 s the Stomp event at 0.3 s has made a left-foot dust clone, and by 0.7 s the
			// event at 0.6 s, with int 1, has made a right-foot one.
			Assert.NotNull(GameObject.Find("leftFootParticles0(Clone)"));
			Engine.Run(0.3f);
			Assert.NotNull(GameObject.Find("rightFootParticles0(Clone)"));
		}

		[Fact]
		public void MaestroQuestIsWonByRepeatingThreeRoundsOfNotes()
		{
			PenMaestroController game;
			using (Engine.Scene())
			{
				Build(pen =>
				{
					var rock = Tappable("Rock", Vector3.zero, pen);
					rock.AddComponent<PenMaestroCollider>().myParticles = Make("Sparkle", rock);
					// The rock is the complex object of a quest named MaestroQuest. Its sparkle is
					// expected on after 10.5 s in the pen, and tapping it leads into the game.
					var quest = QuestObject(pen, 0);
					quest.name = "MaestroQuest";
					quest.ComplexObject = rock;
				});
				game = Make("Maestro").AddComponent<PenMaestroController>();
				for (int i = 0; i < 3; i++)
				{
					var stone = Tappable("Stone" + i, new Vector3(997 + 3 * i, 3, 0), game.gameObject);
					stone.AddComponent<UIButton>().onClick.Add(new EventDelegate(game, "NoteButton"));
					game.stones.Add(stone);
					game.litStones.Add(Make("Lit" + i, game.gameObject));
					game.stoneSounds.Add(new AudioClip("note" + i, 0.2f));
				}
				Wire(game).greenTitle.gameObject.AddComponent<Animation>();
				game.redTitle.gameObject.AddComponent<Animation>();
			}
			Enter();
			Engine.Run(10.5f);
			var sparkle = Pen.GetComponentInChildren<PenMaestroCollider>().myParticles;
			Assert.True(sparkle.activeSelf);
			Engine.Tap(ScreenOf(cam, sparkle.transform.position));
			game.GameButton();
			// Each round waits for Repeat! and then taps, in order, the stone of each note played
			// since the previous round. heard moves to the history length after each round, so
			// earlier notes are not tapped again.
			for (int round = 0, heard = 0; round < 3; round++, heard = AudioSource.history.Count)
			{
				Assert.True(Engine.RunUntil(() => game.greenTitle.text == "Repeat!"));
				// ToList copies the notes first, because the taps can add sounds to the history
				// being read.
				foreach (AudioClip note in AudioSource.history.Skip(heard).Where(game.stoneSounds.Contains).ToList())
				{
					Engine.Tap(ScreenOf(ui, game.stones[game.stoneSounds.IndexOf(note)].transform.position));
					Engine.Run(0.3f);
				}
			}
			// Three rounds won are expected to award 30 coins within four seconds, show You did
			// it! and turn the sparkle off.
			Assert.True(Engine.RunUntil(() => PenPlayerStats.playerCoins == 30f, 4));
			Assert.Equal("You did it!", game.greenTitle.text);
			Assert.False(sparkle.activeSelf);
			Assert.Empty(Engine.Errors);
		}
	}
}
