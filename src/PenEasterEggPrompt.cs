/*
 * Shows a confirmation prompt for an easter egg: PromptEasterEgg shows the matching thumbnail,
 * plays its sound and stores a callback, which PlayEasterEgg runs before closing the prompt. Awake
 * sets i to the last instance to wake.
 */
using UnityEngine;

public class PenEasterEggPrompt : MonoBehaviour
{
	public static PenEasterEggPrompt i = null;
	public GameObject promptToggle = null;
	private System.Action executeEasterEggFunction = null;
	public EasterEggPromptData[] easterEggData = null;
	
	void Awake()
	{
		i = this;
	}
	
	void OnEnable()
	{
		ClosePrompt();
	}

	public void PromptEasterEgg(System.Action _executeEasterEggFunction, string _easterEggID)
	{
		// Calls are ignored while a prompt is open or an easter egg animation plays, so the stored
		// callback is not replaced mid-prompt.
		if(promptToggle.activeSelf || PenEasterEgg.animationPlaying)
			return;
		
		foreach(EasterEggPromptData eeData in easterEggData)
		{
			// Entries match by name. With no match, every thumbnail hides and no sound plays.
			eeData.thumbnailImage.SetActive(eeData.name == _easterEggID);
			
			if( eeData.name == _easterEggID )
			{
				NGUITools.PlaySound(eeData.secretSound, 0.6f);
			}
		}
		
		executeEasterEggFunction = _executeEasterEggFunction;
		promptToggle.SetActive(true);
	}
	
	public void PlayEasterEgg()
	{
		executeEasterEggFunction();
		
		ClosePrompt();
	}
	
	public void ClosePrompt()
	{
		promptToggle.SetActive(false);
	}
}

[System.Serializable]
public class EasterEggPromptData
{
	public string name = string.Empty;
	public GameObject thumbnailImage = null;
	public AudioClip secretSound = null;
}
