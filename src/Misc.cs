using UnityEngine;

/// <summary>
/// Small helpers and extension methods.
/// </summary>
public static class Misc {

	public static bool isMobilePlatform () {
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// The vector with its x replaced.
	/// </summary>
	public static Vector3 WithX (this Vector3 v, float x) {
		v.x = x;
		return v;
	}

	/// <summary>
	/// The T on this transform or on its nearest parent that has one, else null.
	/// </summary>
	public static T GetComponentInParents<T> (this Transform t) where T : Component {
		for (Transform p = t; p != null; p = p.parent) {
			T found = p.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayerRecursively (this GameObject go, int layer) {
		go.layer = layer;
		foreach (Transform child in go.transform) {
			child.gameObject.SetLayerRecursively(layer);
		}
	}
}
