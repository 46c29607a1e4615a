/*
 * Drives the pen HUD: once per second it copies the selected creature's hunger, cleanliness and
 * happiness into sliders, and each frame it eases the shown coin count toward the saved total. The
 * static updateValues flag gates all of Update; OnEnable turns it back on and refreshes at once.
 */
using UnityEngine;
using System.Collections;

public class PenModeGUI : MonoBehaviour {
	public static PenModeGUI i;

	public static bool updateValues = true;
	public UILabel coinLabel;
	public PenShop shop;

	public UISlider stats_Hunger;
	public UISlider stats_Clean;
	public UISlider stats_Happy;

	public GameObject PenGUI;
	public GameObject MateVisionGUI;

	public Transform statsPanelPositioner;
	public Transform statsPanelHiddenPosition;
	public GameObject statsPanelDownButton;
	public GameObject statsPanelUpButton;

	private float displayCoins;
	private float updateTimer = 1f;

	//CHEAT KODE!
	private int coinHackInt;
	private float coinHackReset = 5f;

	void Awake () {
		i = this;
	}

	public void ToggleMateVision (bool _on) {
		PenGUI.SetActive (!_on);
		MateVisionGUI.SetActive (_on);
	}

	void OnEnable () {
		updateValues = true;
		UpdateStats ();
	}

	public void ShowStats () {
		statsPanelPositioner.localPosition = Vector3.zero;
		statsPanelUpButton.SetActive (true);
		statsPanelDownButton.SetActive (false);
	}

	public void HideStats () {
		statsPanelPositioner.localPosition = statsPanelHiddenPosition.localPosition;
		statsPanelUpButton.SetActive (false);
		statsPanelDownButton.SetActive (true);
	}

	public void TapCoinCounter () {
		PenCoinShop.instance.PromptNotEnoughCoinsScreen();
	}

	void Update () {
		if (!updateValues) return;
		updateTimer -= Time.deltaTime;
		if (updateTimer < 0) {
			UpdateStats ();
			updateTimer = 1f;
		}

		float diff = Mathf.Abs (displayCoins - PenPlayerStats.playerCoins);
		float coinsTween = 5f;
		// The step per frame depends on the gap: 100 above 1000 coins, 20 above 100, else 5; going
		// from 0 to 2500 takes 15 frames of 100, 45 of 20 and 20 of 5.
		if (diff > 1000f) coinsTween = 100f; else 
			if (diff > 100f) coinsTween = 20f;
		displayCoins = Mathf.MoveTowards (displayCoins, PenPlayerStats.playerCoins, coinsTween);
		coinLabel.text = displayCoins.ToString ("n0");

		//CHEAT KODE!
		coinHackReset -= Time.deltaTime;
		if (coinHackReset < 0) {
			coinHackInt = 0;
			coinHackReset = 5f;
		}
	}

	public void UpdateStats () {
		stats_Hunger.value = PenAnimalStats.GetHungerValue( PenModeController.selectedCreature );
		stats_Clean.value = PenAnimalStats.GetCleanlinessValue( PenModeController.selectedCreature );
		stats_Happy.value = PenAnimalStats.GetHappinessValue( PenModeController.selectedCreature );
	}

	public void TweenStatsBar (UISlider _statsBar, float _amount, float _time) {
		StartCoroutine( TweenStatsBarRoutine (_statsBar, _amount, _time) );
	}

	IEnumerator TweenStatsBarRoutine (UISlider _statsBar, float _amount, float _time) {
		float totalTime = _time;
		float oldVal = _statsBar.value;
		float newVal = _amount;
		while (_time > 0) {
			_time -= Time.deltaTime;
			// Progress is 1 minus remaining over total, so the slider moves linearly from its
			// value to _amount; Mathf.Lerp clamps the last step to 1, and a _time of zero or less
			// leaves the slider unchanged.
			_statsBar.value = Mathf.Lerp (oldVal, newVal, 1f - (_time/totalTime));
			yield return null;
		}
	}

	public void CoinHack () {
		coinHackReset = 5f;
		coinHackInt++;
		// Pays 2000 coins on the eleventh tap, as long as each tap comes within five seconds of
		// the last, because Update resets the count after five idle seconds.
		if (coinHackInt > 10) {
			PenPlayerStats.AddCoins (2000f);
			UpdateStats();
			coinHackInt = 0;
		}
	}
}
