/*
 * Adds direction to the local position every frame, so the speed depends on frame rate.
 */
using UnityEngine;

public class ConstantMove : MonoBehaviour {

    public Vector3 direction;

    private void Update()
    {
        transform.localPosition += direction;
    }
}
