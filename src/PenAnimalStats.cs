/*
 * Keeps each pen creature's saved state in PlayerPrefs. Every key is the creature enum's name
 * joined to a fixed suffix, so each creature has its own unlock, pen-upgrade, mate, baby, hunger
 * and cleanliness entries. Hunger and cleanliness are stored as a level plus the time that level
 * was written. Readers subtract the hours since then, scaled by a depletion period, so both values
 * fall while the game is closed without any periodic writes. Setters write the level and timestamp
 * together and then save, and happiness is derived from the two decayed stats.
 */
using UnityEngine;
using System;

public class PenAnimalStats : MonoBehaviour
{
	#region EditableParameters
	/// <summary>
	/// Hours for a full level of 1 to fall to 0, so hunger drops by 1/12 per hour.
	/// </summary>
	const float hoursToDepleteHunger = 12f;
	/// <summary>
	/// Cleanliness decays at half the hunger rate, 1/24 per hour.
	/// </summary>
	const float hoursToDepleteCleanliness = 24f;

	/// <summary>
	/// Joining an enum to a string uses the enum's name, so a Shark's hunger level is stored under
	/// "Shark_HungerLastValue".
	/// </summary>
	const string Stats_PlayerPrefsName_HungerDateTime = "_HungerDateTime";
	const string Stats_PlayerPrefsName_HungerLevel = "_HungerLastValue";

	const string Stats_PlayerPrefsName_CleanlinessDateTime = "_CleanlinessDateTime";
	const string Stats_PlayerPrefsName_CleanlinessLevel = "_CleanlinessLastValue";

	const string Stats_PlayerPrefsName_Locked = "_IsLocked";
	const string Stats_PlayerPrefsName_PenUpgrade = "_IsUpgraded";
	const string Stats_PlayerPrefsName_MateAdded = "_MateAdded";
	const string Stats_PlayerPrefsName_BabyAdded = "_BabyAdded";
		
	#endregion
		
	/// <summary>
	/// Picks an English name for the creature and returns whatever LanguageDictionary.GetText gives
	/// back for it.
	/// </summary>
	public static string GetTranslatedAnimalName(PenModeController.SelectedPenCreature _creatureType)
	{
		string translatedName = string.Empty;
		if(_creatureType == PenModeController.SelectedPenCreature.Clownfish)
		{
			translatedName ="Clown Anemonefish";
		}
		else if(_creatureType == PenModeController.SelectedPenCreature.Shark)
		{
			translatedName = "Great White Shark";
		}
		else if(_creatureType == PenModeController.SelectedPenCreature.Octopus)
		{
			translatedName = "Giant Octopus";
		}
		else if(_creatureType == PenModeController.SelectedPenCreature.Dolphin)
		{
			translatedName = "Bottlenose Dolphin";
		}
		else if(_creatureType == PenModeController.SelectedPenCreature.Orca)
		{
			translatedName = "Orca";
		}
		else if(_creatureType == PenModeController.SelectedPenCreature.Turtle)
		{
			translatedName ="Loggerhead Sea Turtle";
		}
		
		return LanguageDictionary.GetText(translatedName);
	}
	
