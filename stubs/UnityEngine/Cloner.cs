// Stand-in for the game engine's Instantiate: a deep copy of a hierarchy. Serialized fields are
// copied (public or [SerializeField] ones of the game's scripts; all state of the engine's own
// components), and references to objects inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		internal static GameObject CloneHierarchy(GameObject source, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject root;
			using (Engine.Scene())
			{
				root = CloneNode(source.transform, map, pairs).gameObject;
				foreach (var (from, to) in pairs) CopyState(from, to, map);
				root.transform.SetParent(parent, false);
				if (parent == null)
				{
					root.transform.position = source.transform.position;
					root.transform.rotation = source.transform.rotation;
				}
				root.name = source.name + "(Clone)";
			}
			return root;
		}

		static Transform CloneNode(Transform source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject from = source.gameObject;
			var copy = new GameObject(from.name) { tag = from.tag, layer = from.layer, isStatic = from.isStatic };
			copy.selfActive = from.selfActive;
			map[from] = copy;
			map[source] = copy.transform;
			copy.transform.CopyFrom(source);
			foreach (Component c in from.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (Transform child in source.children.ToArray())
				CloneNode(child, map, pairs).SetParent(copy.transform, false);
			return copy.transform;
		}

		static void CopyState(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
			if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
			if (from is Collider col) ((Collider)to).enabled = col.enabled;
			to.CopyFrom(from);
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				// A null field stays null in the copy here. Unity's serializer, when it
				// instantiates, gives a null field of a serializable class, array or list a new
				// empty instance instead.
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
					return arr;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var l = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) l.Add(Copy(item, map, depth + 1));
					return l;
			}
			Type type = value.GetType();
			if (type.IsValueType || depth > 8 || !type.IsSerializable || type.Namespace == "System" || typeof(Delegate).IsAssignableFrom(type)) return value;
			// A serializable class of the game's: copied member by member, as the engine serializes it.
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
			return copy;
		}

		internal static Object CloneAsset(Object original)
		{
			switch (original)
			{
				case Material m: return new Material(m) { name = m.name + "(Clone)" };
				default:
					Object copy = original.ShallowCopy();
					copy.name = original.name + "(Clone)";
					return copy;
			}
		}
	}
}
