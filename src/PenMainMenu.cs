/*
 * Drives the pen main menu's animal picker. SetAnimal is the single path for a choice. It
 * highlights that animal and shows its model, lock state, name, a random fun fact and its hunger,
 * cleanliness and happiness bars. It also stores the choice in PenModeController.selectedCreature
 * and saves it to PlayerPrefs. Awake restores the saved pick, OnEnable re-syncs with
 * selectedCreature, and NextAnimal and LastAnimal cycle through animalButtons with wraparound.
 */
using UnityEngine;

public class PenMainMenu : MonoBehaviour
{
	public UISlider statsBar_Hunger = null;
	public UISlider statsBar_Cleanliness = null;
	public UISlider statsBar_Happiness = null;

	public UILabel label_AnimalName = null;
	public UILabel label_AnimalFunFact = null;

	public GameObject animalLocked = null;

	public EnterPenMenus enterPenMenus = null;

	/// <summary>
	/// Position in animalButtons of the animal on show, used by NextAnimal and LastAnimal.
	/// </summary>
	private int animalIndex = 0;

	public PenMainMenuAnimal[] animalButtons = null;

	public GameObject gameSelectionScreen = null;

	public string BackToMainMenuSceneName = string.Empty;
	
	private bool init = false;
	
	void Awake()
	{
		// Defaults to Clownfish when nothing was saved.
		PenModeController.SelectedPenCreature savedCreature = (PenModeController.SelectedPenCreature)System.Enum.Parse(typeof(PenModeController.SelectedPenCreature), PlayerPrefs.GetString("PenSavedCreatureSelection", PenModeController.SelectedPenCreature.Clownfish.ToString()));

		SetAnimal(savedCreature);
		
		for(int i=0;i<animalButtons.Length;i++)
		{
			PenMainMenuAnimal animalButton = animalButtons[i];
			
			if(animalButton.creatureEnum == savedCreature)
			{
				animalIndex = i;
				break;
			}
		}

		init = true;
		
		// A nonzero page left by the selection screen sends the player straight back to that
		// screen when the menu loads.
		if(PenGameSelectionScreen.penGamePage != 0)
		{
			gameSelectionScreen.SetActive(true);
			gameObject.SetActive(false);
		}
	}
	
	void OnEnable()
	{
		if(init)
		{
			SetAnimal(PenModeController.selectedCreature);
			
			for(int i=0;i<animalButtons.Length;i++)
			{
				PenMainMenuAnimal animalButton = animalButtons[i];
				
				if(animalButton.creatureEnum == PenModeController.selectedCreature)
				{
					animalIndex = i;
					break;
				}
			}
		}
	}
	
	public void NextAnimal()
	{
		// Wraps forward: with 5 buttons, index 4 goes to 5 and then back to 0.
		animalIndex++;
		
		if(animalIndex >= animalButtons.Length)
		{
			animalIndex = 0;
		}
		
		SetAnimal(animalButtons[animalIndex].creatureEnum);
	}
	
	public void LastAnimal()
	{
		animalIndex--;
		
		// Wraps backward from 0 to the last button.
		if(animalIndex < 0)
		{
			animalIndex = animalButtons.Length-1;
		}
		
		SetAnimal(animalButtons[animalIndex].creatureEnum);
	}
	
	/// <summary>
	/// The pressed button is found through UIButton.current, and its index is kept in step.
	/// </summary>
	public void SetAnimalButton()
	{
		for(int i=0;i<animalButtons.Length;i++)
		{
			PenMainMenuAnimal animalButton = animalButtons[i];
			
			if(animalButton.myButton == UIButton.current.gameObject)
			{
				animalIndex = i;
				SetAnimal(animalButton.creatureEnum);
			}
		}
	}
	
	public void SetAnimal(PenModeController.SelectedPenCreature _creatureEnum)
	{
		// Generic fallback text, kept only if no button has this creature.
		string funFact = LanguageDictionary.GetText("FunFact");
		
		foreach(PenMainMenuAnimal animalButton in animalButtons)
		{
			animalButton.myGlow.SetActive(_creatureEnum == animalButton.creatureEnum);
			animalButton.myLock.SetActive(!PenAnimalStats.CreatureUnlocked(animalButton.creatureEnum));
			animalButton.my3DCreature.SetActive(_creatureEnum == animalButton.creatureEnum);
			
			if(animalButton.creatureEnum == _creatureEnum)
			{
				funFact = LanguageDictionary.GetText(animalButton.funFacts[Random.Range(0, animalButton.funFacts.Length)]);
			}
		}

		// Later reads of selectedCreature, and the next Awake through the saved key, see this
		// choice.
		PenModeController.selectedCreature = _creatureEnum;
		enterPenMenus.SetTargetAnimal(_creatureEnum);

		label_AnimalFunFact.text = funFact;
		label_AnimalName.text = PenAnimalStats.GetTranslatedAnimalName(_creatureEnum);

		animalLocked.SetActive(!PenAnimalStats.CreatureUnlocked(_creatureEnum));

		statsBar_Hunger.value = PenAnimalStats.GetHungerValue(_creatureEnum);
		statsBar_Cleanliness.value = PenAnimalStats.GetCleanlinessValue(_creatureEnum);
		statsBar_Happiness.value = PenAnimalStats.GetHappinessValue(_creatureEnum);
		
		PlayerPrefs.SetString("PenSavedCreatureSelection", _creatureEnum.ToString());
		PlayerPrefs.Save();
	}
	
	public void BackToMainMenu()
	{
		Application.LoadLevel(BackToMainMenuSceneName);
	}
}

[System.Serializable]
public class PenMainMenuAnimal
{
	public string name = string.Empty;
	public PenModeController.SelectedPenCreature creatureEnum = 0;
	public GameObject myButton = null;
	/// <summary>
	/// Looked up by child name on each access, so the button needs children named Glow and Lock.
	/// </summary>
	public GameObject myGlow { get {
			return myButton.transform.Find("Glow").gameObject;
		} }
	public GameObject myLock { get {
			return myButton.transform.Find("Lock").gameObject;
		} }
	public GameObject my3DCreature = null;
	public string[] funFacts = null;
}
