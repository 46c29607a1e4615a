using UnityEngine;

/// <summary>
/// Marks a creature that VRModeInput can outline; the outline goes on every material of the
/// renderers under this object.
/// </summary>
public class VRDinoColliders : MonoBehaviour {

	/// <summary>
	/// Set by VRModeInput, true while the tap-me markers are hidden. SetOutline does not read it.
	/// </summary>
	[HideInInspector] public bool overrideOutline;

	public void SetOutline (float width) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
			foreach (Material m in r.materials) {
				m.SetFloat("_Outline", width);
			}
		}
	}
}
