/*
 * Shows a random entry from funFacts each time this is enabled.
 */
using UnityEngine;

public class FunFactRandomizer : MonoBehaviour {
	
	public UILabel funFactLabel;
	
	public string[] funFacts;
	
	void OnEnable(){
		
		funFactLabel.text = funFacts[Random.Range(0, funFacts.Length)];
	}
}
