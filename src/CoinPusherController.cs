/*
 * Runs the coin pusher's HUD and end of game. Coin totals are shown against a starting amount and
 * saved to PlayerPrefs on every change, and reaching zero opens the game over screen with the
 * run's counters. A prize win pops its animation, then hands coinGetter a coin count so it spawns
 * a burst.
 */
using UnityEngine;
using System.Collections;

public class CoinPusherController : MonoBehaviour {
	
	public UILabel coinLabel;
	public UILabel coinChangeLabel;
	public UILabel prizeLabel;
	
	public string[] gameOverMessages;
	public GameObject gameOverScreen;
	public UILabel gameOverMessage;
	public UILabel gameOverCoinsDropped;
	public UILabel gameOverPrizesDropped;
	public UILabel gameOverBonusCoins;
	
	
	
	public CoinExplosionAddition coinGetter;
	public GameObject[] prizeAnimationArray;
	
	public AudioClip[] coinSounds;
	
	int coinsEarned;
	int startingCoins;
	int prizesEarned;
	float netChange;
	int currentCoins;
	
	void SetStartingCoins(int _coins){
		startingCoins = _coins;
	}
	
	void QuitNoMenu(){
		Application.LoadLevel("MemoryDumpScenePen");
	}
	
	void GameOver(){	
		gameOverScreen.SetActive(true);
		
		gameOverCoinsDropped.text = (coinsEarned).ToString();
		gameOverPrizesDropped.text = prizesEarned.ToString();
		gameOverBonusCoins.text = currentCoins.ToString();
	}

	void PlayAgain () {
		Application.LoadLevel("CoinPusher");
	}
	
	void ChangeCoinLabel(int _newValue){
		
		currentCoins = _newValue;
		coinLabel.text = (currentCoins).ToString();
		
		// Net change is measured from the amount set by SetStartingCoins: with a start of 100, a
		// value of 95 shows -5 in red, 105 shows +5 in green, and no change shows +0 in green.
		netChange = currentCoins - startingCoins;
		coinChangeLabel.text = netChange.ToString();
		
		if (netChange < 0){
			coinChangeLabel.color = Color.red;
		} else {
			coinChangeLabel.color = Color.green;
			coinChangeLabel.text = "+"+netChange;
		}
		
		// Game over fires on the frame coins reach zero, once the labels are updated.
		if (_newValue == 0) GameOver();
		
		NGUITools.PlaySound(coinSounds[Random.Range(0, coinSounds.Length)]);
		
		PlayerPrefs.SetFloat("PenPlayerCoins", (float)currentCoins);
		PlayerPrefs.Save();
	}
	
	void ChangePrizeLabel(float _newValue){
		
		prizeLabel.text = (_newValue).ToString();
	}
	
	void EarnedCoin(){
		coinsEarned++;
	}
	
	void EarnedPrize(int _index){
		StartCoroutine(PrizeTime(_index));
	}
	
	IEnumerator PrizeTime(int _index){
		
		// Every prize animation is hidden first so only the one just won plays.
		foreach (GameObject t in prizeAnimationArray){
			t.SetActive(false);
		}
		
		prizeAnimationArray[_index].SetActive(true);
		prizeAnimationArray[_index].transform.localScale = (Vector3.one) * (0.001f);
		iTween.ScaleTo(prizeAnimationArray[_index], iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
		yield return new WaitForSeconds(0.5f);
		
		// Indices 0, 1 and 2 give 10, 20 and 50 coins; any other index leaves coinsToAdd as it is.
		if (_index == 0) coinGetter.coinsToAdd = 10;
		if (_index == 1) coinGetter.coinsToAdd = 20;
		if (_index == 2) coinGetter.coinsToAdd = 50;
		
		coinGetter.StartCoins();
		prizesEarned++;
		
		yield return new WaitForSeconds(0.5f);
		
		// The prize shrinks back to near zero scale before it is hidden, mirroring the grow-in.
		iTween.ScaleTo(prizeAnimationArray[_index], iTween.Hash("scale", (Vector3.one) * (0.001f), "time", 0.5f, "isLocal", true));
		yield return new WaitForSeconds(0.5f);
		prizeAnimationArray[_index].SetActive(false);
	}
	
	void CoinDropped(){
		PenGameSelectionScreen.achievementEarned = true;
	}
}
