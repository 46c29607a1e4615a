// Stand-in for the game engine's player loop, played by the host (the start program or a test):
// it keeps the objects, runs the life cycle (Awake, OnEnable, Start, FixedUpdate, Update,
// coroutines, animation, LateUpdate, OnDisable, OnDestroy), destroys at the end of the frame and
// ends a scene when a level is loaded. Host-side calls: Reset, Scene, Step, Run, RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static int deferring;
		static string ownDataPath;
		internal static string pendingLevel;

		/// <summary>Exceptions that scripts threw; the engine logs them and goes on, as a player does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Raised after a level load has ended the scene, with the level's name: the host builds it.</summary>
		public static event Action<string> LevelLoaded;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time, repeat;
		}

		internal static void Register(GameObject go) => objects.Add(go);
		internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToArray();
		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();

		/// <summary>A fresh host: no objects, time at zero, a new (or the given) persistentDataPath.</summary>
		public static void Reset(string persistentDataPath = null)
		{
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			Errors.Clear();
			LevelLoaded = null;
			deferring = 0;
			pendingLevel = null;
			AsyncOperation.running.Clear();
			AudioSource.history.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Random.InitState(0);
			Physics.Reset();
			RenderSettings.Reset();
			// A folder of the engine's own is removed once a later reset leaves it.
			string dataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
			if (ownDataPath != null && ownDataPath != dataPath && Directory.Exists(ownDataPath)) Directory.Delete(ownDataPath, true);
			if (ownDataPath != dataPath) ownDataPath = persistentDataPath == null ? dataPath : null;
			Application.Reset(dataPath);
			PlayerPrefs.Load();
			Resources.registered.Clear();
			Handheld.moviesPlayed.Clear();
			FingerGestures.Reset();
			NGUIHost.Reset();
			Vuforia.VuforiaHost.Reset();
			Prime31.GoogleIAB.Reset();
			Everyplay.Reset();
		}

		/// <summary>
		/// Builds a scene as the engine loads one: objects made inside the block wake (Awake, OnEnable)
		/// only when it ends, after the host has set their fields as the inspector would.
		/// </summary>
		public static IDisposable Scene() { deferring++; return new SceneBlock(); }
		class SceneBlock : IDisposable
		{
			bool disposed;
			public void Dispose()
			{
				if (disposed) return;
				disposed = true;
				if (--deferring == 0)
					foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null)) Refresh(go);
			}
		}

		/// <summary>A prefab or other asset: a hierarchy that is never in the scene; Instantiate copies it in.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		/// <summary>Brings the life cycle of the object's hierarchy (or of one component) up to date.</summary>
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (deferring > 0 || go.destroyed) return;
			if (only != null) { Reconcile(only); return; }
			foreach (Transform t in go.transform.SelfAndDescendants())
				foreach (Component c in t.gameObject.components.ToArray()) Reconcile(c);
		}

		static void Reconcile(Component c)
		{
			if (c.destroyed || c.go == null) return;
			bool active = c.go.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
				c.EngineAwake();
			}
			bool enable = active && (!(c is Behaviour b) || b.enabled) && !c.destroyed;
			if (enable && !c.enabledCalled)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable");
				c.EngineEnable(true);
			}
			else if (!enable && c.enabledCalled)
			{
				c.enabledCalled = false;
				Call(c, "OnDisable");
				c.EngineEnable(false);
			}
			if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		static void Call(Component c, string message) => Messages.Call(c, message, null, false);

		internal static object Guard(Func<object> action)
		{
			try { return action(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Errors.Add(e);
				Debug.LogException(e);
				return null;
			}
		}
		internal static void Guard(Action action) => Guard(() => { action(); return null; });

		// ---- the frame loop ----

		/// <summary>Steps one frame of the given length (seconds of unscaled time).</summary>
		public static void Step(float dt = 1f / 60f)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			FingerGestures.Process();
			NGUIHost.Process();

			foreach (Behaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}

			foreach (Behaviour b in Live().Where(b => b.started)) Call(b, "FixedUpdate");
			Physics.Simulate(Time.deltaTime);
			ResumeCoroutines(Coroutine.Phase.Fixed);

			foreach (Behaviour b in Live().Where(b => b.started)) Call(b, "Update");
			RunInvokes();
			ResumeCoroutines(Coroutine.Phase.Update);
			foreach (Component c in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray())
				if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) Guard(() => c.EngineUpdate(Time.deltaTime));
			foreach (Behaviour b in Live().Where(b => b.started)) Call(b, "LateUpdate");

			EndOfFrame();
		}

		/// <summary>Steps frames of the given length for the given time.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / dt - 1e-4f));
			for (int i = 0; i < frames; i++) Step(dt);
		}

		/// <summary>Steps frames until the condition holds; false if it did not within the time given.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f, float dt = 1f / 60f)
		{
			for (float t = 0; t < maxSeconds; t += dt)
			{
				if (condition()) return true;
				Step(dt);
			}
			return condition();
		}

		/// <summary>A tap: the finger goes down at the point for one frame and comes up the next.</summary>
		public static void Tap(Vector2 position)
		{
			Input.PressMouse(position);
			Step();
			Input.ReleaseMouse();
			Step();
		}

		/// <summary>A drag from one point to another over the given number of frames, then the finger comes up.</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 5)
		{
			Input.PressMouse(from);
			Step();
			for (int i = 1; i <= frames; i++)
			{
				Input.MoveMouse(Vector2.Lerp(from, to, (float)i / frames));
				Step();
			}
			Input.ReleaseMouse();
			Step();
		}

		static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && b.enabled && !b.destroyed && b.go.activeInHierarchy) yield return b;
		}

		static void ResumeCoroutines(Coroutine.Phase phase)
		{
			foreach (GameObject go in SceneObjects())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
					foreach (Coroutine co in mb.routines.ToArray())
						if (co.Ready(phase) && mb.gameObject.activeInHierarchy) co.Advance();
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
			=> invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour target, string method)
			=> invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour target, string method)
			=> invokes.Any(i => i.target == target && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.target == null) { invokes.Remove(i); continue; }
				if (i.time > Time.time || !i.target.gameObject.activeInHierarchy) continue;
				if (i.repeat >= 0) i.time += Mathf.Max(i.repeat, 1e-3f); else invokes.Remove(i);
				Messages.Call(i.target, i.method, null, false);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

		static void EndOfFrame()
		{
			foreach (var p in pendingDestroy.ToArray())
			{
				if (p.time > Time.time) continue;
				pendingDestroy.Remove(p);
				if (p.obj) DestroyNow(p.obj);
			}
			foreach (AsyncOperation op in AsyncOperation.running.ToArray()) op.Tick();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
				Application.loadedLevelName = level;
				Time.levelLoadTime = Time.time;
				Debug.Log("Loaded level " + level);
				LevelLoaded?.Invoke(level);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse())
				{
					foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
					t.gameObject.destroyed = true;
				}
				go.transform.mParent?.children.Remove(go.transform);
				go.transform.mParent = null;
				objects.RemoveAll(g => g.destroyed);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.go?.RemoveComponent(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); c.EngineEnable(false); }
			if (c.awoken) Call(c, "OnDestroy");
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
			c.destroyed = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad => time - levelLoadTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = levelLoadTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}
}
