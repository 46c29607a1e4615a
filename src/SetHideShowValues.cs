/*
 * On click, hands this component's hide and show arrays to targetHideShow.
 */
using UnityEngine;

public class SetHideShowValues : MonoBehaviour {

    public HideShow targetHideShow;

    public GameObject[] HideThese;
    public GameObject[] ShowThese;

	void OnClick () {
        targetHideShow.HideThese = HideThese;
        targetHideShow.ShowThese = ShowThese;

	}
}
