using UnityEngine;

/// <summary>
/// Which digital toy has the focus. The focused toy grows and the other tracked toys hide in their
/// cull chambers.
/// </summary>
public class DigitalToyUI : MonoBehaviour {
	public static DigitalToyUI i;
	public static DigitalToy FocusedToy;

	void Awake () {
		i = this;
	}

	/// <summary>
	/// Focuses the toy, or clears the focus when it is already focused, and shows or hides the
	/// tracked toys to match.
	/// </summary>
	public static void ToggleFocus (DigitalToy toy) {
		FocusedToy = FocusedToy == toy ? null : toy;

		foreach (DigitalToy t in DigitalToy.activeToys) {
			if (FocusedToy == null) {
				t.StartCoroutine(t.ShowChild());
			} else if (t == FocusedToy) {
				t.StartCoroutine(t.ShowChild(true));
			} else {
				t.StartCoroutine(t.HideChild());
			}
		}
	}

	public static bool ShouldBeShown (DigitalToy toy) {
		return FocusedToy == null || FocusedToy == toy;
	}

	/// <summary>
	/// Plays the focused toy's spinner animation.
	/// </summary>
	public void Flip () {
		FocusedToy.mySpinner.GetComponent<Animation>().Play();
	}
}
