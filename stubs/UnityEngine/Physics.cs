// Stand-in for the game engine's physics: colliders as boxes in their object's space, raycasts
// against the enabled colliders of active objects, rigidbodies moved by velocity and gravity, and
// trigger enter/exit between overlapping colliders. No collision response: there is no solver here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		bool mEnabled = true;
		public bool enabled { get => mEnabled; set => mEnabled = value; }
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		/// <summary>
		/// Returns the shared material itself, where Unity's material gives this collider its own
		/// copy of a shared material.
		/// </summary>
		public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
		// The collider's box in its object's space.
		internal virtual Vector3 BoxCenter => Vector3.zero;
		internal virtual Vector3 BoxSize => Vector3.one;

		internal Bounds WorldBounds()
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 h = BoxSize / 2f;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = m.MultiplyPoint(BoxCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
			return new Bounds((min + max) / 2f, max - min);
		}

		/// <summary>Slab test of the ray against the box, in the object's space; the distance is in world units.</summary>
		internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = BoxCenter - BoxSize / 2f, max = BoxCenter + BoxSize / 2f;
			float tNear = float.MinValue, tFar = float.MaxValue;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tNear) { tNear = t1; axis = i; }
				tFar = Mathf.Min(tFar, t2);
				if (tNear > tFar) return false;
			}
			if (tFar < 0) return false;
			// A ray that starts inside the box counts as a hit at distance 0 here, whereas Unity's
			// raycasts do not detect a collider that contains their origin.
			float t = Mathf.Max(tNear, 0);
			Vector3 hitWorld = transform.localToWorldMatrix.MultiplyPoint(o + d * t);
			distance = Vector3.Distance(ray.origin, hitWorld);
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = d[axis] > 0 ? -1 : 1;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 BoxCenter => center;
		internal override Vector3 BoxSize => size;
		internal override void CopyFrom(Component source) { var b = (BoxCollider)source; center = b.center; size = b.size; isTrigger = b.isTrigger; }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 BoxCenter => center;
		/// <summary>
		/// The sphere is tested as the cube around it, so rays and overlaps near the cube's corners
		/// hit here that would miss the sphere Unity tests.
		/// </summary>
		internal override Vector3 BoxSize => Vector3.one * radius * 2f;
		internal override void CopyFrom(Component source) { var b = (SphereCollider)source; center = b.center; radius = b.radius; isTrigger = b.isTrigger; }
	}
	/// <summary>
	/// Keeps the base unit box around its object, where Unity tests the mesh itself.
	/// </summary>
	public class MeshCollider : Collider { public bool convex { get; set; } }

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2f;
		public Vector3 max => center + size / 2f;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius) => AddExplosionForce(force, explosionPosition, radius, 0f, ForceMode.Force);
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode = ForceMode.Force)
		{
			// The radius and falloff are from the true centre; upwardsModifier only lowers the
			// centre the direction is taken from, as the engine does.
			float dist = Vector3.Distance(position, explosionPosition);
			if (radius > 0 && dist > radius) return;
			float falloff = radius > 0 ? 1f - dist / radius : 1f;
			Vector3 d = position - explosionPosition + Vector3.up * upwardsModifier;
			AddForce((d.magnitude > 0 ? d.normalized : Vector3.up) * force * falloff, mode);
		}
		public void WakeUp() { }
		internal override void CopyFrom(Component source)
		{
			var r = (Rigidbody)source;
			velocity = r.velocity; mass = r.mass; drag = r.drag; useGravity = r.useGravity; isKinematic = r.isKinematic;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			ignored.Clear();
			touching.Clear();
		}

		static IEnumerable<Collider> Live()
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Collider c in go.components.OfType<Collider>())
						if (c.enabled && !c.destroyed) yield return c;
		}

		public static bool Raycast(Ray ray) => Raycast(ray, out _, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(new Ray(origin, direction));
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), maxDistance);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(new Ray(origin, direction), out hit);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(new Ray(origin, direction), out hit, maxDistance);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
		/// <summary>Every hit, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Intersect(ray, out float d, out Vector3 n) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
			}
			// Sorted by distance here; Unity gives RaycastAll results in no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		/// <summary>One physics step: bodies move by gravity and velocity, then triggers are told of overlaps.</summary>
		internal static void Simulate(float dt)
		{
			if (dt <= 0) return;
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToArray())
				{
					if (rb.isKinematic || rb.destroyed) continue;
					if (rb.useGravity) rb.velocity += gravity * dt;
					if (rb.drag > 0) rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
					// Only position moves: angularVelocity never turns the body here, unlike
					// Unity.
					rb.position += rb.velocity * dt;
				}

			Collider[] all = Live().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
					if (ignored.Contains((a, b)) || a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					// Overlap is tested between world-aligned boxes around the colliders, not
					// between their true shapes as in Unity.
					if (a.WorldBounds().Intersects(b.WorldBounds())) now.Add((a, b));
				}
			// Only enter and exit are sent; Unity also sends OnTriggerStay on every step that a
			// pair keeps overlapping.
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Tell(pair, "OnTriggerEnter");
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Tell(pair, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Tell((Collider a, Collider b) pair, string message)
		{
			if (pair.a && pair.a.gameObject.activeInHierarchy) Messages.Send(pair.a.gameObject, message, pair.b);
			if (pair.b && pair.b.gameObject.activeInHierarchy) Messages.Send(pair.b.gameObject, message, pair.a);
		}
	}
}
