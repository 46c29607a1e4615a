using UnityEngine;

public class RandomizeAnimations : MonoBehaviour {
	public string[] animationList;

	private void OnEnable() {
		NewAnim();
	}

	private void OnDisable() {
		CancelInvoke("NewAnim");
	}

	private void NewAnim() {
		// Integer Random.Range excludes its upper bound, so the index stays in range.
		GetComponent<Animation>().CrossFade(animationList[Random.Range(0, animationList.Length)]);
		// Reschedules itself until OnDisable cancels it.
		Invoke("NewAnim", (Random.Range(2.0f, 6.5f)));
	}
}
