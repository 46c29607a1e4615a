/*
 * Shows the loading screen until PenParent.loadingPenProgress reaches 1.
 */
using UnityEngine;

public class PenLoadingScreen : MonoBehaviour
{
	public GameObject loadingScreen = null;

	void Update ()
	{
		loadingScreen.SetActive(PenParent.loadingPenProgress < 1);
	}
}
