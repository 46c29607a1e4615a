/*
 * Handles the fall-down game's screens and labels. It tweens the intro, pause and game over
 * panels, and freezes time while paused. At game over it banks the earned coins into the player's
 * stats.
 */
using UnityEngine;

public class FalldownGameController : MonoBehaviour {
	
	public UILabel gameOverCoinLabel;
	public UILabel coinsEarnedLabel;
	public UILabel totalCoinsLabel;
	public UILabel scoreLabel;

	public Transform coinBurstPosition;
	public GameObject coinBurst;
	
	public GameObject pauseScreen;
	public GameObject introScreen;
	public GameObject gameOverScreen;
	public GameObject gameController;
	
	void GameOver(int _coinsEarned){
		
		iTween.MoveTo(gameOverScreen, iTween.Hash("position", Vector3.zero, "time", 0.25f, "isLocal", true));
		
		gameOverCoinLabel.text = "" + _coinsEarned;
		
		// Coins are added before the total is read below, so the shown total already includes this
		// run.
		PenPlayerStats.AddCoins(_coinsEarned);
		
		totalCoinsLabel.text = LanguageDictionary.GetText("CoinsGained").Replace("##", PenPlayerStats.playerCoins.ToString());
		
		if (_coinsEarned > 0){
			PenGameSelectionScreen.achievementEarned = true;
		}
	}
	
	void Pause(){
		Time.timeScale = 0f;
		pauseScreen.SetActive(true);
	}
	
	void UnPause(){
		Time.timeScale = 1f;
		pauseScreen.SetActive(false);
	}
	
	void DismissIntro(){
		iTween.MoveTo(introScreen, iTween.Hash("position", new Vector3(0, 1000, 0), "time", 0.25f, "isLocal", true));
		gameController.SendMessage("StartGame");
	}
	
	/// <summary>
	/// Time scale keeps whatever value Pause left across a scene load, so it is reset to 1 first.
	/// </summary>
	void BackToMenu(){
		Time.timeScale = 1f;
		Application.LoadLevel("MemoryDumpScenePen");
	}
	
	void Restart(){
		Application.LoadLevel("FalldownGame");
	}
	
	void SetScore(int _score){
		
		scoreLabel.text = "" + _score;
	}
	
	void SetCoins(int _coin){

		// Each call spawns a burst that is removed after two seconds.
		Destroy(Instantiate(coinBurst, coinBurstPosition.position, Quaternion.identity), 2f);
		coinsEarnedLabel.text = "" + _coin;
	}
}
