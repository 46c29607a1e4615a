/*
 * Destroys its game object at start unless Misc reports a mobile platform.
 */
using UnityEngine;

public class DestroyNonMobile : MonoBehaviour {
	
	void Start () {
		if (!Misc.isMobilePlatform() ) {
			Destroy (gameObject);
		}
	}
	
	void Update () {
	
	}
}
