/*
 * Drives the arcade screen and four minigames through the simulated engine. Each builder creates,
 * inside Engine.Scene(), only the objects that a controller's fields point to. The tests then send
 * the games' messages by name, advance time with Engine.Step, Run or RunUntil, and check labels,
 * active flags, positions and stored coins. Statics such as
 * PenGameSelectionScreen.achievementEarned, unlockIntoMinigame, penGamePage and GameManager.state
 * outlive a single test, so each test sets the ones it reads first and clears achievementEarned
 * after raising it. Coin totals are seeded through PlayerPrefs "PenPlayerCoins", so the game-over
 * text can be checked against a known sum.
 */
using UnityEngine;
using Xunit;
using Creature = PenModeController.SelectedPenCreature;

namespace Game.Tests
{
	public class ArcadeTests : HostTest
	{
		// The games' own objects, which are not in the project: they take the messages sent to them.
		class Outside : MonoBehaviour
		{
			/// <summary>
			/// Counts AddCoin messages, which lets the tests see how many flying coins reached the
			/// counter.
			/// </summary>
			public int coins;
			public bool started;
			void AddCoin() => coins++;
			void StartGame() => started = true;
		}

		/// <summary>
		/// One clip is every game's only coin sound, so Assert.Contains on AudioSource.history
		/// shows that a coin sound was played.
		/// </summary>
		static readonly AudioClip clink = new AudioClip("clink", 0.2f);

		static UILabel Label(string name) => Make(name).AddComponent<UILabel>();

		/// <summary>
		/// Screens placed at y 1000 or y 0 give the tests a known start, and later asserts check
		/// that the games' moves carry them to 0 or 1000.
		/// </summary>
		static GameObject At(string name, float y, bool active = true)
		{
			GameObject go = Make(name);
			go.transform.localPosition = new Vector3(0, y, 0);
			go.SetActive(active);
			return go;
		}

		// A coin that flies to the counter point and tells the named controller.
		static GameObject Coin(string controller)
		{
			GameObject coin = Engine.Prefab("Coin");
			coin.AddComponent<Rigidbody>();
			coin.AddComponent<SphereCollider>();
			// controllerName must be the name of the GameObject that takes the coin's arrival:
			// "_CoinManager" for the pusher's Outside object, and "Fruit" for the fruit
			// controller's own object.
			coin.AddComponent<CoinExplosionCoin>().controllerName = controller;
			At("coinFlyToPoint", 5).AddComponent<BoxCollider>().isTrigger = true;
			return coin;
		}

		/// <summary>
		/// Builds the selection screen with a single minigame button, plus hidden prompt and
		/// loading screens, a main menu and one medal. The UI camera and the EnterPenMenus come
		/// back through the out parameters, and the same builder is called again to stand for the
		/// return from a game.
		/// </summary>
		PenGameSelectionScreen Selection(out Camera ui, out EnterPenMenus menus)
		{
			PenGameSelectionScreen s;
			using (Engine.Scene())
			{
				ui = UICam();
				s = Make("Arcade").AddComponent<PenGameSelectionScreen>();
				GameObject button = Tappable("FruitButton", new Vector3(1000, 0, 0), s.gameObject);
				Make("Locked", button);
				button.AddComponent<UIButton>().onClick.Add(new EventDelegate(s, "SelectMinigame"));
				// gameSelectionPage 2 is why page2 is expected to be open on return, and
				// awardAchievementOnReturn ties this button to the SliceNDice medal checked after
				// the game.
				s.minigameButtons = new[] { new PenMinigameButton { creatureEnum = Creature.Octopus, myButton = button, funFacts = new[] { "Orca" },
					minigameSceneName = "FruitCutter", loadingScreenIcon = "fruit", gameSelectionPage = 2, awardAchievementOnReturn = PenMedals.MedalList.SliceNDice } };
				s.minigameLockedPrompt = At("Prompt", 0, false);
				s.page1 = Make("Page1", s.gameObject);
				s.page2 = Make("Page2", s.gameObject);
				s.gameSelections = new[] { s.page1, s.page2 };
				s.loadingGameScreen = At("LoadingGame", 0, false);
				s.loadingGameProgress = Make("Progress").AddComponent<UISlider>();
				s.loadingScreenIcon = Make("Icon").AddComponent<UISprite>();
				s.loadingScreenFunFactLabel = Label("Fact");

				menus = At("EnterPen", 0, false).AddComponent<EnterPenMenus>();
				menus.penEntries = new PenMenuEntry[0];
				menus.gameScreen = s;
				PenMainMenu main = s.mainMenu = At("MainMenu", 0, false).AddComponent<PenMainMenu>();
				main.enterPenMenus = menus;
				main.animalButtons = new PenMainMenuAnimal[0];
				// One slider stands in for all three stat bars, because only their presence is
				// needed.
				main.statsBar_Hunger = main.statsBar_Cleanliness = main.statsBar_Happiness = Make("Bar").AddComponent<UISlider>();
				main.label_AnimalName = Label("Name");
				main.label_AnimalFunFact = Label("FunFact");
				main.animalLocked = Make("AnimalLocked");

				s.penController = Make("Pen").AddComponent<PenModeController>();
				PenMedals medals = s.penController.medalController = At("Medals", 0, false).AddComponent<PenMedals>();
				GameObject image = Make("MedalImage");
				image.AddComponent<UITexture>().mainTexture = new Texture2D(2, 1);
				medals.medals = new[] { new PenMedal { medalEnum = PenMedals.MedalList.SliceNDice, medalImage = image } };
				medals.medalAnimation = Make("MedalAnimation");
				medals.medalAnimation.AddComponent<Animation>();
				medals.medalAnimation.AddComponent<AudioSource>();
				medals.medalAnimTiers = new GameObject[0];
				medals.medalName = Label("MedalName");
				medals.medalTexture = Make("MedalTexture").AddComponent<UITexture>();
			}
			return s;
		}

