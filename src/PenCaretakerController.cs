/*
 * Drives the caretaker helper, which has three parts: a description bubble with text and a single
 * icon, an alert mode that swaps the caretaker and bubble art, and a timed center notification.
 * Awake stores the instance in a static field so other code can call it. SetValue applies the
 * alert state, label texts and icon, and an alert opens the bubble. When the bubble is opened by
 * toggling outside alert mode, a random tip replaces the text. The notification is a coroutine
 * that plays an in clip, waits, then plays an out clip; a new message stops the running one first.
 */
using UnityEngine;
using System.Collections;

public class PenCaretakerController : MonoBehaviour
{
	public static PenCaretakerController i;
	
	public GameObject maleCaretaker;
	public GameObject femaleCaretaker;
	public GameObject[] caretakerNormal;
	public GameObject[] caretakerAlert;

	public GameObject descriptionBubble;
	public UILabel[] descriptionLabel;
	public UILabel[] descriptionActionLabel;
	public GameObject wordBubbleNormal;
	public GameObject wordBubbleAlert;
	
	public GameObject centerNotification;
	public GameObject maleCenter;
	public GameObject femaleCenter;
	public UILabel centerNotificationLabel;
	public float centerNotificationDisplayTime = 10f;

	public GameObject exclamationMark;
	public GameObject tutorialFinger;

	public GameObject icon_Tap;
	public GameObject icon_Buy;
	public GameObject icon_Repair;
	public GameObject icon_Tip;
	public GameObject icon_Medicine;
	public GameObject icon_Food;
	public GameObject icon_Soap;
	public GameObject icon_Misc;
	public GameObject icon_Joystick;
	public GameObject icon_Upgrade;
	public GameObject icon_Arcade;

	/// <summary>
	/// Each value matches one icon object, and SetIcon activates only that one.
	/// </summary>
	public enum CaretakerIconType
	{
		Tap,
		Buy,
		Repair,
		Tip,
		Medicine,
		Food,
		Soap,
		Misc,
		Joystick,
		Upgrade,
		Arcade
	}

	public string tipTitle;
	public string[] tips;
	
	/// <summary>
	/// Written only by SetAlertLevel; Update copies it to the exclamation mark every frame.
	/// </summary>
	bool highAlert;
	bool opened;

	/// <summary>
	/// True from the start of the notification coroutine until its out clip ends or it is closed
	/// early, so the stored handle is stopped only while running.
	/// </summary>
	bool centerNotificationActive;
	Coroutine centerNotificationRoutine;

	void Awake()
	{
		i = this;
	}

	void OnEnable()
	{
		// The static flag in PenModeController decides which of the two caretakers is visible.
		maleCaretaker.SetActive(PenModeController.maleCaretaker);
		femaleCaretaker.SetActive(!PenModeController.maleCaretaker);
		
		// Each enable starts with the bubble closed, but the alert state is left as it was.
		CloseDescription();
	}

	public void ToggleOpenClosed()
	{
		tutorialFinger.SetActive(false);
		
		if(opened) CloseDescription();
		else OpenDescription();
	}

	void Update()
	{
		exclamationMark.SetActive(highAlert);
	}

	void OpenDescription()
	{
		opened = true;
		
		// In alert mode the text from SetValue stays. Otherwise a random tip replaces it; the
		// integer Range excludes its upper bound, so the index stays inside the array.
		if(!highAlert) SetValue(LanguageDictionary.GetText(tipTitle), LanguageDictionary.GetText(tips[ UnityEngine.Random.Range(0, tips.Length) ]), false, CaretakerIconType.Tip, false);
		descriptionBubble.SetActive(true);
	}

	public void LowerAlert()
	{
		SetAlertLevel(false);
		CloseDescription();
	}

	public void SetCenterNotification(string _message)
	{
		// Stopping the earlier run lets a new message restart the in clip instead of two
		// coroutines driving the same Animation.
		if(centerNotificationActive) StopCoroutine(centerNotificationRoutine);
		centerNotificationRoutine = StartCoroutine(CenterNotificationAnimation(_message));
	}
	IEnumerator CenterNotificationAnimation(string _message)
	{
		centerNotificationActive = true;

		maleCenter.SetActive(PenModeController.maleCaretaker);
		femaleCenter.SetActive(!PenModeController.maleCaretaker);
		centerNotificationLabel.text = _message;

		Animation anim = centerNotification.GetComponent<Animation>();
		// Stop before Play restarts the in clip even if an out clip is still running.
		anim.Stop();
		anim.Play("Caretaker_Notification_In");
		while(anim.isPlaying) yield return null;

		// The message stays up for centerNotificationDisplayTime seconds (default 10) after the in
		// clip finishes.
		yield return new WaitForSeconds(centerNotificationDisplayTime);

		anim.Play("Caretaker_Notification_Out");
		while(anim.isPlaying) yield return null;

		centerNotificationActive = false;
	}

	public void CloseCenterNotificationEarly()
	{
		if(centerNotificationActive)
		{
			// Unlike the normal coroutine end, this starts the out clip and clears the flag
			// without waiting for the clip to finish.
			StopCoroutine(centerNotificationRoutine);
			Animation a = centerNotification.GetComponent<Animation>();
			a.Stop();
			a.Play("Caretaker_Notification_Out");
			centerNotificationActive = false;
		}
	}
	
	public void SetValue(string _description, string _descriptionAction, bool _highAlert, CaretakerIconType _iconType, bool _forceOpen = false)
	{
		SetAlertLevel( _highAlert );

		foreach(UILabel l in descriptionLabel)
		{
			l.text = _description;
		}
		foreach(UILabel j in descriptionActionLabel)
		{
			j.text = _descriptionAction;
		}
		
		SetIcon(_iconType);
		
		// In alert mode, OpenDescription keeps the new text. _forceOpen opens the bubble directly,
		// bypassing the tip replacement when not in alert mode.
		if(_highAlert) OpenDescription();
		if(_forceOpen)
		{
			opened = true;
			descriptionBubble.SetActive(true);
		}
	}
	
	void SetAlertLevel(bool _alert)
	{
		highAlert = _alert;
		foreach(GameObject a in caretakerAlert) a.SetActive( _alert );
		foreach(GameObject a in caretakerNormal) a.SetActive( !_alert );
		
		wordBubbleAlert.SetActive(_alert);
		wordBubbleNormal.SetActive(!_alert);
	}
	
	public void TapDescription()
	{
		CloseDescription();
	}
	
	public void CloseDescription()
	{
		opened = false;
		descriptionBubble.SetActive(false);
	}
	
	void SetIcon(CaretakerIconType _icon)
	{
		icon_Buy.SetActive( _icon == CaretakerIconType.Buy );
		icon_Repair.SetActive( _icon == CaretakerIconType.Repair );
		icon_Tap.SetActive( _icon == CaretakerIconType.Tap );
		icon_Tip.SetActive( _icon == CaretakerIconType.Tip );
		icon_Food.SetActive( _icon == CaretakerIconType.Food );
		icon_Soap.SetActive( _icon == CaretakerIconType.Soap );
		icon_Medicine.SetActive( _icon == CaretakerIconType.Medicine );
		icon_Misc.SetActive( _icon == CaretakerIconType.Misc );
		icon_Joystick.SetActive( _icon == CaretakerIconType.Joystick );
		icon_Upgrade.SetActive( _icon == CaretakerIconType.Upgrade );
		icon_Arcade.SetActive( _icon == CaretakerIconType.Arcade );
	}
}
