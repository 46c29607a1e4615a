using UnityEngine;
using System.Collections;

/// <summary>
/// Takes a picture of the screen and offers to share it.
/// </summary>
public class SocialPictureSharing : MonoBehaviour {
	public static SocialPictureSharing instance;

	public GameObject sharePrompt;
	public string pictureName = "picture.png";

	void Awake () {
		instance = this;
	}

	public void CaptureScreenshotShowPrompt () {
		ScreenCapture.CaptureScreenshot(System.IO.Path.Combine(Application.persistentDataPath, pictureName));
		StartCoroutine(ShowPromptNextFrame());
	}

	IEnumerator ShowPromptNextFrame () {
		// The picture is taken at the end of this frame; the prompt waits so it is not in it.
		yield return null;
		sharePrompt.SetActive(true);
	}
}
