// Stand-in for the game engine's runtime services: Application (levels, paths, platform),
// PlayerPrefs (kept on disk), Resources (what the host registers), AsyncOperation, WWW (files read
// from disk, other addresses fetched for real), Input and Screen (set by the host), SystemInfo,
// Random (seedable), Debug, Handheld, ScreenCapture, LayerMask, and the attributes and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		/// <summary>
		/// Fixed to Android here, whatever the host runs on, where Unity reports the actual
		/// platform.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isMobilePlatform => true;
		public static bool isPlaying => true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; private set; }
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>"Assets" under the build folder, as the editor gives it for the project.</summary>
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static int loadedLevel { get; internal set; }
		/// <summary>The addresses OpenURL was asked to open (there is no browser here).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		internal static void Reset(string dataFolder)
		{
			Directory.CreateDirectory(dataFolder);
			persistentDataPath = dataFolder;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = string.Empty;
			loadedLevel = 0;
			openedURLs.Clear();
		}

		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		/// <summary>
		/// Sets loadedLevel at once, before the level loads, whereas Unity changes it only once the
		/// new level is loaded.
		/// </summary>
		public static void LoadLevel(int index) { loadedLevel = index; Engine.pendingLevel = index.ToString(); }
		public static AsyncOperation LoadLevelAsync(string name) => new AsyncOperation(3, () => Engine.pendingLevel = name);
		public static AsyncOperation LoadLevelAsync(int index) => new AsyncOperation(3, () => LoadLevel(index));
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("OpenURL " + url);
		}
	}

	/// <summary>An operation that finishes over a few frames, then runs what it was for.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal static readonly List<AsyncOperation> running = new List<AsyncOperation>();
		readonly int frames;
		int elapsed;
		readonly Action onDone;
		public bool isDone { get; private set; }
		public float progress => isDone ? 1f : 0.9f * elapsed / frames;

		internal AsyncOperation(int frames, Action onDone)
		{
			this.frames = frames;
			this.onDone = onDone;
			running.Add(this);
		}
		internal void Tick()
		{
			if (++elapsed < frames) return;
			isDone = true;
			running.Remove(this);
			onDone?.Invoke();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly string path;
		readonly Type type;
		internal ResourceRequest(string path, Type type) : base(1, null) { this.path = path; this.type = type; }
		public Object asset => isDone ? Resources.Load(path, type) : null;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Host side: puts an asset (a prefab from Engine.Prefab, a texture, a clip) at a Resources path.</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) go.isAsset = true;
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
			registered[path] = asset;
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
			=> registered.TryGetValue(path, out Object o) && o && type.IsInstanceOfType(o) ? o : null;
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(path, typeof(T));
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(1, null);
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value ?? string.Empty;
		public static void DeleteAll() => values.Clear();

		/// <summary>Writes the preferences to a file in persistentDataPath, one "type key value" line each.</summary>
		public static void Save()
		{
			File.WriteAllLines(FilePath, values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
				+ Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>Reads back what Save wrote, as the engine does when the app starts.</summary>
		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), text = Unescape(f[2]);
				values[key] = f[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
					: f[0] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<byte[]> download;
		// A local read is done from the frame after the one that made it; a script that blocks on it
		// within that frame sees it done once a device's read would be (10 ms).
		readonly int frameMade = Time.frameCount;
		readonly System.Diagnostics.Stopwatch sinceMade = System.Diagnostics.Stopwatch.StartNew();
		byte[] data;
		string failure;
		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			bool local = url.StartsWith("file://") || !url.Contains("://");
			if (local)
			{
				string path = url.StartsWith("file://") ? url.Substring(7) : url;
				if (File.Exists(path)) data = File.ReadAllBytes(path);
				else failure = "Couldn't open file " + path;
			}
			else download = http.GetByteArrayAsync(url);
		}

		public bool isDone => download == null ? Time.frameCount > frameMade || sinceMade.ElapsedMilliseconds >= 10 : download.IsCompleted;
		public float progress => isDone ? 1f : 0f;
		public string error
		{
			get
			{
				if (failure == null && download != null && download.IsCompleted && download.Status != TaskStatus.RanToCompletion)
					failure = download.Exception?.GetBaseException().Message ?? "Request cancelled";
				return failure;
			}
		}
		public byte[] bytes
		{
			get
			{
				if (data == null && download != null && download.Status == TaskStatus.RanToCompletion) data = download.Result;
				return data ?? new byte[0];
			}
		}
		public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public Texture2D texture => Texture2D.FromImage(bytes, Path.GetFileNameWithoutExtension(url));
		public void Dispose() { }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+");
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>What the device's gyroscope reads; set by the host.</summary>
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	public static class Input
	{
		static bool held, heldNow, heldBefore;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		internal static void Reset()
		{
			held = heldNow = heldBefore = false;
			keys.Clear();
			keysNow.Clear();
			keysBefore.Clear();
			mousePosition = Vector3.zero;
			gyro = new Gyroscope();
		}
		// What the host set since the last frame becomes this frame's input.
		internal static void BeginFrame()
		{
			heldBefore = heldNow;
			heldNow = held;
			keysBefore.Clear();
			keysBefore.UnionWith(keysNow);
			keysNow.Clear();
			keysNow.UnionWith(keys);
		}

		// Host side: the finger or mouse and the keys, as the device reports them.
		public static void MoveMouse(Vector2 position) => mousePosition = new Vector3(position.x, position.y, 0);
		public static void PressMouse(Vector2 position) { MoveMouse(position); held = true; }
		public static void ReleaseMouse() => held = false;
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void ReleaseKey(KeyCode key) => keys.Remove(key);

		/// <summary>
		/// Only button 0 is tracked, so other buttons always read false here; Unity also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && heldNow;
		public static bool GetMouseButtonDown(int button) => button == 0 && heldNow && !heldBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !heldNow && heldBefore;
		public static bool GetKey(KeyCode key) => keysNow.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key) && !keysBefore.Contains(key);
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			orientation = ScreenOrientation.LandscapeLeft;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SystemInfo
	{
		/// <summary>Whether the device has a gyroscope; set by the host.</summary>
		public static bool supportsGyroscope { get; set; } = true;
		public static string deviceModel => Environment.OSVersion.Platform + " " + Environment.MachineName;
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string deviceUniqueIdentifier => Environment.MachineName.GetHashCode().ToString("x8");
		/// <summary>
		/// Fixed values here (as for the vendor, its ID and the memory size), where Unity reports
		/// the device's graphics hardware.
		/// </summary>
		public static string graphicsDeviceName => "none";
		public static string graphicsDeviceVendor => "none";
		public static int graphicsDeviceVendorID => 0;
		public static int graphicsMemorySize => 0;
		public static int maxTextureSize => 4096;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	public static class Random
	{
		/// <summary>
		/// Starts from seed 0, so each run gives the same numbers unless InitState is called; Unity
		/// seeds randomly at startup.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// Always below 1, since NextDouble never returns 1, while Unity's value can be 1.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		/// <summary>
		/// Excludes max, whereas Unity's float Range can return max itself; for min 2 and max 4
		/// this gives values in [2, 4).
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Debug
	{
		/// <summary>Set by the host to keep the console quiet.</summary>
		public static bool quiet;
		public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) { if (!quiet) Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) { if (!quiet) Console.Error.WriteLine("Exception: " + e); }
	}

	public static class Handheld
	{
		/// <summary>The movies asked for; there is no player here.</summary>
		public static readonly List<string> moviesPlayed = new List<string>();
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode)
		{
			moviesPlayed.Add(path);
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
		public static bool PlayFullScreenMovie(string path) => PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);
	}

	public static class ScreenCapture
	{
		/// <summary>Writes a blank image of the screen's size: there is no renderer here.</summary>
		public static void CaptureScreenshot(string path)
		{
			if (!Path.IsPathRooted(path)) path = Path.Combine(Application.persistentDataPath, path);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Written at once, where Unity writes the screenshot at the end of the frame.
			File.WriteAllBytes(path, Texture2D.BlankPng(Screen.width, Screen.height));
		}
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>
		/// Knows only the built-in layer names, so any other name gives -1 here, unlike Unity,
		/// which also finds layers named in the project.
		/// </summary>
		public static int NameToLayer(string name) => Array.IndexOf(builtIn, name);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// Ignores min and max, which Unity's RangeAttribute keeps in public fields; the header and
	/// tooltip attributes likewise drop their text.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
	}
}

namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal static class Namespace { } }
namespace UnityEngine.Assertions { internal static class Namespace { } }
namespace UnityEngine.Experimental.UIElements { internal static class Namespace { } }
