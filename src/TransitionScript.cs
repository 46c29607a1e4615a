/*
 * Holds a scene index, 73 by default, editable in the inspector.
 */
using UnityEngine;

public class TransitionScript : MonoBehaviour {
	
	public int sceneIndex = 73;
	
}
