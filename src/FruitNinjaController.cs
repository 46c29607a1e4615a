/*
 * Controls the fruit cutting game's flow. The fruit controller object stays inactive until
 * StartGame and is switched off while paused. Points feed both the score and a separate pool that
 * triggers coin spawns through coinGetter, and AddCoin counts the coins collected. GameOver banks
 * those coins into the player's stats and slides in the results panel after a delay.
 */
using UnityEngine;
using System.Collections;

public class FruitNinjaController : MonoBehaviour {
	
	public GameObject fruitController;
	
	public Match3CoinFly coinGetter;
	
	public GameObject pauseScreen;
	public GameObject gameOverScreen;
	public GameObject introScreen;
	public GameObject hudObject;
	
	public UILabel scoreLabel;
	public UILabel coinsLabel;
	public UILabel gameOverCoinsLabel;
	public UILabel totalCoinsLabel;
	
	int currentPoints;
	int coinPoints;
	
	int currentCoins;
	
	public AudioClip[] coinSounds;
	
	bool gameOverStarted;
	
	void Start(){
		fruitController.SetActive(false);
	}
	
	void StartGame(){

		TweenTo(introScreen, new Vector3(0, 1000, 0));
		
		fruitController.SetActive(true);
	}
	
	void PlayAgain () {
		Application.LoadLevel("FruitCutter");
	}
	
	void BackToMenu () {
		Application.LoadLevel("MemoryDumpScenePen");
	}
	
	void AddPoints(int _points){
		currentPoints += _points;
		coinPoints += _points;
		
		scoreLabel.text = ""+currentPoints;
		
		// Each time the pool is strictly above 1000, one coin spawns and 1000 is taken off. For
		// example, 950 plus 100 makes 1050, which gives one coin and leaves 50, while exactly 1000
		// waits.
		while (coinPoints > 1000){
			coinPoints -= 1000;
			coinGetter.coinsToAdd = 1;
			coinGetter.StartCoins();
		}
	}
	
	void SpawnCoin(Vector3 _coinSpawn){
		coinGetter.spawnPos = _coinSpawn;
	}
	
	void AddCoin(){
		currentCoins += 1;
		coinsLabel.text = ""+currentCoins;
		NGUITools.PlaySound(coinSounds[Random.Range(0, coinSounds.Length)]);
	}
	
	void PauseGame(){
		
		// Once game over has begun, pausing is ignored, so the pause panel is not brought in
		// during the results delay.
		if (gameOverStarted) return;
		
		TweenTo(pauseScreen, Vector3.zero);
		fruitController.SetActive(false);
	}
	
	void UnPauseGame(){
		TweenTo(pauseScreen, new Vector3(0, 1000, 0));
		fruitController.SetActive(true);
	}
	
	void GameOver(){
		
		gameOverStarted = true;
		
		gameOverCoinsLabel.text = ""+currentCoins;
		
		PenPlayerStats.AddCoins(currentCoins);
		
		totalCoinsLabel.text = LanguageDictionary.GetText("CoinsGained").Replace("##", PenPlayerStats.playerCoins.ToString());
		
		StartCoroutine("WaitAndTweenGameOver");
		
		if (currentCoins > 0){
			PenGameSelectionScreen.achievementEarned = true;
		}
	}
	
	IEnumerator WaitAndTweenGameOver(){
		yield return new WaitForSeconds(1.5f);
		TweenTo(gameOverScreen, Vector3.zero);
		TweenTo(pauseScreen, new Vector3(0, 1000, 0));
	}

	void TweenTo(GameObject _go, Vector3 _moveTo){
		iTween.MoveTo(_go, iTween.Hash("position", _moveTo, "time", 0.25f, "isLocal", true));
	}
}
