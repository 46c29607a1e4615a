/*
 * Keeps a UIToggle in step with LabelToggle's shared show state. A click pushes the toggle value
 * to the labels and animations, and every frame the value is pulled back from
 * LabelToggle.isShowing.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class LabelToggleButton : MonoBehaviour
{
	private UIToggle toggle;

	private void Awake()
	{
		toggle = GetComponent<UIToggle>();
	}
	
	private void OnClick()
	{
		LabelToggle.ToggleLabels(toggle.value);
		LabelToggleForceAnimation.ToggleAnims(toggle.value);
	}
	
	private void OnEnable()
	{
		toggle.value = LabelToggle.isShowing;
	}
	
	private void Update()
	{
		if (toggle.value != LabelToggle.isShowing)
		{
			toggle.value = LabelToggle.isShowing;
		}
	}
}
