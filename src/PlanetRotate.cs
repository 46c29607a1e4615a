using UnityEngine;

public class PlanetRotate : MonoBehaviour {

    public Vector3 rotateAmount;
    public bool isLocal = true;
	
	// Update is called once per frame
	void Update ()
    {
        // rotateAmount is in degrees per second; deltaTime keeps the speed independent of frame
        // rate.
        transform.Rotate(rotateAmount * Time.deltaTime, isLocal ? Space.Self : Space.World);
	}
}
