/*
 * On Start, gives every child mesh a convex collider and a rigidbody, stops the pieces colliding
 * with one another, and pushes them apart with an explosion impulse from this position.
 */
using UnityEngine;

public class ShatterMaker : MonoBehaviour {
	
	void Start()
	{
		MeshRenderer[] mRends = GetComponentsInChildren<MeshRenderer>();
		
		foreach(MeshRenderer m in mRends)
		{
			m.gameObject.AddComponent<MeshCollider>().convex = true;
			m.gameObject.AddComponent<Rigidbody>();
		}
		
		foreach(MeshRenderer m in mRends)
		{
			foreach(MeshRenderer n in mRends)
			{
				Physics.IgnoreCollision(m.GetComponent<Collider>(), n.GetComponent<Collider>());
			}

			// Force 100, radius 15, upwards modifier 15, applied as an impulse.
			m.GetComponent<Rigidbody>().AddExplosionForce(100f, transform.position, 15f, 15f, ForceMode.Impulse);
		}
	}
}
