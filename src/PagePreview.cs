/*
 * Shows a manual page texture on a renderer, picking the texture array by
 * LanguageDictionary.currentLanguage; English and any language not listed use pages. ChangePage,
 * driven by a UIToggle, moves this preview and its sisterPage to the same page. Start shows page 0
 * unless a page was already set.
 */
using UnityEngine;

public class PagePreview : MonoBehaviour {

	public Texture2D[] pages;

	public Texture2D[] pages_Chinese;

	public Texture2D[] pages_German;

	public Texture2D[] pages_Greek;

	public Texture2D[] pages_Italian;

	public Texture2D[] pages_Russian;

	public Texture2D[] pages_Spanish;


	public Renderer pagePreview;

	public PagePreview sisterPage;

	private bool init;

	private float startTime;

	void Awake()
	{
		startTime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		if(!init) { GetPage(0); }
	}

	public void ChangePage()
	{
		// Only a toggle that has just turned on does anything.
		if(!UIToggle.current.value) { return; }
		// Toggle changes within 0.25 s of real time after Awake are ignored.
		if(Time.realtimeSinceStartup - startTime < .25f) { return; }

		// A toggle named "Page3" gives 3, which becomes page index 2. A name that is not a number
		// once "Page" is removed throws a FormatException.
		int pageNo = int.Parse(UIToggle.current.name.Replace("Page", string.Empty));
		MoveToPage(pageNo-1); //Main Manual checks page 0 not 1, so takes 1 out.
		sisterPage.MoveToPage(pageNo-1);
	}

	public void MoveToPage(int pageNo)
	{
		GetPage(pageNo);
	}
	private void GetPage(int _pageNo)
	{
		// Set even when the index is out of range, so Start does not overwrite a page that was
		// requested earlier.
		init = true;
		// CHANGE MANUAL LANGAUAGE BASED ON SETTINGS
		switch(LanguageDictionary.currentLanguage)
		{
		case "English":
		default:
			// An index outside the array leaves the current texture unchanged.
			if(_pageNo < pages.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages[_pageNo];
			}
			break;
			
			
		case "Chinese":
		case "TraditionalChinese":
			if(_pageNo < pages_Chinese.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_Chinese[_pageNo];
			}
			break;
			
		case "German":
			if(_pageNo < pages_German.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_German[_pageNo];
			}
			break;
			
		case "Greek":
			if(_pageNo < pages_Greek.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_Greek[_pageNo];
			}
			break;
			
		case "Italian":
			if(_pageNo < pages_Italian.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_Italian[_pageNo];
			}
			break;
			
		case "Russian":
			if(_pageNo < pages_Russian.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_Russian[_pageNo];
			} 
			break;
			
		case "Spanish":
			if(_pageNo < pages_Spanish.Length && _pageNo >=0) { 
				pagePreview.material.mainTexture = pages_Spanish[_pageNo];
			} 
			break;
		}
	}
}
