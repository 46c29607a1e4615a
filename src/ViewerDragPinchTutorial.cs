using UnityEngine;

/// <summary>
/// Marks the viewer's drag/pinch hint; the viewer shows, hides and destroys its GameObject.
/// </summary>
public class ViewerDragPinchTutorial : MonoBehaviour {
}
