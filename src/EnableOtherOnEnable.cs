/*
 * While this object is enabled, the target is kept active. When this object is disabled and
 * alsoDisableTargetOnDisable is set, the target is deactivated. A missing target only logs a
 * warning.
 */
using UnityEngine;

public class EnableOtherOnEnable : MonoBehaviour {

    public GameObject targetToEnable;
    public bool alsoDisableTargetOnDisable = true;

    void OnEnable()
    {
        if(targetToEnable == null)
        {
            Debug.LogWarning("Target is null for: " + gameObject.name);
            return;
        }
        targetToEnable.SetActive(true);
    }

    void OnDisable()
    {
        if (targetToEnable == null)
        {
            Debug.LogWarning("Target is null for: " + gameObject.name);
            return;
        }
        if (alsoDisableTargetOnDisable)
        {
            targetToEnable.SetActive(false);
        }
    }
}
