/*
 * Describes one medal for the Inspector; its earned flag, progress and tier are read live from
 * PlayerPrefs keys ending in the medalEnum name, so every copy with the same enum reads the same
 * saved values.
 */
using UnityEngine;

[System.Serializable]
public class PenMedal {
	public enum MedalType {
		Binary,
		Progress
	}
	public string name;
	public string translationKey;

	public PenMedals.MedalList medalEnum;
	public GameObject medalImage;
	[HideInInspector]
	public GameObject medalButton;


	public MedalType medalType;
	public float progressRequirement;
	public bool medalCanOnlyBeEarnedOnce;
	public bool medalEarned {
		get {
			// Only a stored 1 counts as earned; a missing key reads as 0, so false.
			return (PlayerPrefs.GetInt("MedalEarned_" + medalEnum.ToString(), 0) == 1);
		}
	}

	public float medalProgress {
		get {
			return PlayerPrefs.GetFloat ("MedalProgress_" + medalEnum.ToString(), 0f);
		}
	}

	public int awardTier {
		get {
			return PlayerPrefs.GetInt ("MedalTier_" + medalEnum.ToString(), 0);
		}
	}
}
