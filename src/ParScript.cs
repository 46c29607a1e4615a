/*
 * Stores an inspector-editable par value, two strokes by default.
 */
using UnityEngine;

public class ParScript : MonoBehaviour {
	public int par = 2;
}
