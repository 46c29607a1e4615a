/*
 * Tells a BallScript when it enters or leaves this trigger, passing the hill's physics material,
 * and draws the area as a translucent cube gizmo.
 */
using UnityEngine;

public class HillTrigger : MonoBehaviour {
	public PhysicMaterial hillPhysXMat;
	public bool drawGizmos = true;
	public Color color = new Color(0.5f, 1.0f, 0.5f, 0.5f );
	public void OnDrawGizmos()
	{
		if ( drawGizmos )
		{
			Gizmos.color = color;
			// The cube stays axis-aligned; rotation only changes the size vector.
			Gizmos.DrawCube( this.transform.position, this.transform.rotation*this.transform.localScale );
		}
	}
	void OnTriggerEnter(Collider col)
	{
      BallScript ball = col.gameObject.GetComponent<BallScript>();
      if ( ball )
	  {
			ball.onHill(true, hillPhysXMat);
      }
	}
	void OnTriggerExit(Collider col)
	{	  
		BallScript ball = col.gameObject.GetComponent<BallScript>();
      if ( ball )
	  {
			ball.onHill(false, hillPhysXMat);
      }
	}
}
