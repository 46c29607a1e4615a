/*
 * Each time this object is enabled, it deactivates every hideObjects entry and then activates
 * every showObjects entry.
 */
using UnityEngine;

public class SetActiveOnEnable : MonoBehaviour
{
    public GameObject[] hideObjects;
    public GameObject[] showObjects;

    void OnEnable()
    {
        foreach (GameObject g in hideObjects)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in showObjects)
        {
            g.SetActive(true);
        }
    }
}
