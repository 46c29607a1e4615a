/*
 * During gizmo drawing, moves this object onto the Hole-tagged object and draws a sphere of the
 * given size there, red if no Hole is found.
 */
using UnityEngine;

public class GizmoDrawHole : MonoBehaviour {

	public bool drawGizmo = true;
	public Color color = new Color( 0.5f, 0.5f, 1.0f, 0.5f );
	public float size = 2.0f;
	public void OnDrawGizmos()
	{
		GameObject hole = GameObject.FindWithTag( "Hole" );
		if ( hole )
		{
			this.transform.position = hole.transform.position;
		}
		if ( drawGizmo )
		{
			if ( hole )
			{
				Gizmos.color = color;
			}
			else
			{
				Gizmos.color = Color.red;
			}
			Gizmos.DrawSphere( this.transform.position, size );
		}
	}
}
