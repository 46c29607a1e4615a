using System;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Gives each test a fresh host: no objects, time at zero, a new persistentDataPath; the
	/// translations are read first, as the loading scene does before any other.
	/// </summary>
	public abstract class HostTest : IDisposable
	{
		protected HostTest()
		{
			Debug.quiet = true;
			Engine.RunUntil(() => LanguageDictionary.isReady);
			Engine.Reset();
		}

		public void Dispose() => Engine.Reset();

		/// <summary>A new object, under the parent when one is given.</summary>
		protected static GameObject Make(string name, GameObject parent = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>A collider at the point, so a tap through the camera there hits it.</summary>
		protected static GameObject Tappable(string name, Vector3 position, GameObject parent = null)
		{
			GameObject go = Make(name, parent);
			go.transform.position = position;
			go.AddComponent<BoxCollider>();
			return go;
		}

		/// <summary>The UI camera (NGUI's), far from the world so its taps only hit what stands before it.</summary>
		protected static Camera UICam()
		{
			GameObject go = Make("UI Camera");
			go.transform.position = new Vector3(1000, 0, -10);
			go.AddComponent<UICamera>();
			return go.AddComponent<Camera>();
		}

		/// <summary>The scene's main camera at the origin, looking along +z.</summary>
		protected static Camera MainCam()
		{
			GameObject go = Make("Main Camera");
			go.tag = "MainCamera";
			return go.AddComponent<Camera>();
		}

		/// <summary>The screen point under which a world point lies, seen from the camera.</summary>
		protected static Vector2 ScreenOf(Camera cam, Vector3 world) => cam.WorldToScreenPoint(world);
	}
}
