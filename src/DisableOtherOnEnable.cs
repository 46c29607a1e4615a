/*
 * While this object is enabled, the target is kept inactive. When this object is disabled and
 * alsoEnableTargetOnDisable is set, the target is reactivated. A missing target only logs a
 * warning.
 */
using UnityEngine;

public class DisableOtherOnEnable : MonoBehaviour {

    public GameObject targetToDisable;
    public bool alsoEnableTargetOnDisable = true;

    void OnEnable()
    {
        if(targetToDisable == null)
        {
            Debug.LogWarning("Target is null for: " + gameObject.name);
            return;
        }
        targetToDisable.SetActive(false);
    }

    void OnDisable()
    {
        if (targetToDisable == null)
        {
            Debug.LogWarning("Target is null for: " + gameObject.name);
            return;
        }
        if (alsoEnableTargetOnDisable)
        {
            targetToDisable.SetActive(true);
        }
    }
}