		[Fact]
		public void ALockedGamePromptsThenOpensOnceUnlockedAndItsMedalIsGivenOnReturn()
		{
			// These statics survive other tests, so they are set first: the unlock target is not
			// the octopus, and no medal is awarded when the screen is first built.
			PenGameSelectionScreen.unlockIntoMinigame = Creature.Clownfish;
			PenGameSelectionScreen.awardAchievementOnReturn = PenMedals.MedalList.None;
			PenGameSelectionScreen.penGamePage = 0;
			PenGameSelectionScreen s = Selection(out Camera ui, out EnterPenMenus menus);
			GameObject button = s.minigameButtons[0].myButton;
			Assert.True(button.transform.Find("Locked").gameObject.activeSelf);

			// The octopus is still locked, so the tap shows the prompt instead of the loading
			// screen, and the main menu names the creature that must be unlocked.
			Engine.Tap(ScreenOf(ui, button.transform.position));
			Assert.True(s.minigameLockedPrompt.activeSelf);
			Assert.False(s.loadingGameScreen.activeSelf);
			Assert.Equal("Giant Octopus", s.mainMenu.label_AnimalName.text);

			// The card is scanned: the octopus unlocks and the menus hand back to the arcade.
			s.gameObject.SetActive(false);
			PenAnimalStats.SetCreatureUnlocked(Creature.Octopus);
			string next = null;
			Engine.LevelLoaded += l => next = l;
			// With the arcade hidden, finishing the unlock must reopen the loading screen, filled
			// from the button's icon "fruit" and its fun fact "Orca".
			menus.UnlockFinished();
			Assert.True(s.loadingGameScreen.activeSelf && !s.page2.activeSelf);
			Assert.Equal("fruit", s.loadingScreenIcon.spriteName);
			Assert.Equal("Orca", s.loadingScreenFunFactLabel.text);
			// Runs frames until a level-loaded event fires; the slider must have moved by then.
			Assert.True(Engine.RunUntil(() => next != null));
			Assert.Equal("FruitCutter", next);
			Assert.True(s.loadingGameProgress.value > 0);

			// Back from the game, which earned its medal.
			PenGameSelectionScreen.achievementEarned = true;
			// Rebuilding with achievementEarned true saves MedalEarned_SliceNDice as 1 and opens
			// page 2. It also hides the lock, since the octopus is now unlocked, and clears the
			// flag again.
			s = Selection(out _, out _);
			Assert.Equal(1, PlayerPrefs.GetInt("MedalEarned_SliceNDice"));
			Assert.Equal(130, s.penController.medalController.medalTexture.width);
			Assert.True(s.page2.activeSelf && !s.page1.activeSelf);
			Assert.False(s.minigameButtons[0].myButton.transform.Find("Locked").gameObject.activeSelf);
			Assert.False(PenGameSelectionScreen.achievementEarned);
			Assert.Empty(Engine.Errors);
		}

