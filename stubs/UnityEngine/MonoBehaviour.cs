// Stand-in for the game engine's MonoBehaviour: coroutines (with the engine's yield instructions)
// and Invoke/InvokeRepeating. The frame loop in Engine.cs resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName).FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1))
				?? Messages.Find(GetType(), methodName).FirstOrDefault();
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(routine, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			routines.Add(co);
			co.Advance();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.Where(c => c.root == routine).ToArray()) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.Where(c => c.methodName == methodName).ToArray()) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A running coroutine: a stack of nested routines and what the innermost waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed }
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		int yieldFrame;
		float resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}

		internal bool Ready(Phase phase)
		{
			if (done) return false;
			switch (waitFor)
			{
				case WaitForFixedUpdate _: return phase == Phase.Fixed && Time.frameCount > yieldFrame;
				case WaitForSeconds _: return phase == Phase.Update && Time.time >= resumeTime && Time.frameCount > yieldFrame;
				case Coroutine c: return phase == Phase.Update && c.done;
				case AsyncOperation a: return phase == Phase.Update && a.isDone;
				case WWW w: return phase == Phase.Update && w.isDone;
				default: return phase == Phase.Update && Time.frameCount > yieldFrame;
			}
		}

		/// <summary>Runs the routine on to its next yield.</summary>
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more = false;
				Engine.Guard(() => more = top.MoveNext());
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}
	}
}
