/*
 * Drives mutually exclusive menu screens for a pen creature: whether the player has its card,
 * scanning it, buying or restoring the unlock, and then choosing an AR/VR mode or a caretaker.
 * ToggleScreen shows only the target among the screens it lists; CameraPrompt is not part of that
 * set and is switched on only by the Yes path. Enabling the object always starts at the card
 * question. Purchase and restore subscribe to static IAPHandler events just before each request
 * and unsubscribe in their handlers, so each handler runs once per request; on success every
 * creature is unlocked.
 */
using UnityEngine;

public class EnterPenMenus : MonoBehaviour
{
	public PenModeController penController;

	public PenGameSelectionScreen gameScreen;

	public GameObject mainMenu;
	
	public GameObject DoYouHaveThisCardScreen, AnimalScanScreen, CameraPrompt, UnlockedScanScreen, ChooseACaretakerScreen, IAPScreen, IAPSuccessScreen, chooseARVRMode;

	public PenMenuEntry[] penEntries;

	public UITexture[] cardTextures;

	void OnEnable()
	{
		ToggleScreen (DoYouHaveThisCardScreen);
	}
	
	public void ActivateCaretakerScreen()
	{
		this.gameObject.SetActive (true);

		ToggleScreen (ChooseACaretakerScreen);
	}

	public void ToggleScreen(GameObject _target)
	{
		DoYouHaveThisCardScreen.SetActive(_target == DoYouHaveThisCardScreen);
		AnimalScanScreen.SetActive(_target == AnimalScanScreen);
		UnlockedScanScreen.SetActive(_target == UnlockedScanScreen);
		ChooseACaretakerScreen.SetActive(_target == ChooseACaretakerScreen);

		IAPScreen.SetActive(_target == IAPScreen);

		IAPSuccessScreen.SetActive(_target == IAPSuccessScreen);

		chooseARVRMode.SetActive(_target == chooseARVRMode);
	}
	
	public void SetTargetAnimal(PenModeController.SelectedPenCreature _animal)
	{
		// Every entry's unlock icon is set, so only the matching creature's icon shows. All card
		// textures take the matching entry's card; if nothing matches, they keep their previous
		// texture.
		foreach (PenMenuEntry entry in penEntries)
		{
			if (entry.creatureEnum == _animal)
			{
				foreach (UITexture tex in cardTextures)
				{
					tex.mainTexture = entry.cardTexture;
				}
			}

			entry.myScanUnlockIcon.SetActive(entry.creatureEnum == _animal);
		}
	}

	public void TrackingAnimal(PenModeController.SelectedPenCreature _animal)
	{
		PenAnimalStats.SetCreatureUnlocked(_animal);

		// The unlock is saved whenever the animal is tracked, but the screen only advances if the
		// scan screen is open at that moment.
		if (AnimalScanScreen.activeSelf)
		{
			this.SetTargetAnimal(_animal);
			ToggleScreen(UnlockedScanScreen);
		}
	}
	
	public void DoYouHaveThisCard_Yes()
	{		
		if (PenAnimalStats.CreatureUnlocked(PenModeController.selectedCreature))
		{
			ToggleScreen(chooseARVRMode);
		} else {
			ToggleScreen(AnimalScanScreen);
			CameraPrompt.SetActive(true);
		}
	}
	
	public void DoYouHaveThisCard_No()
	{
		if (PenAnimalStats.CreatureUnlocked(PenModeController.selectedCreature))
		{
			PenModeController.interactionType = PenModeController.InteractionType.VR;
			
			ToggleScreen(ChooseACaretakerScreen);
		} else {
			ToggleScreen(IAPScreen);
		}
	}

	public void UnlockFinished()
	{
		// A Clownfish unlock goes to the AR/VR choice instead of opening the minigame screen.
		if (PenGameSelectionScreen.unlockIntoMinigame != PenModeController.SelectedPenCreature.Clownfish)
		{
			gameScreen.gameObject.SetActive(true);

			this.gameObject.SetActive(false);
		} else {
			ToggleScreen(chooseARVRMode);
		}
	}

	public void PurchaseAnimals()
	{
		IAPHandler.OnPurchaseFinished += HandleOnPurchaseFinished;

		IAPHandler.MakePurchase (IAPHandler.PENANIMAL_UNLOCK);
	}

	void HandleOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleOnPurchaseFinished;

		// A failed purchase leaves the IAP screen showing, with nothing unlocked.
		if (wasSuccessful)
		{
			PenAnimalStats.SetAllCreaturesUnlocked();

			ToggleScreen(IAPSuccessScreen);
		}
	}

	public void RestoreAnimals()
	{
		IAPHandler.OnRestoreFinished += HandleOnRestoreFinished;
		
		IAPHandler.RestorePurchase (IAPHandler.PENANIMAL_UNLOCK);
	}

	void HandleOnRestoreFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnRestoreFinished -= HandleOnRestoreFinished;
		
		if (wasSuccessful)
		{
			PenAnimalStats.SetAllCreaturesUnlocked();
			
			ToggleScreen(IAPSuccessScreen);
		}
	}
}

[System.Serializable]
public class PenMenuEntry
{
	public string name;
	public PenModeController.SelectedPenCreature creatureEnum;
	public Texture2D cardTexture;
	public GameObject myScanUnlockIcon;
}
