/*
 * Handles a click on an answer option by showing the done object, reporting a right or wrong
 * answer to DTQuestions and playing the matching sound.
 */
using UnityEngine;

public class DTAnswer : MonoBehaviour {
	public bool isGood;
	public UILabel label;
	public GameObject done;
	public AudioClip goodSound;
	public AudioClip badSound;

	void Awake () {
		label = GetComponentInChildren<UILabel> ();
	}

	void OnClick () {
		Debug.Log ("Answer Hit");
		done.SetActive (true);

		if (isGood == true) {
			DTQuestions.SelectGoodAnswer ();
			NGUITools.PlaySound (goodSound);
			// Only a correct answer sets this shared flag; a wrong answer leaves it unchanged.
			DTQuestions.showAWinner = true;
		} else {		
			DTQuestions.SelectBadAnswer ();
			NGUITools.PlaySound (badSound);
		}
	}
}
