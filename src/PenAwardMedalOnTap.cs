/*
 * Advances the assigned medal by one on tap.
 */
using UnityEngine;

public class PenAwardMedalOnTap : MonoBehaviour
{
	public PenMedals.MedalList awardedMedal;

	public void OnClick()
	{
		PenModeController.i.medalController.ProgressAchievement(awardedMedal, 1f);
	}
}
