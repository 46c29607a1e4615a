/*
 * On start, gives the default clip a random speed from 0.7 to 1.4 and a random starting point, so
 * copies do not play in step.
 */
using UnityEngine;

public class StartRandomPosition : MonoBehaviour
{
    private void Start()
    {
        this.gameObject.GetComponent< Animation >()[ this.gameObject.GetComponent< Animation >().clip.name ].speed = Random.Range( 0.7f, 1.4f );
        // normalizedTime 0 is the clip start and 1 its end.
        this.gameObject.GetComponent< Animation >()[ this.gameObject.GetComponent< Animation >().clip.name ].normalizedTime = Random.Range( 0.0f, 1.0f );
    }
}
