/*
 * Logs and opens the configured url when the object receives OnClick.
 */
using UnityEngine;

public class OpenURLOnTap : MonoBehaviour {

	public string url;

	void OnClick () {
		Debug.Log( "Link: "+url );
		Application.OpenURL( url );
	}

}
