/*
 * Saves a numbered screenshot to the project folder each time Space is pressed.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour 
{
	public int screenNom = 0;

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			string fileName = Application.dataPath;
			// Removes the trailing six-character Assets folder name from dataPath.
			fileName = fileName.Substring(0,fileName.Length - 6);
			fileName = fileName + Application.loadedLevelName + screenNom + ".png";
			Debug.Log("captureScreenshot:"+fileName);
			ScreenCapture.CaptureScreenshot( fileName );
			screenNom++;
		}
	}
}
