/*
 * Runs one animal pen. On enable it becomes the static active pen and subscribes to FingerGestures
 * taps; on disable it unsubscribes and clears activePen if it is still the active pen. Activate
 * assigns the main animal, mate and baby, shows the mate and baby only when their PenAnimalStats
 * flags are set, and registers the pen with the quest controller. Each tap is first tested against
 * the UI camera, then cast from the main or VR camera and handed to a matching component on the
 * hit collider. The mate, baby, upgrade and release actions write through PenAnimalStats, then
 * update the scene or the parent PenParent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PenController : MonoBehaviour
{
	public static PenController activePen;
	public PenModeController penModeController;
	
	public PenAnimal myAnimal;
	public PenAnimal myAnimalMate;
	public PenAnimal myAnimalBaby;
	
	public Transform mainAnimalStartPosition;
	public Transform[] animalStartPositions;
	
	public PenQuestObject[] quests;
	
	public Transform sleepingPosition;
	public Transform wakePos;
	
	public GameObject sleepingParticles;

	public List<Transform> walkPOIs;

	public Camera uiCam;

	void OnEnable()
	{
		activePen = this;
		penModeController = PenModeController.i;

		uiCam = UICamera.mainCamera;

		// Paired with the unsubscribe in OnDisable so a disabled pen stops reacting to taps.
		FingerGestures.OnTap += HandleOnTap;
	}

	public void Activate(PenAnimal _animal, PenAnimal _animalMate, PenAnimal _animalBaby)
	{
		myAnimal = _animal;
		myAnimalMate = _animalMate;
		myAnimalBaby = _animalBaby;

		myAnimal.gameObject.SetActive(true);

		// All three animals get the pen reference, though only the main one is activated here.
		myAnimal.SetPen( this );
		myAnimalMate.SetPen( this );
		myAnimalBaby.SetPen( this );
		
		CheckMateStatus();
		CheckBabyStatus();
		
		penModeController.questcontroller.ActivatePen(this);
	}
	
	void OnDisable()
	{
		FingerGestures.OnTap -= HandleOnTap;
		if(activePen == this) activePen = null;
	}
	
	void CheckMateStatus()
	{
		// Hidden first so a cleared flag leaves the mate hidden; when the flag is set, the mate
		// appears at a random walk point.
		myAnimalMate.gameObject.SetActive(false);
		if(PenAnimalStats.MateAdded(myAnimal.creatureType))
		{
			myAnimalMate.gameObject.SetActive(true);
			myAnimalMate.WarpToPosition(walkPOIs[UnityEngine.Random.Range(0, walkPOIs.Count)].position, false);
		}
	}

	void CheckBabyStatus()
	{
		myAnimalBaby.gameObject.SetActive(false);
		if(PenAnimalStats.BabyAdded(myAnimal.creatureType))
		{
			myAnimalBaby.gameObject.SetActive(true);
			myAnimalBaby.WarpToPosition(myAnimalBaby.babyFollowPosition.position, false);
		}
	}

	void Update()
	{
		sleepingParticles.SetActive(myAnimal.sleepingParticles.activeSelf);
	}
	
	void HandleOnTap(Vector2 fingerPos)
	{
		// Taps are ignored while an animal release is running.
		if(PenReleaseAnimation.releasingAnimal) return;
		
		// Check for UI first:
		if(CheckUI(fingerPos)) return;

		Camera camToUse = Camera.main;
		// In VR the ray comes from the VR camera.
		if(PenModeController.interactionType == PenModeController.InteractionType.VR) camToUse = penModeController.vrController.VRCamera;

		RaycastHit newHit;
		if(Physics.Raycast(camToUse.ScreenPointToRay(fingerPos), out newHit))
		{
			// Matched by collider name rather than by a component.
			if(newHit.collider.name == "SleepingCollider")
			{
				myAnimal.GoToSleep();
				return;
			}
						
			// Easter egg and ball hits do not return, so the same collider still reaches the
			// checks below.
			if(newHit.collider.GetComponent<PenEasterEgg>())
			{
				PenEasterEgg penEasterEgg = newHit.collider.GetComponent<PenEasterEgg>();
				PenEasterEggPrompt.i.PromptEasterEgg(penEasterEgg.OnClick, penEasterEgg.easterEggID);
			}
			
			if(newHit.collider.GetComponent<EasterEggBall>())
			{
				newHit.collider.GetComponent<EasterEggBall>().OnClick();
			}

			// From here on, the first matching component handles the tap and returns, so the order
			// of these checks decides priority.
			if(newHit.collider.GetComponent<PenQuestTappable>())
			{
				newHit.collider.GetComponent<PenQuestTappable>().TapQuestObject(newHit.point);
				return;
			}

			if(newHit.collider.GetComponent<PenAwardMedalOnTap>())
			{
				newHit.collider.GetComponent<PenAwardMedalOnTap>().OnClick();
				return;
			}

			if(newHit.collider.GetComponent<PenMaestroCollider>())
			{
				newHit.collider.GetComponent<PenMaestroCollider>().OnClick();
				return;
			}
			
			if(newHit.collider.GetComponent<PenAnimal>())
			{
				newHit.collider.GetComponent<PenAnimal>().Attack();
				// In VR, tapping a mate also turns on mate vision after the attack.
				if( newHit.collider.GetComponent<PenAnimal>().isMate && PenModeController.interactionType == PenModeController.InteractionType.VR ) 
				{
					penModeController.MateVisionOn();
				}
				return;
			}
		}
	}
	
	public void AddMate()
	{
		PenAnimalStats.AddMate(myAnimal.creatureType);
		CheckMateStatus();
	}

	public void AddBaby()
	{
		PenAnimalStats.AddBaby(myAnimal.creatureType);
		CheckBabyStatus();
	}
	
	public void UpgradePen()
	{
		PenAnimalStats.UpgradeCreaturePen(myAnimal.creatureType);
		transform.parent.GetComponent<PenParent>().UpgradePen();	
	}
	
	public void FundRelease()
	{
		// Read before ResetCreaturePenAndMate clears the baby flag.
		bool hadBaby = PenAnimalStats.BabyAdded(myAnimal.creatureType);
		
		PenAnimalStats.ResetCreaturePenAndMate(myAnimal.creatureType);
		PenPlayerStats.ReleaseAnimal(myAnimal.creatureType);
		
		myAnimalBaby.gameObject.SetActive(false);
		myAnimalMate.gameObject.SetActive(false);
		
		transform.parent.GetComponent<PenParent>().FundRelease(hadBaby);
	}
	
	public void FeedAnimal(int _foodTier)
	{
		myAnimal.FeedAnimal(_foodTier);
	}
	
	public void PurifyWater(int _soapTier)
	{
		myAnimal.PurifyWater(_soapTier);
	}

	bool CheckUI(Vector2 _pos)
	{
		RaycastHit hit;
		// Any collider hit by the UI camera's ray counts as UI and consumes the tap.
		if(Physics.Raycast(uiCam.ScreenPointToRay(_pos), out hit))
		{
			return true;
		}
		
		return false;
	}
}
