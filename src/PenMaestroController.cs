/*
 * Runs a repeat-the-pattern game on a row of stones. BeginGame starts the RunningGame coroutine,
 * which waits for the game button and then plays three rounds. Each round generates a random
 * pattern, and DisplayPattern plays it and copies it into stonePatternRemoval. The player's note
 * presses, recorded in notePlayed by PlayNote, must match the head of that copy in turn.
 * GameButton and NoteButton are the UI entry points and act according to currentMode, while Update
 * dims each lit stone when its timer runs out. Winning every round sets MaestroQuestComplete and
 * leaves the stones in free play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PenMaestroController : MonoBehaviour
{
    public static PenMaestroController i = null;
	
	public static bool MaestroQuestComplete = false;
	
	// Controls the behavior of the game
	enum MaestroModes	
	{
	    Waiting,
	    Memorizing,
	    Playing,
		FreeMode
	};
	MaestroModes currentMode = MaestroModes.Waiting;
	
	
	// Item lists
	public GameObject gameDisplayToggle = null;
	
	/// <summary>
	/// stones, litStones, stoneSounds and litDurations are indexed in parallel. litDurations gets
	/// one slot per stone in Awake.
	/// </summary>
	public List<GameObject> stones = new List<GameObject>();
	public List<GameObject> litStones = new List<GameObject>();
	public List<AudioClip> stoneSounds = new List<AudioClip>();
	public AudioClip winRoundSound = null;
	public AudioClip loseRoundSound = null;
	
	public UILabel greenTitle = null;
	public UILabel redTitle = null;
	public UILabel buttonLabel = null;
	
	// Game variables
	private List<int> stonePattern = null;
	private List<int> stonePatternRemoval = null;
	private Coroutine gameRoutine = null;
	
	public float litDuration = 0.25f;
	/// <summary>
	/// Seconds each stone stays lit. PlayNote sets an entry to litDuration and Update counts it
	/// down.
	/// </summary>
	private List<float> litDurations = new List<float>();
	
	/// <summary>
	/// Set to "Continue" or "Hint" by GameButton and polled by RunningGame.
	/// </summary>
	private string gameButtonMessage = string.Empty;
	/// <summary>
	/// -1 means no note has been played since the coroutine last reset it.
	/// </summary>
	private int notePlayed = -1;
	
	void Awake()
	{
		i = this;
		
		// Populate durations
		foreach(GameObject obj in stones)
		{
			litDurations.Add(0f);
		}
	}
	
	void Update ()
	{
		for(int q = 0; q < stones.Count; q++)
		{
			if(litDurations[q] > 0)
			{
				litDurations[q] -= Time.deltaTime;
			}
			litStones[q].SetActive(litDurations[q] > 0);
		}
	}
	
	public void BeginGame()
	{
		// Stopping a running game first means at most one game coroutine runs. Each start resets
		// the quest flag and the lights.
		if(gameRoutine != null)
		{
			StopCoroutine(gameRoutine);
		}
		
		gameRoutine = StartCoroutine(RunningGame());
	}
	
	// the game
	IEnumerator RunningGame()
	{
		MaestroQuestComplete = false;
		
		// Reset the glows
		for(int q = 0; q < litDurations.Count; q++)
		{
			litDurations[q] = 0;
		}
		
		// Reset the button label
		buttonLabel.text = LanguageDictionary.GetText("Start");

		// Show the game
		currentMode = MaestroModes.Waiting;
		gameDisplayToggle.SetActive(true);
		SetTitleText("MaestroTut", true);
		
		gameButtonMessage = string.Empty;
		
		while(gameButtonMessage != "Continue")
		{
			yield return null;
		}
		
		buttonLabel.text = LanguageDictionary.GetText("Hint");
		
		int rounds = 3;
		int currentRound = 0;
		
		while(currentRound < rounds)
		{
			SetTitleText("Round" + (currentRound + 1), true);
			yield return new WaitForSeconds(2f);
			
			// Generate pattern
			stonePattern = new List<int>();
			// Round 1 has 2 notes, round 2 has 3 and round 3 has 4. Notes may repeat.
			int numNotes = currentRound + 2;
			while(numNotes > 0)
			{
				stonePattern.Add(Random.Range(0, stones.Count));
				--numNotes;
			}
			
			bool retryRound = true;
			
			while(retryRound)
			{
				SetTitleText("Memorize", true);
				yield return new WaitForSeconds(1f);
				
				// Show pattern
				currentMode = MaestroModes.Memorizing;
				
				yield return StartCoroutine(DisplayPattern());
				
				// Repeat back to me
				SetTitleText("Repeat", true);
				currentMode = MaestroModes.Playing;
				// A hint asked for before this attempt is dropped.
				gameButtonMessage = string.Empty;
				
				bool restartRound = false;
				
				// Each correct press removes the head of the copy. A wrong note breaks out with
				// notes left, which counts as a loss.
				while(stonePatternRemoval.Count > 0)
				{
					notePlayed = -1;
					
					while(notePlayed == -1)
					{
						// A hint restarts the attempt, replaying the same pattern.
						if(gameButtonMessage == "Hint")
						{
							gameButtonMessage = string.Empty;
							restartRound = true;
							break;
						}
					
						yield return null;
					}
					
					if(restartRound)
						break;

					if(notePlayed == stonePatternRemoval[0])
					{
						stonePatternRemoval.RemoveAt(0);
					}
					else
					{
						break;
					}
				}
				
				
				if(restartRound)
				{
					continue;
				}
				
				currentMode = MaestroModes.Waiting;
				
				// A loss keeps retryRound true, so the same pattern is shown again. Only a full
				// match advances the round.
				if(stonePatternRemoval.Count > 0)
				{
					NGUITools.PlaySound(loseRoundSound, 0.6f);
					
					SetTitleText("TryAgain", false);
					yield return new WaitForSeconds(2f);
				}
				else
				{
					NGUITools.PlaySound(winRoundSound, 0.6f);
					
					SetTitleText("Success", true);
					retryRound = false;
					currentRound++;
					yield return new WaitForSeconds(2f);
				}
			}
		}
		
		currentMode = MaestroModes.Waiting;
		SetTitleText("MaestroWin", true);
		
		buttonLabel.text = LanguageDictionary.GetText("Done");
		
		yield return new WaitForSeconds(1f);
		
		currentMode = MaestroModes.FreeMode;
		MaestroQuestComplete = true;
	}
	
	IEnumerator DisplayPattern()
	{
		stonePatternRemoval = new List<int>();
		
		for(int i = 0; i < stonePattern.Count; i++)
		{
			PlayNote(stonePattern[i]);
			stonePatternRemoval.Add(stonePattern[i]);
			yield return new WaitForSeconds(1f);
		}
	}
	
	public void QuitGame()
	{
		if(gameRoutine != null)
		{
			StopCoroutine(gameRoutine);
		}
		
		gameDisplayToggle.SetActive(false);
	}
	
	private void SetTitleText(string _text, bool _green)
	{
		greenTitle.gameObject.SetActive(_green);
		redTitle.gameObject.SetActive(!_green);
		
		greenTitle.text = LanguageDictionary.GetText(_text);
		redTitle.text = LanguageDictionary.GetText(_text);

		greenTitle.GetComponent<Animation>().Play();
		redTitle.GetComponent<Animation>().Play();
	}
	
	public void GameButton()
	{
		if(currentMode == MaestroModes.Waiting)
		{
			gameButtonMessage = "Continue";
		}
		else if( currentMode == MaestroModes.Playing)
		{
			gameButtonMessage = "Hint";
		}
		else if(currentMode != MaestroModes.Memorizing)
		{
			QuitGame();
		}
	}
	
	public void NoteButton()
	{
		if(stones.Contains(UIButton.current.gameObject))
		{
			int index = stones.IndexOf(UIButton.current.gameObject);
			
			// Presses are ignored while that stone is still lit, or while the game is waiting or
			// playing the pattern.
			if(litDurations[index] > 0 || currentMode == MaestroModes.Waiting || currentMode == MaestroModes.Memorizing)
				return;
			
			PlayNote(index);
		}
	}
	
	private void PlayNote(int index)
	{
		notePlayed = index;
		litDurations[index] = litDuration;
		NGUITools.PlaySound(stoneSounds[index], 0.6f);
	}
}
