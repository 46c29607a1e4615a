/*
 * Keeps the player's coins and per-creature release counts in PlayerPrefs and feeds medal progress
 * as they change. Coins are one float key, and each change is saved at once.
 */
using UnityEngine;

public class PenPlayerStats : MonoBehaviour {

	private const string PlayerPref_Coins = "PenPlayerCoins";

	public static float playerCoins {
		get {
			return PlayerPrefs.GetFloat (PlayerPref_Coins, 0f);
		}
	}

	public static void AddCoins (float _coins) {
		// Coins gained also count toward the MoneyBags and CrowdPleaser medals; with no
		// PenModeController present, only MoneyBags progress is written here, earning it at 1000
		// in total, as when 800 stored plus 250 gives 1050.
		if (PenModeController.i != null) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.MoneyBags, _coins);
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.CrowdPleaser, _coins);
		} else {
			float medalProg = PlayerPrefs.GetFloat ("MedalProgress_" + PenMedals.MedalList.MoneyBags, 0f);
			PlayerPrefs.SetFloat ("MedalProgress_" + PenMedals.MedalList.MoneyBags, medalProg + _coins);
			if (medalProg + _coins >= 1000f) PlayerPrefs.SetInt( "MedalEarned_" + PenMedals.MedalList.MoneyBags, 1);
		}
		PlayerPrefs.SetFloat (PlayerPref_Coins, _coins + playerCoins);
		PlayerPrefs.Save ();
	}

	public static bool RemoveCoins (float _coins) {
		// Returns false and changes nothing when the cost exceeds the balance; spending exactly
		// the balance leaves 0.
		if (_coins <= playerCoins) {
			PlayerPrefs.SetFloat (PlayerPref_Coins, playerCoins - _coins);
			PlayerPrefs.Save ();
			return true;
		} else return false;
	}

	public static int AnimalsReleased (PenModeController.SelectedPenCreature _creature) {
		return PlayerPrefs.GetInt ("PenReleased_" + _creature.ToString(), 0);
	}

	public static void ReleaseAnimal (PenModeController.SelectedPenCreature _creature) {
		// Each creature advances its own medal by 0; IntoTheWild then gains 1 for a release of any
		// creature, and that creature's release count rises by one.
		if (_creature == PenModeController.SelectedPenCreature.Clownfish) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.ClowningAround, 0f);
		} else if (_creature == PenModeController.SelectedPenCreature.Dolphin) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.WhatsMyPorpoise, 0f);
		} else if (_creature == PenModeController.SelectedPenCreature.Octopus) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.LendingAHand, 0f);
		} else if (_creature == PenModeController.SelectedPenCreature.Orca) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.WhaleOfATime, 0f);
		} else if (_creature == PenModeController.SelectedPenCreature.Shark) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.Jawesome, 0f);
		} else if (_creature == PenModeController.SelectedPenCreature.Turtle) {
			PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.ShellYouLater, 0f);
		}
		PenModeController.i.medalController.ProgressAchievement (PenMedals.MedalList.IntoTheWild, 1f);
		PlayerPrefs.SetInt ("PenReleased_" + _creature.ToString(), AnimalsReleased (_creature) + 1);
		PlayerPrefs.Save ();
	}
}
