using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One static show flag is shared by all instances, and each new instance applies it in Awake.
/// </summary>
public class LabelToggle : MonoBehaviour
{
	private static bool isShow = true;
	public static bool isShowing { get { return isShow; } }
	
	private static List<LabelToggle> allToggles;
	
	private UIWidget labelBackground;
	
	[HideInInspector]
	public bool highlighted = false;

	public static void ToggleLabels(bool show)
	{
		// Also switches the force animations so both stay in step.
		LabelToggleForceAnimation.ToggleAnims(show);
		
		isShow = show;
		if (allToggles != null)
		{
			foreach (LabelToggle tog in allToggles)
			{
				if (isShow)
					tog.Show();
				else
					tog.Hide();
			}
		}
	}
	
	private void Show()
	{
		gameObject.SetActive(true);
	}
	
	private void Hide()
	{
		// Exceptions are swallowed so the object is still deactivated below, e.g. when there is no
		// UIToggle.
		try
		{
			UIToggle uit = gameObject.GetComponent<UIToggle>();
			// A toggle that is on inside an active Viewer is clicked off before hiding.
			if (Viewer.isActive && uit.value)
			{
				uit.instantTween = true;

				uit.gameObject.SendMessage("OnClick");

				// Hack to get back around toggle group issue
				// without an instant tween, clicking this toggle
				// will actually do the OPPOSITE and turn the 
				// toggle ON when it should turn OFF
				//
				// the following line fixes it
				uit.instantTween = false;
			}
		}
		catch (System.Exception)
		{
		}
		
		gameObject.SetActive(false);
	}
	
	public void ColorLabel()
	{
		labelBackground.color = Color.green;
		highlighted = true;
	}
	
	/// <summary>
	/// Clears every instance, not only this one.
	/// </summary>
	public void ClearLabels()
	{
		if (allToggles != null)
		{
			foreach (LabelToggle tog in allToggles)
			{
				tog.labelBackground.color = Color.white;
				tog.highlighted = false;
			}
		}
	}
	
	
	private void Awake()
	{
		if (allToggles == null)
			allToggles = new List<LabelToggle>();
		
		allToggles.Add(this);
		
		if (!isShow)
			Hide();
		else
			Show();
		
		// If no child name contains "LABEL", labelBackground stays null and ColorLabel and
		// ClearLabels throw.
		foreach (Transform child in gameObject.transform)
		{
			if (child.gameObject.name.ToUpper().Contains("LABEL"))
			{
				labelBackground = child.Find("Sprite (rect)").GetComponent<UIWidget>();
			}
		}
	}
	
	private void OnDestroy()
	{
		allToggles.Remove(this);
	}
}
