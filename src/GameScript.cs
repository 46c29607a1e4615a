using UnityEngine;

/// <summary>
/// Holds the golf game's states; GameManager records them by name.
/// </summary>
public class GameScript : MonoBehaviour {

	public enum State { SHOWSCORE }
}
