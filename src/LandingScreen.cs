/*
 * Landing menu that slides a strip of panels between pages and loads the chosen mode's scene. Each
 * Start method sets ToyModeController.toyModeActive, tweens the panels to -1 and starts an async
 * load. That load shows a loading screen and feeds every progress slider.
 */
using UnityEngine;
using System.Collections;

public class LandingScreen : MonoBehaviour
{
	public PositionByScreen panels;
	public UISlider[] progressBarBook;
	public string BookModeSceneName;
	public string ToyModeSceneName;
	public string VRModeSceneName;
	public string GameModeSceneName;
	
	public GameObject loadingScreenToggle;
	public GameObject tapBlocker;
	
	public float tweenTime = 0.25f;
	private float panelTweenValue;
	
	void Start()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		loadingScreenToggle.SetActive(false);
	}
	
	public void ShowAbout()
	{
		StartCoroutine(TweenPanelTo(0));
	}
	
	public void ShowMain()
	{
		StartCoroutine(TweenPanelTo(1));
	}
	
	public void StartBookMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(BookModeSceneName));
	}
	
	public void StartToyMode()
	{
		ToyModeController.toyModeActive = true;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(ToyModeSceneName));
	}
	
	public void StartVRMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(VRModeSceneName));
	}
	
	public void StartGameMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(GameModeSceneName));
	}
	
	private IEnumerator LoadScene(string _scene)
	{
		loadingScreenToggle.SetActive(true);
		tapBlocker.SetActive(true);
		yield return new WaitForSeconds(tweenTime);
		
		// Only the game scene switches to landscape, waiting two frames on each side of the
		// orientation change before loading starts.
		if (_scene == GameModeSceneName)
		{
			yield return null;
			yield return null;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			yield return null;
			yield return null;
		}
		
		AsyncOperation aso = Application.LoadLevelAsync(_scene);

		// Copies progress to every slider each frame until the load reports done.
		while (!aso.isDone)
		{
			foreach (UISlider s in progressBarBook)
			{
				s.value = aso.progress;
			}
			
			yield return null;
		}
	}
	
	private IEnumerator TweenPanelTo(int pageIndex)
	{
		// Set to a value that no page index uses, so the wait loop below cannot end before the
		// tween has reported.
		panelTweenValue = 0.05f;
		
		float start = panels.positionByX;
		
		iTween.ValueTo(gameObject,
		               iTween.Hash("from", start,
		            "to", pageIndex,
		            "time", tweenTime,
		            "onupdatetarget", gameObject,
		            "onupdate", "TweenPanels",
		            "easetype", iTween.EaseType.spring));
		
		
		// Exact float comparison, so the loop ends only when TweenPanels receives exactly
		// pageIndex.
		while (panelTweenValue != pageIndex)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// iTween calls this by the name passed as onupdate above, so renaming it stops the panels from
	/// moving.
	/// </summary>
	private void TweenPanels(float newValue)
	{
		panelTweenValue = newValue;
		panels.positionByX = newValue;
	}
}
