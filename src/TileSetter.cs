/*
 * Runs in edit mode as well as play mode, repositioning every Tile in the scene with this scale
 * each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileSetter : MonoBehaviour 
{
	public	Vector3			scale = new Vector3( 7.87375f, 1, 7.87375f);
	
	void Update () 
	{
		Tile[] tiles = (Tile[]) Object.FindObjectsOfType(typeof(Tile));
		for (int i = 0; i < tiles.Length; i++)
		{
			Debug.Log("setPos" + tiles[i] );
			tiles[i].setPositon( scale );
		}
	}
}
