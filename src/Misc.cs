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
	/// Puts an active copy of the template in the object's place (same name, parent and local
	/// position, rotation and scale) and destroys the object; gives the copy.
	/// </summary>
	public static GameObject ReplaceWith (this GameObject old, GameObject template) {
		GameObject fresh = Object.Instantiate(template) as GameObject;
		fresh.name = old.name;
		fresh.transform.parent = old.transform.parent;
		fresh.transform.localPosition = old.transform.localPosition;
		fresh.transform.localRotation = old.transform.localRotation;
		fresh.transform.localScale = old.transform.localScale;
		old.SetActive(false);
		Object.Destroy(old);
		fresh.SetActive(true);
		return fresh;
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
