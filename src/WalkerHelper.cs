/*
 * Every LateUpdate, in the editor too, snaps the object onto the surface below it, tilts it to the
 * surface normal and then turns it yRot degrees about its new up axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WalkerHelper : MonoBehaviour
{
    RaycastHit rInfo;
    public float yRot = 0.0f;

    void LateUpdate()
    {
        // The ray starts 100 units above, so it still finds the surface when the object sits below
        // it.
        if( Physics.Raycast( new Ray( transform.position + Vector3.up * 100.0f, Vector3.down * 200.0f ), out rInfo ) )
        {
            transform.position = rInfo.point;
            transform.up = rInfo.normal;
            // Rotate works in local space by default, so the turn is about the surface-aligned up
            // axis.
            transform.Rotate( Vector3.up * yRot );
        }
    }
}
