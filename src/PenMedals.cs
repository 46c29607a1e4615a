/*
 * Shows the medal screen and records medal progress. ProgressAchievement updates one medal's
 * PlayerPrefs entries (earned flag, tier and progress) and calls MedalEarned, which plays the
 * award animation with the medal's name, texture and tier. On first enable, one button is cloned
 * from medalPrefab for each medal. Each enable refreshes the released-animal counts and selects
 * the first medal. SelectMedal redraws every button's medal or trophy art and fills the detail
 * panel for the chosen medal, and LateUpdate resets the scroll view once after each enable.
 */
using UnityEngine;

public class PenMedals : MonoBehaviour
{
	/// <summary>
	/// None is the no-medal value used by other screens. Every other name keys PlayerPrefs entries,
	/// such as MedalTier_ plus the name.
	/// </summary>
	public enum MedalList
	{
		None,
		PopTillYouDrop,
		LightsCameraAction,
		DoctorKnowsBest,
		MoneyBags,
		CrowdPleaser,
		GoodSamaritan,
		PooperScooper,
		FancyFencing,
		TrashDash,
		StuntDouble,
		SweetDreams,
		LunchTime,
		CrystalClear,
		JustKeepSwimming,
		FixerUpper,
		SweetSmelling,
		ChefSea,
		DrSea,
		BlowholeInOne,
		ClownfishCarnival,
		TentacleTreasure,
		SliceNDice,
		ShellShock,
		QuickWithYourFins,
		WastingTime,
		SoundTheDrums,
		Freedom,
		CatchMeIfYouCan,
		ArghMatey,
		ClamBake,
		PickUpSticks,
		CutEmLoose,
		Maestro,
		WhaleOfATime,
		Jawesome,
		LendingAHand,
		ClowningAround,
		ShellYouLater,
		WhatsMyPorpoise,
		AFullPlate,
		IntoTheWild,
		HealingHands
	}
	
	public UILabel medalTitleLabel = null;
	public UILabel medalDescriptionLabel = null;
	public UILabel medalDescriptionProgressLabel = null;
	public UILabel medalTypeLabel = null;
	
	/// <summary>
	/// Label keys indexed by awardTier.
	/// </summary>
	public string[] medalTypeTiers = null;
	
	public UIProgressBar medalProgressBar = null;
	
	public GameObject type_Bar = null;
	public GameObject type_Binary = null;
	
	
	public UIScrollView medalScrollView = null;
	private bool repositionScrollView = false;
	public UIGrid medalGrid = null;
	public GameObject medalPrefab = null;
	
	public GameObject specialMedal = null;
	public GameObject[] tieredMedals = null;
	
	public GameObject medalProgressionGrid = null;
	public UIWidget[] medalProgressionWidgets = null;
	public UIWidget[] medalProgressionArrows = null;
	
	public UILabel intoTheWild_Clownfish = null;
	public UILabel intoTheWild_Orca = null;
	public UILabel intoTheWild_Dolphin = null;
	public UILabel intoTheWild_Octopus = null;
	public UILabel intoTheWild_Shark = null;
	public UILabel intoTheWild_Turtle = null;
	
	private bool init = false;
	public PenMedal[] medals = null;

	public GameObject medalAnimation = null;
	public UILabel medalName = null;
	public UITexture medalTexture = null;
	public GameObject[] medalAnimTiers = null;

