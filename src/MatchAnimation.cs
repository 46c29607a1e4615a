/*
 * Every frame, copies another object's default clip and that clip's current time onto this
 * object's Animation, keeping the two in step. This object needs a state with the same clip name.
 */
using UnityEngine;

public class MatchAnimation : MonoBehaviour {

    public GameObject objectToMatch;

    private void Update()
    {
        GetComponent< Animation >().clip = objectToMatch.GetComponent< Animation >().clip;
        // The state is looked up by the other object's clip name, so a missing state of that name
        // here fails.
        GetComponent< Animation >()[ objectToMatch.GetComponent< Animation >().clip.name ].time = objectToMatch.GetComponent< Animation >()[ objectToMatch.GetComponent< Animation >().clip.name ].time;
    }

}
