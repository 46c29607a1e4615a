/*
 * Each time the object is enabled, sets the speed of the animation state animationNames[i] to
 * animationSpeeds[i], pairing the two arrays by index.
 */
using UnityEngine;

public class AnimationSpeedAdjuster : MonoBehaviour {

    public float[] animationSpeeds;
    public string[] animationNames;

    private void OnEnable()
    {
        // The loop runs over animationSpeeds, so animationNames needs at least as many entries.
        for( int i = 0; i < animationSpeeds.Length; i++ )
        {
            gameObject.GetComponent< Animation >()[ animationNames[ i ] ].speed = animationSpeeds[ i ];
        }
    }

}
