/*
 * Copies targetLabel's text into this object's UILabel every frame whenever the two differ, in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class MatchLabelValue : MonoBehaviour {
    public UILabel targetLabel;
    UILabel mLabel;

    void Awake() {
        mLabel = GetComponent<UILabel>();
    }

    void Update() {
        if (mLabel.text != targetLabel.text) {
            mLabel.text = targetLabel.text;
        }
    }
}
