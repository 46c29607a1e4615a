using UnityEngine;

/// <summary>
/// Lets the Event System select a certain object 
/// and play an animation on it.
/// </summary>
public class AnimationEventPlayAnimOnObject : MonoBehaviour {
    public GameObject[] animationObjects;
    private GameObject currentAnimationObject;

    /// <summary>
    /// Initializes the starting object.
    /// </summary>
    private void Start()
    {
        // Must be non-empty; until SetCurrentAnimationObject is called, animations go to the first
        // object.
        currentAnimationObject = animationObjects[ 0 ];
    }

    /// <summary>
    /// Plays an animation on the current object.
    /// </summary>
    /// <param name="_animName">_anim name of the animation to play.</param>
    public void PlayAnimation( string _animName )
    {
        // Requires an Animation component on the current object.
        currentAnimationObject.GetComponent< Animation >().CrossFade( _animName );
    }

    /// <summary>
    /// Sets the current animation object.
    /// </summary>
    /// <param name="_index">_index index of the animation object.</param>
    public void SetCurrentAnimationObject( int _index )
    {
        currentAnimationObject = animationObjects[ _index ];
    }
}
