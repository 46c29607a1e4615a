/*
 * Sweeps linePositioner between two markers and flips the scanline to face its direction of
 * travel.
 */
using UnityEngine;

public class PauseScanline : MonoBehaviour {
	
	public Transform ping_Line;
	public Transform pong_Line;
	public Transform linePositioner;
	public UITexture scanLine;
	
	public float lineSpeed = 5f;
	public float dotsSpeed = 1f;
	
	float lastY;
	
	// Update is called once per frame
	void Update () {
		
		// With lineSpeed 5, the fraction rises from 0 to 1 over five seconds and falls back over
		// the next five.
		linePositioner.transform.position = Vector3.Lerp(ping_Line.position, pong_Line.position, Mathf.PingPong(Time.time, lineSpeed)/lineSpeed);
		
		if (linePositioner.localPosition.y < lastY){
			scanLine.transform.rotation = Quaternion.identity;
		} else {
			scanLine.transform.rotation = Quaternion.Euler(0,0,180);
		}
		lastY = linePositioner.localPosition.y;
	
	}
}
