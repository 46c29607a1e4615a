/*
 * Moves a strip horizontally as a finger drags and snaps it to fixed steps on release.
 * FingerGestures handlers are added in OnEnable and removed in OnDisable, so a disabled slider
 * ignores drags.
 */
using UnityEngine;

public class MiniSlider : MonoBehaviour {

    public float minX = 0;
    public GameObject slideObject;
    /// <summary>
    /// Negative, because the strip slides left from 0 to maxX. With the defaults that range is 7
    /// steps of 125.
    /// </summary>
    public float maxX = -875f;
    public float slideIncrements = 125;


    Vector3 newPos = Vector3.zero;

    void OnEnable()
    {
        FingerGestures.OnDragMove += OnFingerDrag;
        FingerGestures.OnDragEnd += OnDragEnd;
    }

    void OnDisable()
    {
        FingerGestures.OnDragMove -= OnFingerDrag;
        FingerGestures.OnDragEnd -= OnDragEnd;
    }

    void OnFingerDrag(Vector2 _fingerPos, Vector2 _delta)
    {
        // Only drags whose finger y position is below 80 move the strip.
        if (_fingerPos.y < 80)
        {
            slideObject.transform.localPosition += new Vector3(_delta.x, 0, 0);

            if (slideObject.transform.localPosition.x > 0)
            {
                slideObject.transform.localPosition = Vector3.zero;
            }

            else if (slideObject.transform.localPosition.x < maxX)
            {
                slideObject.transform.localPosition = Vector3.zero.WithX(maxX);
            }
        }
    }

    void OnDragEnd(Vector2 _fingerPos)
    {
        // Rounds to the nearest step and clamps to the range 0 to maxX. For example, x = -190
        // gives -190/125 = -1.52, which rounds to -2, giving -250.
        float snappedX = slideObject.transform.localPosition.x / slideIncrements;

        snappedX = Mathf.RoundToInt(snappedX);

        snappedX *= slideIncrements;

        newPos.x = snappedX;

        if(newPos.x >= 0)
        {
            newPos.x = 0;
        }
        else if (newPos.x <= maxX)
        {
            newPos.x = maxX;
        }

        // Stops any running tween so a quick new release does not stack with the previous one.
        iTween.Stop(slideObject);
        iTween.MoveTo(slideObject, iTween.Hash("position", newPos, "time", .25f, "isLocal", true));
    }

}
