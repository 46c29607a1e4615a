using UnityEngine;

/// <summary>
/// Keeps the object's local position at a fraction of the screen size on each axis whose flag is
/// set, e.g. positionByX 1 puts it one screen width to the right.
/// </summary>
public class PositionByScreen : MonoBehaviour {
	public float positionByX;
	public float positionByY;
	public bool setX;
	public bool setY;

	void Update() {
		Vector3 pos = transform.localPosition;
		if (setX)
			pos.x = positionByX * Screen.width;
		if (setY)
			pos.y = positionByY * Screen.height;
		transform.localPosition = pos;
	}
}