	/// <summary>
	/// _progress only counts for Progress medals. With the default 0, a call earns such a medal
	/// only if its current medalProgress already meets the requirement.
	/// </summary>
	public void ProgressAchievement(MedalList _medal, float _progress = 0f)
	{
		foreach(PenMedal medal in medals)
		{
			if(_medal == medal.medalEnum)
			{
				if(medal.medalEarned)
				{
					// not allowed to earn this again!
					if(medal.medalCanOnlyBeEarnedOnce)
					{
						// Earned once-only medals are skipped, with no animation.
						break;
					}
					
					// Animate that you've earned this medal again!
					int tierNextAchieved = medal.awardTier+1;
					if(tierNextAchieved >= 7)
						tierNextAchieved = 6;
					
					PlayerPrefs.SetInt("MedalTier_"+medal.medalEnum, tierNextAchieved);
					
					MedalEarned(LanguageDictionary.GetText(medal.translationKey+"Title"), medal.medalImage.GetComponent<UITexture>().mainTexture, tierNextAchieved);
					
					break;
				}
				
				
				// First award: Binary medals are earned on the first call.
				if(medal.medalType == PenMedal.MedalType.Binary)
				{
					PlayerPrefs.SetInt("MedalEarned_"+medal.medalEnum, 1);
					PlayerPrefs.SetInt("MedalTier_"+medal.medalEnum, 1);
					
					// Animation tier 10 marks a once-only medal, and 1 marks the first tier of a
					// repeatable one.
					MedalEarned(LanguageDictionary.GetText(medal.translationKey+"Title"), medal.medalImage.GetComponent<UITexture>().mainTexture, (medal.medalCanOnlyBeEarnedOnce ? 10 : 1));
				}
				else
				{
					float currentProg = medal.medalProgress;
					
					// Progress is summed and saved even when the requirement isn't met. For
					// example, 3 stored plus 2 against a requirement of 5 reaches 5 and earns the
					// medal.
					PlayerPrefs.SetFloat("MedalProgress_"+medal.medalEnum, (currentProg+_progress));
					
					if( (currentProg+_progress) >= medal.progressRequirement)
					{
						PlayerPrefs.SetInt("MedalEarned_"+medal.medalEnum, 1);
						PlayerPrefs.SetInt("MedalTier_"+medal.medalEnum, 1);
						
						MedalEarned(LanguageDictionary.GetText(medal.translationKey+"Title"), medal.medalImage.GetComponent<UITexture>().mainTexture, (medal.medalCanOnlyBeEarnedOnce ? 10 : 1));
					}
				}
				
				break;
			}
		}
		
		// Saved once for whichever branch ran, including when no medal matched.
		PlayerPrefs.Save();
	}
	
	private void MedalEarned(string _medalName, Texture _medalTexture, int _tier)
	{
		// Only the medalAnimTiers entry whose index equals _tier is shown.
		for(int i=0;i<medalAnimTiers.Length;i++)
		{
			medalAnimTiers[i].SetActive(i == _tier);
		}
		
		medalAnimation.GetComponent<Animation>().Stop();
		medalAnimation.GetComponent<Animation>().Play();
		
		medalAnimation.GetComponent<AudioSource>().Stop();
		medalAnimation.GetComponent<AudioSource>().Play();
		
		medalName.text = _medalName;
		medalTexture.mainTexture = _medalTexture;
		
		// Fits the texture into 130 units on its longer side, keeping the aspect ratio with
		// integer math: a 260x130 texture gets 130x65.
		if(_medalTexture.width > _medalTexture.height)
		{
			medalTexture.width = 130;
			medalTexture.height = medalTexture.width * _medalTexture.height / _medalTexture.width;
		}
		else
		{
			medalTexture.height = 130;
			medalTexture.width = medalTexture.height * _medalTexture.width / _medalTexture.height;
		}
		
	}
	
