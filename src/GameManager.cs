using UnityEngine;

/// <summary>
/// Records the golf game's state. VictoryTrigger reaches it through the class, so it is static.
/// </summary>
public class GameManager : MonoBehaviour {

	public static string state;

	public static void enterState (string _state) {
		state = _state;
	}
}
