/*
 * Keeps a static instance, set in Awake, that fades a full-screen background widget and shows
 * timed notification text. The background's collider is enabled only while its alpha is above
 * zero, so a visible panel blocks clicks beneath it. The callback runs once the fade has ended and
 * the final alpha has been set.
 */
using UnityEngine;
using System.Collections;

public class FadeToBlackPanel : MonoBehaviour {

	public static FadeToBlackPanel i;

	public UIWidget backgroundSprite;
	public UILabel displayMessageLabel;

	Coroutine displayingText;

	void Awake ()
	{
		i = this;
	}

	public void FadeToBlack(float _fadeFrom, float _fadeTo, float _time, System.Action _finishedFunction)
	{
		StartCoroutine(FadeBackground(_fadeFrom, _fadeTo, _time, _finishedFunction));
	}
	
	IEnumerator FadeBackground(float _fadeFrom, float _fadeTo, float _time, System.Action _finishedFunction)
	{
		backgroundSprite.alpha = _fadeFrom;
		backgroundSprite.GetComponent<Collider> ().enabled = (_fadeFrom > 0);
		
		float totalTweenTime = _time;
		
		// With a time of zero or less the loop is skipped and the target alpha is applied at once.
		while (_time > 0)
		{
			_time -= Time.deltaTime;
			
			backgroundSprite.alpha = Mathf.Lerp(_fadeFrom, _fadeTo, (1 - _time/totalTweenTime));
			
			yield return null;
		}
		
		backgroundSprite.alpha = _fadeTo;
		backgroundSprite.GetComponent<Collider> ().enabled = (_fadeTo > 0);
		
		_finishedFunction.Invoke();
	}

	public float DisplayText(string _message, float _time)
	{
		displayMessageLabel.text = _message;

		displayMessageLabel.GetComponent<Animation> ().Stop ();

		// An earlier message's wait is stopped, so it cannot play the out animation over this one.
		if (displayingText != null) StopCoroutine (displayingText);
		displayingText = StartCoroutine (DisplayingText (_time));

		// Returns the full on-screen duration, made of the in clip, the wait and the out clip:
		// with 0.5 s clips and a 3 s wait it returns 4. The caller can use this to know when the
		// message is gone.
		return (displayMessageLabel.GetComponent<Animation> () ["Caretaker_Notification_In"].length + _time + displayMessageLabel.GetComponent<Animation> () ["Caretaker_Notification_Out"].length);
	}

	IEnumerator DisplayingText(float _time)
	{
		displayMessageLabel.GetComponent<Animation> ().Play ("Caretaker_Notification_In");

		yield return new WaitForSeconds (_time);

		displayMessageLabel.GetComponent<Animation> ().Play ("Caretaker_Notification_Out");
	}
}
