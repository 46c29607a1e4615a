// Stand-in for the game engine's legacy animation and audio: Animation with its clips and states
// (advanced by the frame loop, Once clips ending and queued ones starting, animation events sent as
// messages), AnimationCurve, AudioSource playing a clip for its length, AudioClip, and
// NavMeshAgent walking toward its destination.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();
		/// <summary>The clip's length in seconds; the host sets it, as the clip's curves would.</summary>
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events => clipEvents.ToArray();
		public void AddEvent(AnimationEvent e) => clipEvents.Add(e);
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public bool enabled { get => playing; set => playing = value; }
		public WrapMode wrapMode { get; set; }
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
		internal WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		internal List<string> queue = new List<string>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
		public AnimationClip GetClip(string name) => this[name]?.clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string name) => states.RemoveAll(s => s.name == name);

		public bool isPlaying => states.Any(s => s.playing);
		public bool IsPlaying(string name) => this[name]?.playing == true;

		public bool Play() => clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) Halt(s);
			queue.Clear();
			state.playing = true;
			return true;
		}
		public void CrossFade(string name) => Play(name);
		/// <summary>
		/// Both CrossFade overloads ignore fadeLength and switch at once through Play, with no
		/// blend. Unity instead fades the named state in, and others out, over fadeLength seconds,
		/// which is 0.3 seconds when it is not given.
		/// </summary>
		public void CrossFade(string name, float fadeLength) => Play(name);
		public void CrossFade(string name, float fadeLength, PlayMode mode) => Play(name, mode);

		public AnimationState PlayQueued(string name) => PlayQueued(name, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string name, QueueMode queue, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[name];
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(name, mode);
			else this.queue.Add(name);
			return state;
		}
		public AnimationState CrossFadeQueued(string name) => PlayQueued(name);
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
			=> PlayQueued(name, queue, mode);

		public void Stop() { foreach (AnimationState s in states) Halt(s); queue.Clear(); }
		public void Stop(string name) { if (this[name] != null) Halt(this[name]); }
		static void Halt(AnimationState s) { s.playing = false; s.time = 0; }

		internal override void EngineEnable(bool enabled)
		{
			if (enabled && playAutomatically && clip != null && !isPlaying) Play();
		}

		internal override void EngineUpdate(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing) continue;
				float before = s.time;
				s.time += dt * s.speed;
				if (s.clip != null)
					foreach (AnimationEvent e in s.clip.clipEvents)
						if (e.time > before && e.time <= s.time || before == 0 && e.time == 0 && dt > 0) SendEvent(e);
				// A state at a negative speed runs backwards and reaches its end at time 0.
				bool back = s.speed < 0;
				if ((back ? s.time > 0 : s.time < s.length) || s.length <= 0 || !s.playing) continue;
				switch (s.Wrap)
				{
					case WrapMode.Loop:
					// PingPong wraps the same way as Loop here, restarting from the start of the
					// clip each time it ends. In Unity, PingPong plays the clip forward and then
					// backward in turn.
					case WrapMode.PingPong: s.time = Mathf.Repeat(s.time, s.length); break;
					case WrapMode.ClampForever: s.time = back ? 0 : s.length; break;
					default: Halt(s); break;
				}
			}
			if (!isPlaying && queue.Count > 0)
			{
				string next = queue[0];
				queue.RemoveAt(0);
				if (this[next] != null) this[next].playing = true;
			}
		}

		void SendEvent(AnimationEvent e)
		{
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				var m = Messages.Find(mb.GetType(), e.functionName).FirstOrDefault();
				if (m == null) continue;
				var p = m.GetParameters();
				object arg = p.Length == 0 ? null
					: p[0].ParameterType == typeof(string) ? e.stringParameter
					: p[0].ParameterType == typeof(float) ? e.floatParameter
					: p[0].ParameterType == typeof(int) ? e.intParameter
					: p[0].ParameterType == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
				Engine.Guard(() => m.Invoke(mb, p.Length == 0 ? null : new[] { arg }));
			}
		}

		internal override void CopyFrom(Component source)
		{
			var a = (Animation)source;
			states = a.states.Select(s => new AnimationState { owner = this, name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer }).ToList();
			queue = new List<string>();
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length => keys.Length;
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float slope = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0;
			return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
		}

		/// <summary>Cubic Hermite between the keys, using their tangents; clamped outside them.</summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (t >= last.time) return last.value;
			int i = 0;
			while (keys[i + 1].time < t) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	public class AudioClip : Object
	{
		/// <summary>Host side: a clip of the given name and length in seconds.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every clip started on any source, in order: what a listener would have heard.</summary>
		public static readonly List<AudioClip> history = new List<AudioClip>();
		internal List<(AudioClip clip, float left)> oneShots = new List<(AudioClip, float)>();
		bool mainPlaying;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float time { get; set; }
		public bool isPlaying => mainPlaying || oneShots.Count > 0;

		public void Play()
		{
			if (clip == null) return;
			mainPlaying = true;
			time = 0;
			history.Add(clip);
		}
		/// <summary>
		/// The delay is ignored, so the clip starts in the same call. Unity's Play(ulong) starts
		/// the clip after the given number of samples, counted at a 44.1 kHz reference rate.
		/// </summary>
		public void Play(ulong delay) => Play();
		public void Stop() { mainPlaying = false; time = 0; oneShots.Clear(); }
		public void Pause() => mainPlaying = false;
		public void UnPause() => mainPlaying = clip != null;
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		/// <summary>
		/// volumeScale is dropped here. A one-shot only counts down the clip's length and is added
		/// to history. In Unity, it scales the one-shot's volume relative to the source's volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShots.Add((clip, clip.length));
			history.Add(clip);
		}

		internal override void EngineEnable(bool enabled)
		{
			if (enabled && playOnAwake && clip != null) Play();
			if (!enabled) mainPlaying = false;
		}
		internal override void EngineUpdate(float dt)
		{
			oneShots = oneShots.Select(o => (o.clip, o.left - dt * pitch)).Where(o => o.Item2 > 0).ToList();
			if (!mainPlaying || clip == null) return;
			time += dt * pitch;
			if (time < clip.length) return;
			if (loop) time %= Mathf.Max(clip.length, 1e-3f);
			else { mainPlaying = false; time = 0; }
		}
		internal override void CopyFrom(Component source) => oneShots = new List<(AudioClip, float)>();
	}

}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	/// <summary>Walks straight toward its destination at its speed while not stopped (no navigation mesh here).</summary>
	public class NavMeshAgent : Behaviour
	{
		Vector3 target;
		public bool hasPath { get; private set; }
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Always PathComplete, because the agent walks straight at its target through anything in
		/// the way. In Unity the status depends on the navigation mesh, and can be PathPartial or
		/// PathInvalid when the target cannot be reached.
		/// </summary>
		public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
		public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}
		public void Stop() => isStopped = true;
		public bool Warp(Vector3 position) { transform.position = position; hasPath = false; return true; }
		public void Move(Vector3 offset) => transform.position += offset;

		internal override void EngineUpdate(float dt)
		{
			if (!hasPath || isStopped) { velocity = Vector3.zero; return; }
			Vector3 to = target - transform.position;
			if (to.magnitude <= Mathf.Max(stoppingDistance, 1e-3f)) { velocity = Vector3.zero; return; }
			// The agent moves at its full speed from the first frame, and acceleration is never
			// read. Unity's agent instead speeds up and slows down at its acceleration rate, and
			// brakes as it nears the target.
			Vector3 step = Vector3.MoveTowards(transform.position, target, speed * dt) - transform.position;
			velocity = step / Mathf.Max(dt, 1e-6f);
			transform.position += step;
			if (new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(new Vector3(to.x, 0, to.z)), angularSpeed * dt);
		}
	}
}
