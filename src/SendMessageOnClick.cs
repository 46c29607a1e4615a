/*
 * Forwards OnClick to target as messageToSend, with no receiver required; with TriggerOnEscape set
 * it also fires on every frame Escape is held.
 */
using UnityEngine;

public class SendMessageOnClick : MonoBehaviour {
	
	public GameObject target;
	public string messageToSend;
	public bool TriggerOnEscape;

	void Update(){
		if (TriggerOnEscape){
			if (Input.GetKey(KeyCode.Escape)) OnClick();
		}
	}

	void OnClick () {
		
		if (target){
            target.SendMessage(messageToSend, SendMessageOptions.DontRequireReceiver);
		}
	}
}