	public static bool CreatureUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		// Clownfish always counts as unlocked, so no PlayerPrefs key is ever read for it.
		if(_penAnimal == PenModeController.SelectedPenCreature.Clownfish) return true;
		// An unlock is recorded as 1, and a missing key defaults to 0, which reads as locked.
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_Locked, 0) == 1;
	}

	public static void SetCreatureUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		// Returning early stops a repeated unlock from overwriting the stats of a creature that is
		// already in play.
		if(CreatureUnlocked(_penAnimal)) return;
		
		// Give starting stats:
		SetNewHungerLevel(_penAnimal, .6f);
		SetNewCleanlinessLevel(_penAnimal, .6f);
		
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes the flag for five creatures directly rather than through SetCreatureUnlocked, so no
	/// starting stats are written here. A creature with no stat keys then reads as 0.5 hunger and
	/// 0.75 cleanliness through the getter defaults. Clownfish is left out because CreatureUnlocked
	/// already treats it as unlocked.
	/// </summary>
	public static void SetAllCreaturesUnlocked()
	{
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Dolphin + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Octopus + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Orca + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Shark + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Turtle + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.Save();
	}

	public static bool LargePenUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 0) == 1;
	}

	public static void UpgradeCreaturePen(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 1);
		PlayerPrefs.Save();
	}

	public static bool MateAdded(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 0) == 1;
	}

	public static void AddMate(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 1);
		PlayerPrefs.Save();
	}

	public static bool BabyAdded(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 0) == 1;
	}

	public static void AddBaby(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Lowers both stats to 0.25 and clears the upgrade, mate and baby flags, but leaves the unlock
	/// flag set.
	/// </summary>
	public static void ResetCreaturePenAndMate(PenModeController.SelectedPenCreature _penAnimal)
	{
		SetNewHungerLevel(_penAnimal, .25f);
		SetNewCleanlinessLevel(_penAnimal, .25f);

		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 0);
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 0);
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 0);
		PlayerPrefs.Save();
	}

	public static void SetNewHungerLevel(PenModeController.SelectedPenCreature _penAnimal, float _hungerLevel)
	{
		// ToBinary packs the ticks and Kind into a long, which is stored as a decimal string
		// because PlayerPrefs has no 64-bit integer setter.
		PlayerPrefs.SetString(_penAnimal + Stats_PlayerPrefsName_HungerDateTime, Convert.ToString(DateTime.Now.ToBinary()));
		PlayerPrefs.SetFloat(_penAnimal + Stats_PlayerPrefsName_HungerLevel, _hungerLevel);
		PlayerPrefs.Save();
	}
	
	public static void SetNewCleanlinessLevel(PenModeController.SelectedPenCreature _penAnimal, float _cleanlinessLevel)
	{
		PlayerPrefs.SetString(_penAnimal + Stats_PlayerPrefsName_CleanlinessDateTime, Convert.ToString(DateTime.Now.ToBinary()));
		PlayerPrefs.SetFloat(_penAnimal + Stats_PlayerPrefsName_CleanlinessLevel, _cleanlinessLevel);
		PlayerPrefs.Save();
	}
	
	public static float GetHungerValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		// A locked creature reports a fixed 0.6 without reading storage, the same value
		// SetCreatureUnlocked writes.
		if(!CreatureUnlocked(_penAnimal)) return .6f;

		float hoursSinceUpdate = HoursSinceUpdate(_penAnimal, Stats_PlayerPrefsName_HungerDateTime);
		float hungerLevel = PlayerPrefs.GetFloat(_penAnimal + Stats_PlayerPrefsName_HungerLevel, 1f);

		// Decay is linear from the stored level. For example, 0.6 stored three hours ago gives 0.6
		// - 3/12 = 0.35, and after 7.2 hours Clamp01 holds the value at 0. A negative elapsed time
		// from a clock set backwards is capped at 1.
		return Mathf.Clamp01(hungerLevel - (hoursSinceUpdate/hoursToDepleteHunger));
	}

	public static float GetCleanlinessValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		if(!CreatureUnlocked(_penAnimal)) return .6f;

		float hoursSinceUpdate = HoursSinceUpdate(_penAnimal, Stats_PlayerPrefsName_CleanlinessDateTime);
		float cleanliness = PlayerPrefs.GetFloat(_penAnimal + Stats_PlayerPrefsName_CleanlinessLevel, 1f);
		
		// For example, 0.6 stored six hours ago gives 0.6 - 6/24 = 0.35.
		return Mathf.Clamp01(cleanliness - (hoursSinceUpdate/hoursToDepleteCleanliness));
	}

	public static float GetHappinessValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		float h = GetHungerValue(_penAnimal);
		float c = GetCleanlinessValue(_penAnimal);

		// If either stat is below 0.2, happiness is 0 outright. Otherwise it is the mean, so 0.5
		// and 0.3 give 0.4.
		if((h < .2f) || (c < .2f)) return 0f;

		return (h+c) * .5f;
	}

	static float HoursSinceUpdate(PenModeController.SelectedPenCreature _penAnimal, string _key)
	{
		// With no saved timestamp, the default is six hours before now. Combined with the level
		// default of 1, that gives 1 - 6/12 = 0.5 hunger.
		string dateTimeString = PlayerPrefs.GetString(_penAnimal + _key, Convert.ToString(DateTime.Now.AddHours(-6).ToBinary()));
		long dateTimeLong = Convert.ToInt64(dateTimeString);
		
		DateTime cachedTime = DateTime.FromBinary(dateTimeLong);
		// Measured in local wall-clock time, so the result can be fractional, and negative if the
		// device clock was moved back.
		return (float)DateTime.Now.Subtract(cachedTime).TotalHours;
	}
}
