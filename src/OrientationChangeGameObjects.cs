/*
 * Switches between two sets of objects by screen shape. The horizontalObject entries are active
 * when the screen is wider than it is tall, and the verticalObject entries otherwise. OnEnable
 * applies the current state. Update switches only when the shape crosses over, tracked by
 * isHorizontal, so SetActive is not called every frame. ExecuteInEditMode makes this run in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrientationChangeGameObjects : MonoBehaviour {

    public GameObject[] verticalObject;
    public GameObject[] horizontalObject;

    private bool isHorizontal;

    void OnEnable()
    {
        //w>h
        if (Screen.width > Screen.height)
        {
            isHorizontal = true;
            foreach (GameObject GO in verticalObject)
            {
                GO.SetActive(false);
            }
            foreach (GameObject GO in horizontalObject)
            {
                GO.SetActive(true);
            }
        }
        else
        {
            isHorizontal = false;
            foreach (GameObject GO in verticalObject)
            {
                GO.SetActive(true);
            }
            foreach (GameObject GO in horizontalObject)
            {
                GO.SetActive(false);
            }
        }
    }

	void Update()
    {
        // The comparisons are strict. A square screen counts as vertical in OnEnable, and Update
        // changes nothing while width equals height. A 1920×1080 screen counts as horizontal.
        if(isHorizontal && Screen.width < Screen.height)
        {
            isHorizontal = false;
            foreach (GameObject GO in verticalObject)
            {
                GO.SetActive(true);
            }
            foreach (GameObject GO in horizontalObject)
            {
                GO.SetActive(false);
            }
        }

        if (!isHorizontal && Screen.width > Screen.height)
        {
            isHorizontal = true;
            foreach (GameObject GO in verticalObject)
            {
                GO.SetActive(false);
            }
            foreach (GameObject GO in horizontalObject)
            {
                GO.SetActive(true);
            }
        }
    }
}