	void OnEnable()
	{
		// Buttons are built once. Later enables only refresh state.
		if(!init)
		{
			init = true;
			int medalNumber = 0;
			foreach(PenMedal medal in medals)
			{
				GameObject medalButton = Instantiate(medalPrefab);
				medalButton.transform.parent = medalPrefab.transform.parent;
				medalButton.transform.localPosition = medalPrefab.transform.localPosition;
				medalButton.transform.localRotation = medalPrefab.transform.localRotation;
				medalButton.transform.localScale = medalPrefab.transform.localScale;
				
				medalButton.transform.Find("Label").GetComponent<UILabel>().text = LanguageDictionary.GetText(medal.translationKey+"Title");
				
				// Names such as 03_FancyFencing carry a two-digit index followed by the medal name
				// without spaces.
				medalButton.name = medalNumber.ToString("00")+"_"+medal.name.Replace(" ", string.Empty);
				medalButton.SetActive(true);
				
				medal.medalButton = medalButton;
				
				medalNumber++;
			}
			
			medalGrid.repositionNow = true;
		}
		
		// Deferred to LateUpdate so the scroll view resets after this frame's updates.
		repositionScrollView = true;
		
		intoTheWild_Clownfish.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Clownfish).ToString();
		intoTheWild_Orca.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Orca).ToString();
		intoTheWild_Dolphin.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Dolphin).ToString();
		intoTheWild_Octopus.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Octopus).ToString();
		intoTheWild_Shark.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Shark).ToString();
		intoTheWild_Turtle.text = PenPlayerStats.AnimalsReleased(PenModeController.SelectedPenCreature.Turtle).ToString();
		
		// Needs at least one medal.
		SelectMedal(medals[0]);
	}
	
	private void SelectMedal(PenMedal _medal)
	{
		foreach(PenMedal medal in medals)
		{
			// Find the medal's button
			Transform medalButton = medal.medalButton.transform;
			
			// Medal switcher
			medalButton.Find("Medal_Blank").gameObject.SetActive(!medal.medalEarned);
			medalButton.Find("Medal_Bronze").gameObject.SetActive(false);
			medalButton.Find("Medal_Silver").gameObject.SetActive(false);
			medalButton.Find("Medal_Gold").gameObject.SetActive(false);
			
			medalButton.Find("Trophy_Bronze").gameObject.SetActive(false);
			medalButton.Find("Trophy_Silver").gameObject.SetActive(false);
			medalButton.Find("Trophy_Gold").gameObject.SetActive(false);
			medalButton.Find("Medal_Special").gameObject.SetActive(false);
			if(medal.medalEarned)
			{
				if(medal.medalCanOnlyBeEarnedOnce == true)
				{
					medalButton.Find("Medal_Special").gameObject.SetActive(true);
				}
				else
				{
					medalButton.Find("Medal_Bronze").gameObject.SetActive(medal.awardTier == 1);
					medalButton.Find("Medal_Silver").gameObject.SetActive(medal.awardTier == 2);
					medalButton.Find("Medal_Gold").gameObject.SetActive(medal.awardTier == 3);
					medalButton.Find("Trophy_Bronze").gameObject.SetActive(medal.awardTier == 4);
					medalButton.Find("Trophy_Silver").gameObject.SetActive(medal.awardTier == 5);
					medalButton.Find("Trophy_Gold").gameObject.SetActive(medal.awardTier == 6);
				}
			}
			
			Color c = Color.white;
			if(_medal == medal)
			{
				c = Color.green;
			}
			
			medalButton.Find("Background").GetComponent<UIWidget>().color = c;
			
			medal.medalImage.SetActive(medal == _medal);
		}
		
		for(int i=0;i<tieredMedals.Length;i++)
		{
			// The large tier image matches awardTier. It is hidden for earned once-only medals,
			// which show specialMedal instead.
			bool showTier = (i == _medal.awardTier);
			if(_medal.medalCanOnlyBeEarnedOnce && _medal.medalEarned)
			{
				showTier = false;
			}
			tieredMedals[i].SetActive(showTier);
		}
		
		
		if(_medal.medalCanOnlyBeEarnedOnce)
		{
			specialMedal.SetActive(_medal.medalEarned);
		}
		else
		{
			specialMedal.SetActive(false);
		}

		type_Bar.SetActive(_medal.medalType == PenMedal.MedalType.Progress);
		type_Binary.SetActive(_medal.medalType == PenMedal.MedalType.Binary);
		
		medalTitleLabel.text = LanguageDictionary.GetText(_medal.translationKey+"Title").ToUpper();
		medalDescriptionLabel.text = LanguageDictionary.GetText(_medal.translationKey+"Desc");
		
		medalDescriptionProgressLabel.text = LanguageDictionary.GetText(_medal.translationKey+"Desc");
		
		// Overridden just below for earned once-only medals.
		medalTypeLabel.text = LanguageDictionary.GetText(medalTypeTiers[_medal.awardTier]);
		if(_medal.medalCanOnlyBeEarnedOnce && _medal.medalEarned)
		{
			medalTypeLabel.text = LanguageDictionary.GetText("SpecialMedal");
		}
		
		medalProgressionGrid.SetActive(!_medal.medalCanOnlyBeEarnedOnce);
		
		
		// Step i is at full opacity once reached, and its arrow once passed. At awardTier 2,
		// widgets 0 to 2 and arrows 0 and 1 are full, and the rest are at 0.4.
		for(int i=0;i<medalProgressionWidgets.Length;i++)
		{
			medalProgressionWidgets[i].alpha = (_medal.awardTier >= i) ? 1f : 0.4f;
		}
		
		for(int i=0;i<medalProgressionArrows.Length;i++)
		{
			medalProgressionArrows[i].alpha = (_medal.awardTier > i) ? 1f : 0.4f;
		}
		
		
		// Fraction of the requirement; for example, 3 of 5 gives 0.6.
		medalProgressBar.value = _medal.medalProgress/_medal.progressRequirement;
	}
	
	public void SelectMedalButton()
	{
		foreach(PenMedal medal in medals)
		{
			// The clicked button is matched to its medal through UIButton.current.
			if(medal.medalButton == UIButton.current.gameObject)
			{
				SelectMedal(medal);
				break;
			}
		}
	}
	
	void LateUpdate()
	{
		if(repositionScrollView)
		{
			repositionScrollView = false;
			medalScrollView.ResetPosition();
		}
	}
}
