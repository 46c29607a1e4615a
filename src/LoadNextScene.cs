/*
 * Loads the scene named in nextSceneName as soon as this object wakes.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour {

	public string nextSceneName;

	void Awake () {
		Application.LoadLevel( nextSceneName );
	}

}
