/*
 * On Awake, tints the attached GUIText's material with the chosen label color.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class GUIText_Color : MonoBehaviour {
	public Color labelColor;

	void Awake(){
		GetComponent<GUIText>().material.color = labelColor;
	}
}
