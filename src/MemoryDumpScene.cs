/*
 * Runs an in-between scene that frees memory before loading the main scene, reporting progress on
 * a bar. The coroutine resets the bar, unloads unused assets and, if rotateScreen is set, switches
 * on auto-rotation in all four orientations. It then shows the unload progress, forces a garbage
 * collection, and loads mainSceneName asynchronously while the bar follows the load.
 */
using UnityEngine;
using System.Collections;

public class MemoryDumpScene : MonoBehaviour
{
	public string mainSceneName;
	public UIProgressBar progress;

    public bool rotateScreen = true;
	AsyncOperation unload;


	void Start()
	{
		StartCoroutine(Cleanup());
	}


	IEnumerator Cleanup()
	{
		progress.value = 0f;

		// The bar at zero gets a frame before the unload begins.
		yield return null;
		unload = Resources.UnloadUnusedAssets();

        yield return null;

        //Enusre the Device is rotated properly
        if( rotateScreen )
        {
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.orientation = ScreenOrientation.AutoRotation;

            // Two frames pass after switching to auto-rotation before progress tracking begins.
            yield return null;
            yield return null;
        }


		// Both async operations report progress from 0 to 1, which maps straight onto the bar
		// value.
		while (!unload.isDone)
		{
			progress.value = unload.progress;
			yield return null;
		}

        yield return null;
		// The collection runs only after the unload has finished.
		System.GC.Collect();

        yield return null;

		// Loading by name replaces the current scene once it completes.
		AsyncOperation loadLevel = Application.LoadLevelAsync(mainSceneName);

		while (!loadLevel.isDone)
		{
			progress.value = loadLevel.progress;
			yield return null;
		}
	}
}
