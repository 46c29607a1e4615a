// Stand-in for the iTween tween kit: a component on the tweened object that moves, scales or
// runs a value from one end to the other over its time, with its ease; the frame loop advances it
// and it removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeInQuad, easeOutQuad, easeInOutQuad, easeInOutSine }

	enum Kind { Move, Scale, Value }
	Kind kind;
	Hashtable args;
	float time = 1f, delay, elapsed;
	bool isLocal, begun;
	/// <summary>
	/// The ease used when none is given is easeInOutQuad here, while iTween's own default is
	/// easeOutExpo.
	/// </summary>
	EaseType ease = EaseType.easeInOutQuad;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
	public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
	public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, Kind.Value, args);

	public static void Stop()
	{
		foreach (iTween t in FindObjectsOfType<iTween>()) Destroy(t);
	}
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) Destroy(t);
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		args = Hash(Flatten(args));
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		if (args["time"] != null) t.time = Convert.ToSingle(args["time"]);
		if (args["delay"] != null) t.delay = Convert.ToSingle(args["delay"]);
		if (args["islocal"] != null) t.isLocal = (bool)args["islocal"];
		if (args["easetype"] is EaseType e) t.ease = e;
		else if (args["easetype"] is string s) Enum.TryParse(s, out t.ease);
		if (kind == Kind.Value) { t.from = ToVector(args["from"]); t.to = ToVector(args["to"]); }
	}
	static object[] Flatten(Hashtable h)
	{
		var list = new ArrayList();
		foreach (DictionaryEntry kv in h) { list.Add(kv.Key); list.Add(kv.Value); }
		return list.ToArray();
	}
	static Vector3 ToVector(object v) => v is Vector3 vec ? vec : new Vector3(Convert.ToSingle(v), 0, 0);

	void Begin()
	{
		begun = true;
		if (kind == Kind.Move)
		{
			from = isLocal ? transform.localPosition : transform.position;
			object p = args["position"];
			to = p is Transform tr ? (isLocal ? tr.localPosition : tr.position) : (Vector3)p;
		}
		else if (kind == Kind.Scale)
		{
			from = transform.localScale;
			object s = args["scale"];
			to = s is Transform tr ? tr.localScale : (Vector3)s;
		}
	}

	void Update()
	{
		if (delay > 0) { delay -= Time.deltaTime; return; }
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Vector3.LerpUnclamped(from, to, Ease(ease, t)));
		if (t < 1f) return;
		if (args["oncomplete"] is string done)
			((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(done, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	void Apply(Vector3 v)
	{
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) transform.localPosition = v; else transform.position = v;
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
			default:
				// onupdate is sent only by value tweens, and only the x component goes out, as a
				// float. iTween also calls onupdate for move and scale tweens, and its ValueTo
				// passes the value in its own type.
				if (args["onupdate"] is string update)
					((args["onupdatetarget"] as GameObject) ?? gameObject).SendMessage(update, v.x, SendMessageOptions.DontRequireReceiver);
				break;
		}
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			default: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		}
	}
}
