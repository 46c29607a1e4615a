/*
 * Shows one entry of CycleObjects at a time, moving to the next every cycleTime seconds and
 * wrapping back to the first. With dismissOnClick set, a click resets to the first entry and
 * deactivates this GameObject.
 */
using UnityEngine;

public class ObjectCycle : MonoBehaviour {

    public GameObject[] CycleObjects;
    public bool dismissOnClick = false;
    public float cycleTime = 1.0f;

    private float cycleTimeCache;


    /// <summary>
    /// Kept across disable and enable, so re-enabling resumes at the current entry. OnClick resets
    /// it to 0.
    /// </summary>
    private int cycleIndex = 0;

   void OnEnable()
    {
        foreach (GameObject GO in CycleObjects)
        {
            GO.SetActive(false);
        }

        CycleObjects[cycleIndex].SetActive(true);
        cycleTimeCache = Time.time;
    }

	void Update()
    {
        // Uses Time.time, so cycling stops while timeScale is 0. With cycleTime 1 and three
        // entries, the index goes 0, 1, 2, 0 roughly once per second.
        if(Time.time - cycleTimeCache > cycleTime)
        {
            cycleIndex += 1;
            if (cycleIndex >= CycleObjects.Length)
            {
                cycleIndex = 0;
            }

            foreach (GameObject GO in CycleObjects)
            {
                GO.SetActive(false);
            }

            CycleObjects[cycleIndex].SetActive(true);
            cycleTimeCache = Time.time;
        }
    }

    void OnClick()
    {
        if (dismissOnClick)
        {
            foreach (GameObject GO in CycleObjects)
            {
                GO.SetActive(false);
            }

            CycleObjects[0].SetActive(true);
            cycleIndex = 0;
            gameObject.SetActive(false);
        }
    }
}
