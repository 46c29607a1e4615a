// Stand-in for the game engine's rendering side, which has no renderer here: Camera (rays and
// points between screen and world, from its field of view or orthographic size), Renderer and
// Material as data holders, Texture/Texture2D (sizes read from PNG data), Light, RenderSettings,
// ParticleSystem (playing state only), GUIText and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		/// <summary>
		/// Read-only and taken from the screen here, while Unity also lets a script set it.
		/// </summary>
		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

		public static Camera main => Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		/// <summary>
		/// Same as main here, whereas Unity's current is the camera being rendered at that moment.
		/// </summary>
		public static Camera current => main;

		// The point on the plane at the given distance in front of the camera, in camera space.
		Vector3 CameraSpace(Vector3 screen, float distance)
		{
			float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
			float halfH = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * halfH * aspect, ny * halfH, distance);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) return new Ray(transform.position + transform.rotation * CameraSpace(position, 0), transform.forward);
			return new Ray(transform.position, transform.rotation * CameraSpace(position, 1f));
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * CameraSpace(position, position.z);
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = orthographic ? orthographicSize : Mathf.Max(local.z, 1e-6f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((local.x / (halfH * aspect) + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Makes a shader for any name here, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.properties) properties[kv.Key] = kv.Value;
			renderQueue = source.renderQueue;
		}
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => Get("_MainTex_ST_offset", Vector2.zero); set => properties["_MainTex_ST_offset"] = value; }
		T Get<T>(string key, T fallback) => properties.TryGetValue(key, out object v) && v is T t ? t : fallback;
		public void SetFloat(string name, float value) => properties[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void SetInt(string name, int value) => properties[name] = (float)value;
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetColor(string name, Color value) => properties[name] = value;
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetTexture(string name, Texture value) => properties[name] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
	}

	public class Renderer : Component
	{
		Material[] mMaterials = { new Material((Shader)null) };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// The material here is the very one that sharedMaterial gives; Unity's material makes this
		/// renderer its own copy on first use.
		/// </summary>
		public Material material { get => mMaterials.FirstOrDefault(); set => mMaterials = new[] { value }; }
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => mMaterials; set => mMaterials = value ?? new Material[0]; }
		internal override void CopyFrom(Component source)
		{
			mMaterials = ((Renderer)source).mMaterials.Select(m => m != null ? new Material(m) : null).ToArray();
		}
	}
	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] encoded;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>A texture of the size that the PNG data's header gives (nothing is decoded further).</summary>
		internal static Texture2D FromImage(byte[] data, string name)
		{
			var t = new Texture2D(8, 8) { name = name };
			t.LoadImage(data);
			return t;
		}
		public bool LoadImage(byte[] data)
		{
			// Accepts only PNG data and reads just the size from its header, where Unity decodes
			// the pixels of PNG or JPG data.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			encoded = data;
			return true;
		}
		public void Apply() { }

		/// <summary>A blank (black) RGB PNG image of the given size.</summary>
		internal static byte[] BlankPng(int width, int height)
		{
			var raw = new byte[(width * 3 + 1) * height];
			var ms = new MemoryStream();
			void Chunk(string type, byte[] body)
			{
				byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
				ms.Write(BigEndian((uint)body.Length));
				ms.Write(t);
				ms.Write(body);
				ms.Write(BigEndian(Crc(t.Concat(body).ToArray())));
			}
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
			Chunk("IDAT", z.ToArray());
			Chunk("IEND", new byte[0]);
			return ms.ToArray();
		}
		static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		internal static void Reset()
		{
			fog = false;
			fogEndDistance = 300f;
		}
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public Material material { get; set; } = new Material((Shader)null);
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	/// <summary>Playing state and emission values only: no particles are simulated here.</summary>
	public class ParticleSystem : Component
	{
		float playTime;
		public bool isPlaying { get; private set; }
		public bool isStopped => !isPlaying;
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float gravityModifier { get; set; }
		public float time => playTime;

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			isPlaying = true;
			playTime = 0;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			isPlaying = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		/// <summary>
		/// Pauses only this system and leaves isStopped true; Unity's Pause also pauses children by
		/// default and keeps isStopped false.
		/// </summary>
		public void Pause() => isPlaying = false;
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { }
		IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

		internal override void EngineEnable(bool enabled)
		{
			if (enabled && playOnAwake) Play(false);
		}
		internal override void EngineUpdate(float dt)
		{
			if (!isPlaying) return;
			playTime += dt;
			if (!loop && playTime >= duration + startLifetime) isPlaying = false;
		}
	}
}
