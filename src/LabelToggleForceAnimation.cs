/*
 * Cross-fades every registered instance between its Pose and Idle animations from one static flag.
 * Awake adds each instance to the shared list and OnDestroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelToggleForceAnimation : MonoBehaviour
{
	private static bool isAnimating = true;
	public static bool animating{ get { return isAnimating; } }
	
	private static List<LabelToggleForceAnimation> allForceAnims;
	
	public GameObject labelsOverride;
	
	private UIWidget labelBackground;
	
	[HideInInspector]
	public bool highlighted = false;
	
	public static void ToggleAnims(bool show)
	{
		isAnimating = show;
		if (allForceAnims != null)
		{
			foreach (LabelToggleForceAnimation forceAnim in allForceAnims)
			{
				if (isAnimating)
					forceAnim.Show();
				else
					forceAnim.Hide();
			}
		}
	}
	
	private void Update ()
	{
		// While labelsOverride is inactive, Idle is forced every frame, overriding any Pose that
		// ToggleAnims started.
		if (!labelsOverride.activeSelf)
		{
			Hide();
		}
	}
	
	private void Show()
	{
		GetComponent<Animation>().CrossFade("Pose");
	}
	
	private void Hide ()
	{
		GetComponent<Animation>().CrossFade("Idle");
	}
	
	private void Awake()
	{
		if (allForceAnims == null)
			allForceAnims = new List<LabelToggleForceAnimation>();
		
		allForceAnims.Add(this);
		
		if (!isAnimating)
			Hide();
		else
			Show();
	}
	
	private void OnDestroy()
	{
		allForceAnims.Remove(this);
	}
}
