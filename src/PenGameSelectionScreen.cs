/*
 * Runs the minigame select screen: buttons show lock icons, an unlocked choice shows a loading
 * screen and loads the minigame scene, and a locked one opens the lock prompt. Static fields carry
 * state across scene loads. penGamePage and awardAchievementOnReturn are set before leaving, then
 * read and reset in OnEnable on return. OnEnable shows the saved page, awards the medal and, if
 * unlockIntoMinigame names a creature that is now unlocked, launches that minigame straight away.
 */
using UnityEngine;
using System.Collections;

public class PenGameSelectionScreen : MonoBehaviour
{
	public static bool returnToPen = false; 	// checked when exiting the screen
	public static int penGamePage = 0;					// which page to load on the game select screen
	
	/// <summary>
	/// The medal goes to the pen's medal controller on return, but only when achievementEarned is
	/// true.
	/// </summary>
	public static PenMedals.MedalList awardAchievementOnReturn = PenMedals.MedalList.None;
	public static bool achievementEarned = false;
	/// <summary>
	/// Clownfish here means no minigame is pending.
	/// </summary>
	public static PenModeController.SelectedPenCreature unlockIntoMinigame = PenModeController.SelectedPenCreature.Clownfish;
	
	public PenModeController penController = null;
	
	public PenMinigameButton[] minigameButtons = null;
	
	public GameObject minigameLockedPrompt = null;
	public PenMainMenu mainMenu = null;
	
	public GameObject[] gameSelections = null;
	
	public GameObject loadingGameScreen = null;
	public UIProgressBar loadingGameProgress = null;
	public UISprite loadingScreenIcon = null;
	public UILabel loadingScreenFunFactLabel = null;
	
	public GameObject page1 = null;
	public GameObject page2 = null;
	
	private bool loadingScene = false;

	void OnEnable()
	{
		Physics.gravity = new Vector3(0f, -9.81f, 0f);
		
		foreach(PenMinigameButton minigameButton in minigameButtons)
		{
			minigameButton.myButton.transform.Find("Locked").gameObject.SetActive(!PenAnimalStats.CreatureUnlocked(minigameButton.creatureEnum));
		}
		
		// Page 1 or 2 shows that page, and 0 falls back to page 1. Resetting to 0 afterwards makes
		// the saved page apply only once.
		if(penGamePage != 0)
		{
			page1.SetActive(penGamePage == 1);
			page2.SetActive(penGamePage == 2);
		}
		else
		{
			page1.SetActive(true);
			page2.SetActive(false);
		}
		penGamePage = 0;
		
		if(awardAchievementOnReturn != PenMedals.MedalList.None)
		{
			if (achievementEarned)
			{
				penController.medalController.ProgressAchievement(awardAchievementOnReturn);
			}
			awardAchievementOnReturn = PenMedals.MedalList.None;
		}
		achievementEarned = false;
		
		// Set by the locked branch of ExecuteMinigame. It is cleared whether or not the creature
		// got unlocked, so the prompt leads to at most one automatic launch.
		if(unlockIntoMinigame != PenModeController.SelectedPenCreature.Clownfish)
		{
			if(PenAnimalStats.CreatureUnlocked(unlockIntoMinigame))
				ExecuteMinigame(unlockIntoMinigame);
			
			unlockIntoMinigame = PenModeController.SelectedPenCreature.Clownfish;
		}
	}
	
	public void SelectMinigame()
	{
		// Blocks a second load once LoadGame has begun. The flag stays set while the scene is
		// replaced.
		if(loadingScene)
			return;
		
		foreach(PenMinigameButton minigameButton in minigameButtons)
		{
			if(minigameButton.myButton == UIButton.current.gameObject)
			{
				ExecuteMinigame(minigameButton.creatureEnum);
				return;
			}
			
		}
	}
	
	private void ExecuteMinigame(PenModeController.SelectedPenCreature _creatureType)
	{
		foreach(PenMinigameButton minigameButton in minigameButtons)
		{
			if(minigameButton.creatureEnum == _creatureType)
			{
				bool unlocked = PenAnimalStats.CreatureUnlocked(minigameButton.creatureEnum);
				
				if(unlocked)
				{
					loadingScreenIcon.spriteName = minigameButton.loadingScreenIcon;
					loadingGameProgress.value = 0f;
					// Random.Range with ints excludes the upper bound, so any fun fact from index
					// 0 to Length-1 can be picked.
					loadingScreenFunFactLabel.text = LanguageDictionary.GetText(minigameButton.funFacts[Random.Range(0, minigameButton.funFacts.Length)]);
					
					foreach(GameObject go in gameSelections)
					{
						go.SetActive(false);
					}
					loadingGameScreen.SetActive(true);
					
					penGamePage = minigameButton.gameSelectionPage;
					awardAchievementOnReturn = minigameButton.awardAchievementOnReturn;
					
					StartCoroutine(LoadGame(minigameButton.minigameSceneName));
				}
				// The minigame is LOCKED
				else
				{
					// Selecting the animal on the main menu and remembering the creature and page
					// lets OnEnable launch this minigame when the screen returns after an unlock.
					mainMenu.SetAnimal(minigameButton.creatureEnum);

					minigameLockedPrompt.SetActive(true);
					unlockIntoMinigame = _creatureType;
					penGamePage = minigameButton.gameSelectionPage;
				}
		
				break;
			}
		}
	}
	
	public void BackToMenu()
	{
		// returnToPen is a one-shot flag: it is cleared before entering the pen, so later Back
		// presses go to the main menu.
		if(returnToPen)
		{
			returnToPen = false;
			PenModeController.i.EnterPen();
		}
		else
		{
			mainMenu.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}
	
	public void ResetSelectionPage()
	{
		penGamePage = 0;
	}
	
	IEnumerator LoadGame(string _minigameScene)
	{
		loadingScene = true;
		
		loadingGameProgress.value = 0f;
		
		// The order matters: the pen is torn down, then unused assets are unloaded and awaited,
		// and only then does the scene load begin. The bar mirrors loading.progress each frame.
		PenParent.DestroyPen();
		
		yield return new WaitForSeconds(0.25f);
		
		AsyncOperation cleaning = Resources.UnloadUnusedAssets();
		
		while(!cleaning.isDone)
		{
			yield return null;
		}
		
		AsyncOperation loading = Application.LoadLevelAsync(_minigameScene);	
		
		while (!loading.isDone) 
		{	
			loadingGameProgress.value = loading.progress;
			yield return null;
		}
	}
}

[System.Serializable]
public class PenMinigameButton
{
	public string name = string.Empty;
	public PenModeController.SelectedPenCreature creatureEnum = 0;
	public GameObject myButton = null;
	
	public string[] funFacts = null;
	public string minigameSceneName = string.Empty;
	public string loadingScreenIcon = string.Empty;
	
	public int gameSelectionPage = 0;
	
	public PenMedals.MedalList awardAchievementOnReturn = PenMedals.MedalList.None;
}
