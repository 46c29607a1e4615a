/*
 * Sets global fog to fogOnEnable while enabled, and to its opposite when disabled.
 */
using UnityEngine;

public class EnableFogWithObject : MonoBehaviour {
    public bool fogOnEnable;

    void OnEnable() {
        RenderSettings.fog = fogOnEnable;
    }

    void OnDisable() {
        RenderSettings.fog = !fogOnEnable;
    }
}