		CoinPusherController Pusher(out Outside manager)
		{
			CoinPusherController p;
			using (Engine.Scene())
			{
				p = Make("Pusher").AddComponent<CoinPusherController>();
				p.coinLabel = Label("Coins");
				p.coinChangeLabel = Label("Change");
				p.gameOverScreen = At("GameOver", 0, false);
				p.gameOverCoinsDropped = Label("Dropped");
				p.gameOverPrizesDropped = Label("Prizes");
				p.gameOverBonusCoins = Label("Bonus");
				p.coinGetter = Make("Getter").AddComponent<CoinExplosionAddition>();
				p.coinGetter.coinPrefab = Coin("_CoinManager");
				p.prizeAnimationArray = new[] { Make("Prize0"), Make("Prize1"), Make("Prize2") };
				p.coinSounds = new[] { clink };
				manager = Make("_CoinManager").AddComponent<Outside>();
			}
			// Sent after the scene is built; 20 is the starting count that the change label is
			// measured from.
			p.SendMessage("SetStartingCoins", 20);
			return p;
		}

		[Fact]
		public void APrizeBurstsIntoCoinsThatFlyToTheCounterAndNoCoinsLeftEndsTheGame()
		{
			CoinPusherController pusher = Pusher(out Outside manager);
			GameObject[] prizes = pusher.prizeAnimationArray;
			// Prize index 1 is shown alone. After 0.6 s its burst has made 20 coins, and all 20
			// must reach the counter within 6 s. The extra 4 s proves that no coin is counted
			// twice.
			pusher.SendMessage("EarnedPrize", 1);
			Assert.True(prizes[1].activeSelf && !prizes[0].activeSelf);
			Engine.Run(0.6f);
			Assert.Equal(20, Object.FindObjectsOfType<CoinExplosionCoin>().Length);
			Assert.True(Engine.RunUntil(() => manager.coins == 20, 6));
			Assert.False(prizes[1].activeSelf);
			Engine.Run(4);
			Assert.Equal(20, manager.coins);

			// One coin earned and one dropped raise the medal flag, and the game-over screen later
			// reports 1 coin and 1 prize dropped.
			pusher.SendMessage("EarnedCoin");
			pusher.SendMessage("CoinDropped");
			Assert.True(PenGameSelectionScreen.achievementEarned);
			// The cast is needed because a literal 0 converts to the SendMessageOptions enum, so
			// without it SendMessage would take 0 as the options instead of as the value.
			pusher.SendMessage("ChangeCoinLabel", (object)0);
			Assert.True(pusher.gameOverScreen.activeSelf);
			Assert.Equal("1", pusher.gameOverCoinsDropped.text);
			Assert.Equal("1", pusher.gameOverPrizesDropped.text);
			Assert.Equal(0f, PenPlayerStats.playerCoins);
			// Cleared because the flag is static and would leak into later tests.
			PenGameSelectionScreen.achievementEarned = false;
		}

		[Theory]
		[InlineData(15, "-5")]
		[InlineData(20, "+0")]
		public void TheCoinCountShowsItsChangeFromTheStartAndIsSaved(int coins, string change)
		{
			CoinPusherController pusher = Pusher(out _);
			// Worked case: 15 coins against a start of 20 shows "-5" in red, and 20 shows "+0" in
			// green. Either way the count is saved to PenPlayerStats.playerCoins and a clink is
			// played.
			pusher.SendMessage("ChangeCoinLabel", coins);
			Assert.Equal(coins.ToString(), pusher.coinLabel.text);
			Assert.Equal(change, pusher.coinChangeLabel.text);
			Assert.True(pusher.coinChangeLabel.color == (coins < 20 ? Color.red : Color.green));
			Assert.False(pusher.gameOverScreen.activeSelf);
			Assert.Equal(coins, PenPlayerStats.playerCoins);
			Assert.Contains(clink, AudioSource.history);
		}

		FruitNinjaController Fruit()
		{
			FruitNinjaController f;
			using (Engine.Scene())
			{
				f = Make("Fruit").AddComponent<FruitNinjaController>();
				f.fruitController = Make("Slicer");
				f.coinGetter = Make("CoinFly").AddComponent<Match3CoinFly>();
				f.coinGetter.coinPrefab = Coin("Fruit");
				f.pauseScreen = At("Pause", 1000);
				f.gameOverScreen = At("GameOver", 1000);
				f.introScreen = At("Intro", 0);
				f.scoreLabel = Label("Score");
				f.coinsLabel = Label("Coins");
				f.gameOverCoinsLabel = Label("OverCoins");
				f.totalCoinsLabel = Label("Total");
				f.coinSounds = new[] { clink };
			}
			// One frame runs before the test starts, so the controller's start-up has already
			// hidden the slicer.
			Engine.Step();
			return f;
		}

