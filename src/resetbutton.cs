/*
 * A click calls MainController.i.ResetAnimation.
 */
using UnityEngine;

public class resetbutton : MonoBehaviour {

	void OnClick()
	{
		MainController.i.ResetAnimation();
	}
}
