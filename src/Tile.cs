/*
 * Places a tile at its integer grid coordinates multiplied by a per-axis scale, skipped when inUse
 * is false.
 */
using UnityEngine;

public class Tile : MonoBehaviour 
{
	public int		tileX;
	public int		tileY;
	public int		tileZ;
	
	public bool		inUse = true;
	
	public void	setPositon( Vector3 scale )
	{
		if ( inUse )
		{
			Vector3	pos = Vector3.zero;
			pos.x = scale.x * tileX;
			pos.y = scale.y * tileY;
			pos.z = scale.z * tileZ;
			transform.position = pos;
		}
	}
}
