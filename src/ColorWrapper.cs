using UnityEngine;

/// <summary>
/// Pushes colour to the widget only when it changes, so the colour can be animated as a plain
/// field.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class ColorWrapper : MonoBehaviour 
{
	public Color color = Color.white;
	
	private Color lastColor;
	private UIWidget mWidget;

	void Awake(){
		mWidget = GetComponent<UIWidget>();
		lastColor = color;
	}

	void Update () {
		
		if (lastColor != color){
			mWidget.color = color;
			lastColor = color;
		}
	}
}