		[Fact]
		public void FruitPointsBecomeCoinsThatArePaidOutAtGameOver()
		{
			// Seeded at 5, so one coin earned makes the total read "You now have 6 coins!".
			PlayerPrefs.SetFloat("PenPlayerCoins", 5);
			FruitNinjaController fruit = Fruit();
			Assert.False(fruit.fruitController.activeSelf);
			// After 0.3 s the slicer is on and the intro has moved to y 1000.
			fruit.SendMessage("StartGame");
			Engine.Run(0.3f);
			Assert.True(fruit.fruitController.activeSelf);
			Assert.Equal(1000, fruit.introScreen.transform.localPosition.y);

			fruit.SendMessage("SpawnCoin", new Vector3(2, 0, 0));
			// 1200 points cross one full thousand, and the score label shows the raw points.
			fruit.SendMessage("AddPoints", 1200);
			Assert.Equal("1200", fruit.scoreLabel.text);
			Assert.Equal(2, Object.FindObjectOfType<CoinExplosionCoin>().transform.position.x);
			Assert.True(Engine.RunUntil(() => fruit.coinsLabel.text == "1", 6));
			Assert.Contains(clink, AudioSource.history);

			// Before game over, pausing hides the slicer. After game over, the later PauseGame
			// leaves it active.
			fruit.SendMessage("PauseGame");
			Assert.False(fruit.fruitController.activeSelf);
			fruit.SendMessage("UnPauseGame");
			fruit.SendMessage("GameOver");
			fruit.SendMessage("PauseGame");
			Assert.True(fruit.fruitController.activeSelf);
			Assert.Equal("1", fruit.gameOverCoinsLabel.text);
			Assert.Equal("You now have 6 coins!", fruit.totalCoinsLabel.text);
			Assert.True(PenGameSelectionScreen.achievementEarned);
			// After 2 s the game-over screen has reached the origin, while the pause screen stays
			// at y 1000.
			Engine.Run(2);
			Assert.True(fruit.gameOverScreen.transform.localPosition == Vector3.zero);
			Assert.Equal(1000, fruit.pauseScreen.transform.localPosition.y);
			PenGameSelectionScreen.achievementEarned = false;
		}

		[Theory]
		[InlineData(0, 1000)]
		[InlineData(1, 1001)]
		[InlineData(2, 2500)]
		[InlineData(1, 600, 600)]
		public void EachFullThousandPointsPastTheLastCoinSpawnsOne(int coins, params int[] points)
		{
			FruitNinjaController fruit = Fruit();
			foreach (int p in points) fruit.SendMessage("AddPoints", p);
			Assert.Equal(coins, Object.FindObjectsOfType<CoinExplosionCoin>().Length);
		}

		FalldownGameController Falldown(out Outside game)
		{
			FalldownGameController f;
			using (Engine.Scene())
			{
				f = Make("Falldown").AddComponent<FalldownGameController>();
				f.gameOverCoinLabel = Label("OverCoins");
				f.coinsEarnedLabel = Label("Coins");
				f.totalCoinsLabel = Label("Total");
				f.scoreLabel = Label("Score");
				f.coinBurstPosition = At("BurstAt", 2).transform;
				f.coinBurst = Engine.Prefab("Burst");
				f.pauseScreen = At("Pause", 0, false);
				f.introScreen = At("Intro", 0);
				f.gameOverScreen = At("GameOver", 1000);
				game = Make("Game").AddComponent<Outside>();
				// The Outside object stands in for the game's own controller and records
				// StartGame.
				f.gameController = game.gameObject;
			}
			return f;
		}

