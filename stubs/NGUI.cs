// Stand-in for the NGUI UI kit: widgets as data holders (UIWidget, UILabel, UISprite, UITexture,
// UIPanel, UIRoot, UIGrid, UIScrollView), UIProgressBar/UISlider and UIToggle with their change
// callbacks and static `current`, UIButton with its click callbacks, EventDelegate (the callbacks the
// inspector wires), NGUITools.PlaySound and UICamera. A tap (mouse down and up over the same
// collider, raycast from the UI camera) sends OnClick to the object hit, as NGUI does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback callback;
	public EventDelegate(Callback call) { callback = call; }
	/// <summary>A method of a script, called by name as the inspector wires it.</summary>
	public EventDelegate(MonoBehaviour target, string methodName) { callback = () => Messages.Call(target, methodName, null, false); }
	public void Execute() => callback();
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public float alpha { get => color.a; set { Color c = color; c.a = value; color = c; } }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
	public float fillAmount { get; set; } = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIPanel : MonoBehaviour
{
	public float alpha { get; set; } = 1f;
	public int depth { get; set; }
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight { get; set; } = 720;
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow { get; set; }
	public void Reposition() => repositionNow = false;
	void LateUpdate() { if (repositionNow) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIProgressBar : UIWidget
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;
	public float value
	{
		get => mValue;
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIToggle : UIWidget
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int group;
	public bool startsActive;
	public bool instantTween;
	public bool optionCanBeNone;
	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted;

	/// <summary>Before Start, setting the value sets startsActive, as NGUI does.</summary>
	public bool value
	{
		get => mStarted ? mIsActive : startsActive;
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		if (state && group != 0)
			foreach (UIToggle t in FindObjectsOfType<UIToggle>())
				if (t != this && t.group == group && t.mStarted) t.Set(false);
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIButton : UIWidget
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled { get => enabled; set => enabled = value; }

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}

public static class NGUITools
{
	/// <summary>Plays the clip once on the sound source under the UI camera (or the main one); a null clip is ignored.</summary>
	public static AudioSource PlaySound(AudioClip clip) => PlaySound(clip, 1f, 1f);
	public static AudioSource PlaySound(AudioClip clip, float volume) => PlaySound(clip, volume, 1f);
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null) return null;
		GameObject host = GameObject.Find("NGUI Sound") ?? new GameObject("NGUI Sound");
		AudioSource source = host.GetComponent<AudioSource>() ?? host.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

/// <summary>Sends NGUI's events: the camera whose colliders take taps.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera mainCamera
	{
		get
		{
			UICamera ui = FindObjectsOfType<UICamera>().FirstOrDefault();
			return ui != null ? ui.GetComponent<Camera>() : null;
		}
	}
}

/// <summary>The frame loop's part of NGUI: a tap over the same collider becomes OnClick.</summary>
static class NGUIHost
{
	static GameObject pressed;

	internal static void Reset()
	{
		pressed = null;
		UIButton.current = null;
		UIToggle.current = null;
		UIProgressBar.current = null;
	}

	static GameObject HitUnderMouse()
	{
		Camera cam = UICamera.mainCamera;
		if (cam == null || !cam.enabled) return null;
		return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
	}

	internal static void Process()
	{
		if (Input.GetMouseButtonDown(0)) pressed = HitUnderMouse();
		if (!Input.GetMouseButtonUp(0)) return;
		GameObject released = HitUnderMouse();
		if (released != null && released == pressed) released.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		pressed = null;
	}
}
