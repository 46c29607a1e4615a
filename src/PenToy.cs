/*
 * Stops the toy and puts it back at its starting local position once it strays more than 25 units
 * from its parent.
 */
using UnityEngine;

public class PenToy : MonoBehaviour
{

    Vector3 startPos;

    void Awake()
    {
        startPos = transform.localPosition;
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, transform.parent.position) > 25f)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;

            transform.localPosition = startPos;
        }

    }
}