		[Fact]
		public void FalldownStartsScoresPausesAndPaysItsCoinsAtGameOver()
		{
			// 5 seeded plus 2 earned gives the expected total of 7.
			PlayerPrefs.SetFloat("PenPlayerCoins", 5);
			FalldownGameController fall = Falldown(out Outside game);
			fall.SendMessage("DismissIntro");
			Assert.True(game.started);
			fall.SendMessage("SetScore", 120);
			// SetCoins puts a clone of the burst prefab at BurstAt's y of 2, and that clone is
			// gone within 2 s.
			fall.SendMessage("SetCoins", 2);
			Assert.Equal("120", fall.scoreLabel.text);
			Assert.Equal("2", fall.coinsEarnedLabel.text);
			Assert.Equal(2, GameObject.Find("Burst(Clone)").transform.position.y);
			Engine.Run(0.3f);
			Assert.Equal(1000, fall.introScreen.transform.localPosition.y);

			fall.SendMessage("Pause");
			// Pausing freezes time by setting timeScale to 0, and unpausing must restore it to 1.
			Assert.True(Time.timeScale == 0 && fall.pauseScreen.activeSelf);
			fall.SendMessage("UnPause");
			Assert.True(Time.timeScale == 1 && !fall.pauseScreen.activeSelf);
			Engine.Run(2);
			Assert.Null(GameObject.Find("Burst(Clone)"));

			fall.SendMessage("GameOver", 2);
			Assert.Equal("2", fall.gameOverCoinLabel.text);
			Assert.Equal("You now have 7 coins!", fall.totalCoinsLabel.text);
			Assert.True(PenGameSelectionScreen.achievementEarned);
			Engine.Run(0.3f);
			Assert.True(fall.gameOverScreen.transform.localPosition == Vector3.zero);

			string next = null;
			Engine.LevelLoaded += l => next = l;
			// BackToMenu is called while paused, so the test also checks that timeScale is put
			// back to 1 when the pen scene loads on the next frame.
			fall.SendMessage("Pause");
			fall.SendMessage("BackToMenu");
			Engine.Step();
			Assert.Equal("MemoryDumpScenePen", next);
			Assert.Equal(1, Time.timeScale);
			PenGameSelectionScreen.achievementEarned = false;
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AGameOverWithNoCoinsEarnsNoMedal(bool fruitGame)
		{
			PlayerPrefs.SetFloat("PenPlayerCoins", 5);
			PenGameSelectionScreen.achievementEarned = false;
			UILabel total;
			if (fruitGame)
			{
				FruitNinjaController fruit = Fruit();
				fruit.SendMessage("GameOver");
				total = fruit.totalCoinsLabel;
			}
			else
			{
				FalldownGameController fall = Falldown(out _);
				// Cast so that 0 is passed as the message value and not taken as
				// SendMessageOptions.
				fall.SendMessage("GameOver", (object)0);
				total = fall.totalCoinsLabel;
			}
			// With no coins, neither game raises the medal flag and the total stays at the seeded
			// 5.
			Assert.False(PenGameSelectionScreen.achievementEarned);
			Assert.Equal("You now have 5 coins!", total.text);
		}

		static GameObject Trigger(string name, float x)
		{
			GameObject go = Make(name);
			go.transform.position = new Vector3(x, 0, 0);
			go.AddComponent<BoxCollider>().isTrigger = true;
			return go;
		}

		[Fact]
		public void TheBallTakesTheHillsGripFallsBackFromTheWaterAndStopsInTheHole()
		{
			// Reset so that RunUntil can detect the hole writing a state.
			GameManager.state = null;
			PhysicMaterial own = new PhysicMaterial("ball"), grass = new PhysicMaterial("hill");
			GameObject ball;
			using (Engine.Scene())
			{
				ball = Make("Ball");
				ball.tag = "Player";
				ball.AddComponent<SphereCollider>().sharedMaterial = own;
				// Gravity is off, so the ball moves only along x through the triggers at 3, 8 and
				// -4.
				ball.AddComponent<Rigidbody>().useGravity = false;
				ball.AddComponent<BallScript>();
				Trigger("Hill", 3).AddComponent<HillTrigger>().hillPhysXMat = grass;
				Trigger("Water", 8).AddComponent<WaterTrigger>();
				Trigger("Hole", -4).AddComponent<VictoryTrigger>();
			}
			Rigidbody body = ball.GetComponent<Rigidbody>();
			Collider col = ball.GetComponent<Collider>();
			Engine.Step();
			// Rolling right from 0, the ball enters the hill at 3 and takes its material, gets its
			// own material back on leaving, and after reaching the water at 8 ends stopped at the
			// origin.
			body.velocity = new Vector3(6, 0, 0);
			Assert.True(Engine.RunUntil(() => col.sharedMaterial == grass, 1));
			Assert.True(Engine.RunUntil(() => col.sharedMaterial == own, 1));
			Assert.True(Engine.RunUntil(() => body.velocity == Vector3.zero, 2));
			Assert.True(ball.transform.position == Vector3.zero);

			// Rolling left, the ball reaches the hole at -4, which sets the state to SHOWSCORE and
			// leaves the ball stopped past x -3.
			body.velocity = new Vector3(-6, 0, 0);
			Assert.True(Engine.RunUntil(() => GameManager.state != null, 2));
			Assert.Equal("SHOWSCORE", GameManager.state);
			Assert.True(body.velocity == Vector3.zero && ball.transform.position.x < -3);
		}
	}
}
