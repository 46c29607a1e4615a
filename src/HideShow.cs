using UnityEngine;

/// <summary>
/// On click hides one set of objects and shows the other. SetHideShowValues can swap the sets.
/// </summary>
public class HideShow : MonoBehaviour {

	public GameObject[] HideThese;
	public GameObject[] ShowThese;

	/// <summary>
	/// Hiding runs first, so an object listed in both arrays ends up active.
	/// </summary>
	void OnClick () {
		foreach (GameObject go in HideThese) {
			go.SetActive(false);
		}
		foreach (GameObject go in ShowThese) {
			go.SetActive(true);
		}
	}
}
