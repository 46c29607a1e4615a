/*
 * The joystick moves a creature within the rectangle between the viewer's corner markers,
 * shrinking and slowing it as it rises. ActivateJoystickCreature must set the viewer before Update
 * runs.
 */
using UnityEngine;

public class ViewerJoystickCreature : MonoBehaviour {

	Animation creatureAnim;
	Viewer viewer;

	public string moveAnim = "Move_01";
	public string idleAnim = "Idle";
	
	public float minScale = 0.25f;
	public float maxScale = 1f;
	
	public float minSpeed = 1f;
	public float maxSpeed = 5f;
	
	void Awake(){
		creatureAnim = transform.GetChild(0).GetComponent<Animation>();
	}
	
	public void ActivateJoystickCreature(Viewer _viewer){
		viewer = _viewer;
	}
	
	// Update is called once per frame
	void Update () {
		
		float yLength = viewer.joystickCreatureTopRight.localPosition.y;
		float yBase = transform.parent.localPosition.y;
		float negativeAdjustAmt = (yBase > 0) ? yLength + yBase : yLength - Mathf.Abs(yBase); 
		// Both branches give yLength + yBase, so t runs from 0 at -yLength to 1 at yLength. For
		// example, yLength 100 and yBase 50 give t 0.75, scale 0.4375 and speed 1.25.
		float t = negativeAdjustAmt / (yLength * 2f); 
		
		transform.localScale = (Vector3.one) * Mathf.Lerp(minScale, maxScale, 1 - t);
		
		Vector3 pos = transform.parent.localPosition;
		
		float spd = Mathf.Lerp(minSpeed, maxSpeed, Mathf.Pow(1 - t, 2));
		
		pos.y += Joystick.dPadDirection.y * spd;
		pos.x += Joystick.dPadDirection.x * spd;
		
		pos.x = Mathf.Clamp(pos.x, viewer.joystickCreatureBottomLeft.localPosition.x, viewer.joystickCreatureTopRight.localPosition.x);
		pos.y = Mathf.Clamp(pos.y, viewer.joystickCreatureBottomLeft.localPosition.y, viewer.joystickCreatureTopRight.localPosition.y);
		
		transform.parent.localPosition = pos;
		
		if (Joystick.inUse){
		
			transform.parent.rotation = Quaternion.Euler((Joystick.dPadDirection.y > 0f) ? -30f : 0f, 0f, 0f);
			
			// Atan2(x, y) measures yaw from straight up, so pushing right, (1,0), gives 90
			// degrees.
			float zRot = Mathf.Atan2(Joystick.dPadDirection.x, Joystick.dPadDirection.y) * Mathf.Rad2Deg;
			transform.parent.Rotate(Vector3.up, zRot);	
		}
		
		string anim = (Joystick.inUse) ? moveAnim : idleAnim;
		// Cross-fading only when the clip is not already playing keeps it from restarting every
		// frame.
		if (!creatureAnim.IsPlaying(anim)){
			creatureAnim.CrossFade(anim);
		}
	}
}
