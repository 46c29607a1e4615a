/*
 * Runs the caretaker quest loop for the active pen. A countdown in LateUpdate starts each quest,
 * and QuestRoutine drives it: it posts the caretaker alert, turns on the matching quest object and
 * sets static flags that other scripts read. It then waits on a purchase, an animal state or the
 * quest object, and finally pays the reward, advances a medal and sets the next countdown.
 * BuyFromShop and EnterState feed its waits, and ActivatePen and EndQuest stop it when the pen
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PenQuestController : MonoBehaviour {

	public static bool animalSick;
	public static bool animalHurt;
	public static bool toyRepair;
	public static bool cameraRepair;
	public static bool fenceRepair;
	public static bool restrictMovement;

	public PenCaretakerController penCaretaker;

	public AudioClip newQuestNoise;
	public AudioClip questCompleteNoise;

	public List<PenQuestData> quests;

	public int numTutorialQuests = 4;

	public int debug_TestSpecificQuest = -1;
	private int currentQuestIndex = -1;
	/// <summary>
	/// Seconds until the next quest; while it is zero or less nothing is scheduled, so -10 waits
	/// for ActivatePen.
	/// </summary>
	private float questCountdown = -10f;
	public PenQuestData releaseAnimalQuest;

	public bool debug_2secondsBetweenQuests;

	public GameObject trackingGUI;
	private PenController currentPen;
	private PenQuestData currentQuest;
	private Coroutine questRoutine;
	private PenQuestObject questObject;
	private string boughtFromShop = string.Empty;
	private PenAnimal.AnimalState questState;
	private int nextQuest = 3;


	void OnEnable () {
		animalSick = false;
		animalHurt = false;
		toyRepair = false;
		cameraRepair = false;
		fenceRepair = false;
		restrictMovement = false;
		currentQuest = quests[0];
	}

	public void ActivatePen (PenController _newPen) {
		// A new pen waits 10 seconds, or 1 while currentQuestIndex still holds an interrupted
		// quest; reactivating the same pen sets -1 and leaves its running quest alone, while a
		// different pen first stops the running one.
		questCountdown = 10f;
		if (currentQuestIndex != -1) questCountdown = 1f;
		if (currentPen != null) {
			if (currentPen != _newPen) {
				EndQuest ();
			} else {
				questCountdown = -1f;
			}
		}

		penCaretaker.LowerAlert ();

		currentPen = _newPen;
	}
	
	//DEBUG CHEAT MECHANIC
	public void NextQuest () {
		nextQuest--;
		if (nextQuest <= 0) {
			nextQuest = 3;
			PromptNextQuestCheat ();
		}
	}

	private void PromptNextQuestCheat () {
		questCountdown = 0.5f;
	}
	//DEBUG CHEAT MECHANIC END

	void LateUpdate () {
		if (PenReleaseAnimation.releasingAnimal) return;
		if (trackingGUI.activeSelf == false || PenParent.loadingPen) return;
		// Release is due at full happiness (0.99 and up) with a mate added.
		bool releaseAnimal = ((PenAnimalStats.GetHappinessValue(PenModeController.selectedCreature) >= .99f) && PenAnimalStats.MateAdded(PenModeController.selectedCreature));
		if (questCountdown > 0) {
			// When a release is due, a longer wait is cut to 5 seconds; at expiry the release
			// quest replaces the current one unless it is already running, and it has no pen quest
			// object.
			if (releaseAnimal && questCountdown > 5f) questCountdown = 5f;
			questCountdown -= Time.deltaTime;
			if (questCountdown < 0) {
				if (releaseAnimal) {
					if (currentQuest.name != releaseAnimalQuest.name) {
						EndQuest ();
						currentQuest = releaseAnimalQuest;
						questRoutine = StartCoroutine (QuestRoutine (false));
					}
				} else {
					StartQuest();
				}
			}
		}
	}

	private void StartQuest () {
		int tut = PlayerPrefs.GetInt ("TutorialQuestsComplete", 0);

		// Tutorial quests run in list order, indexed by the saved count; after them an interrupted
		// quest resumes, or else a random non-tutorial quest is drawn.
		if (tut < numTutorialQuests) {
			currentQuest = quests[tut];
		} else if (currentQuestIndex != -1) {
			currentQuest = quests[currentQuestIndex];
		} else {
			currentQuest = quests[Random.Range(numTutorialQuests, quests.Count)];
			// Up to ten random draws look for an uncompleted quest, then a scan takes the first
			// one left; if every quest reads as completed, all flags are reset and a random one is
			// taken.
			int tries = 10;
			//FIND A QUEST (MUST NOT BE COMPLETED
			while (tries > 0 && currentQuest.completed) {
				tries--;
				currentQuest = quests[Random.Range (numTutorialQuests, quests.Count)];
			}
			//OHSNAP, NO ESCAPE, YOU HAVE ALREADY COMPLETED ALL MY QUESTS, LET ME FIND JUST ONE UNCOMPLETED..
			if (currentQuest.completed) {
				for (int q = numTutorialQuests; q < quests.Count; q++) {
					if (!quests[q].completed) {
						currentQuest = quests[q];
						break;
					}
				}
				//YOU BETTER BE KIDDING ME, ALL ALLONGE BECAUSE YOU'RE CHEATING!
				if (currentQuest.completed) {
					foreach (PenQuestData q in quests) q.completed = false;
					currentQuest = quests[Random.Range(numTutorialQuests, quests.Count)];
				}
			}
		}
		print ("Start Quest: " + currentQuest.name);
		if (debug_TestSpecificQuest != -1) currentQuest = quests[debug_TestSpecificQuest];
		questRoutine = StartCoroutine (QuestRoutine ());
	}
	
	private IEnumerator QuestRoutine (bool _usePenQuestObject = true) {
		penCaretaker.SetValue (LanguageDictionary.GetText (currentQuest.translationKey + "Desc"),
		                       LanguageDictionary.GetText (currentQuest.translationKey + "Action"),
		                       true,
		                       currentQuest.alertIconType);
		PlaySound (newQuestNoise);
		currentQuestIndex = quests.IndexOf (currentQuest);

		//ACTIVATE QUEST OBJECT IN PEN
		if (_usePenQuestObject) {
			// Falls back to the pen's first quest object when none shares this questID.
			questObject = currentPen.quests[0];
			foreach (PenQuestObject q in currentPen.quests) {
				if (q.questID == currentQuest.questID) {
					questObject = q;
					break;
				}
			}
			questObject.gameObject.SetActive (true);
			questObject.ActivateQuest ();
		}

		// Each flag is true only when the shop item name matches its string; "Medicine", for
		// example, sets animalSick.
		animalSick = (currentQuest.buyFromShopName == "Medicine");
		animalHurt = (currentQuest.buyFromShopName == "ShopVet");
		toyRepair = (currentQuest.buyFromShopName == "Toy");
		cameraRepair = (currentQuest.buyFromShopName == "Camera");
		fenceRepair = (currentQuest.buyFromShopName == "Fence");
		restrictMovement = (currentQuest.restrictAnimalMovement);
		PenMaestroController.MaestroQuestComplete = false;

		//QUEST TYPE: BUY SOMETHING FROM SHOP
		if (currentQuest.questType == PenQuestData.PenQuestType.BuyFromShop) {
			// Cleared first, so only a purchase reported through BuyFromShop after the quest
			// starts can match.
			boughtFromShop = string.Empty;
			while (boughtFromShop != currentQuest.buyFromShopName) yield return null;
			if (_usePenQuestObject) questObject.CompleteQuest ();
		}
		
		//QUEST TYPE: ENTER STATE
		if (currentQuest.questType == PenQuestData.PenQuestType.EnterSpecificState) {
			// Reset to Idle first, so the wait ends on an EnterState call with the required state;
			// a required Idle ends it at once.
			questState = PenAnimal.AnimalState.Idle;
			while (questState != currentQuest.specificState) yield return null;
			if (_usePenQuestObject) questObject.CompleteQuest ();
		}

		//END QUEST WHEN QUEST OBJECT SAYS SO
		if (_usePenQuestObject) while (!questObject.questComplete) yield return null;

		// Set for every quest, and StartQuest reads it as the next list index: finishing questID 1
		// makes quests[2] the next tutorial.
		PlayerPrefs.SetInt ("TutorialQuestsComplete", (currentQuest.questID + 1));
		PlayerPrefs.Save ();

		//QUEST COMPLETE
		currentQuest.completed = true;
		currentQuestIndex = -1;
		PlaySound (questCompleteNoise);
		PenPlayerStats.AddCoins (currentQuest.reward);
		PenModeController.i.medalController.ProgressAchievement (currentQuest.awardedMedal, 0f);

		bool lowerAlert = true;
		// After the last tutorial quest the alert stays up with the arcade tip and the next quest
		// waits 25 to 35 seconds; earlier tutorial quests follow after 5.
		if (currentQuest.isTutorial) {
			questCountdown = 5f;
			int tutCount = PlayerPrefs.GetInt ("TutorialQuestsComplete", 0);
			if (tutCount >= numTutorialQuests) {
				lowerAlert = false;
				questCountdown = Random.Range (25f, 35f);
				penCaretaker.SetValue (LanguageDictionary.GetText("ArcadeTipTitle"),
				                       LanguageDictionary.GetText("ArcadeTipDesc"),
				                       false,
				                       PenCaretakerController.CaretakerIconType.Arcade, true);

			}
		} else {
			questCountdown = Random.Range (25f, 35f);
		}

		//DEBUG ME! (TEST)
		if (debug_2secondsBetweenQuests) questCountdown = 2f;
		
		if (lowerAlert) penCaretaker.LowerAlert ();
	
		//TURN QUEST OBJECT OFF
		if (_usePenQuestObject) {
			questObject.gameObject.SetActive (false);
			questObject = null;
		}

		animalSick = false;
		animalHurt = false;
		toyRepair = false;
		cameraRepair = false;
		fenceRepair = false;
		restrictMovement = false;
		PenMaestroController.MaestroQuestComplete = false;
	}

	/// <summary>
	/// currentQuestIndex stays set, so once tutorials are done StartQuest picks the interrupted
	/// quest again.
	/// </summary>
	private void EndQuest () {
		if (questRoutine != null) {
			StopCoroutine (questRoutine);
			questRoutine = null;
		}
		if (questObject != null) {
			questObject.EndQuest ();
			questObject.gameObject.SetActive (false);
		}
		penCaretaker.LowerAlert ();
	}

	private void PlaySound (AudioClip _clip) {
		GetComponent<AudioSource>().Stop ();
		GetComponent<AudioSource> ().clip = _clip;
		GetComponent<AudioSource>().Play ();
	}

	public void BuyFromShop (string _shopEntryName) {
		boughtFromShop = _shopEntryName;
	}

	public void EnterState (PenAnimal.AnimalState _newState) {
		questState = _newState;
	}
}

[System.Serializable]
public class PenQuestData {
	public enum PenQuestType {
		TapAllThings,
		BuyFromShop,
		EnterSpecificState,
		MultiTap,
		SimonSays
	}

	public string name;
	public int questID;
	public bool isTutorial;
	public PenQuestType questType;
	public string translationKey;
	public PenCaretakerController.CaretakerIconType alertIconType;
	public float reward;
	public string buyFromShopName;
	public PenAnimal.AnimalState specificState;
	public PenMedals.MedalList awardedMedal;
	public bool skipQuest;
	public bool restrictAnimalMovement;

	private bool _completed;
	public bool completed {
		get {
			// A skipped quest always reads as completed, so the retry draws and the scan in
			// StartQuest pass over it.
			if (skipQuest) return true;
			return _completed;
		}
		set {
			_completed = value;
		}
	}
}
