/*
 * Relays calls to the objects in animationObjects through SendMessage, which invokes the named
 * method on every script of the target object. DontRequireReceiver means a target without that
 * method is skipped silently. The four PlayAnimationOn methods address fixed slots 0 to 3 and log
 * an error when a slot is empty. Roar takes an explicit index. PlaySound, Play2DSound and
 * SpecialFunction go to the slot chosen by the last SetObject call, so SetObject must come first;
 * slot 0 is used until then.
 */
using UnityEngine;

public class VRAnimationEvents : MonoBehaviour {

    public GameObject[] animationObjects;
    /// <summary>
    /// Sent as the argument of each Roar message.
    /// </summary>
    public float roarBlurSeconds;
    
    /// <summary>
    /// Slot used by the sound and special-function relays; SetObject sets it and it defaults to 0.
    /// </summary>
    private int cIndex;

    public void PlayAnimationOn_00( string _animName )
    {
        // Unity's bool conversion is false for an unassigned or destroyed object. An array shorter
        // than four entries throws here before the check.
        if(animationObjects[ 0 ] )
        {
            animationObjects[ 0 ].SendMessage( "PlayAnimation", _animName, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            Debug.LogError( "Cannot play animation, target object '00' doesn't exist!" );
        }
    }
    
    public void PlayAnimationOn_01( string _animName )
    {
        if(animationObjects[ 1 ] )
        {
            animationObjects[ 1 ].SendMessage( "PlayAnimation", _animName, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            Debug.LogError( "Cannot play animation, target object '01' doesn't exist!" );
        }
    }
    
    public void PlayAnimationOn_02( string _animName )
    {
        if(animationObjects[ 2 ] )
        {
            animationObjects[ 2 ].SendMessage( "PlayAnimation", _animName, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            Debug.LogError( "Cannot play animation, target object '02' doesn't exist!" );
        }
    }

    public void PlayAnimationOn_03( string _animName )
    {
        if(animationObjects[ 3 ] )
        {
            animationObjects[ 3 ].SendMessage( "PlayAnimation", _animName, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            Debug.LogError( "Cannot play animation, target object '03' doesn't exist!" );
        }
    }

    public void Roar( int _index )
    {
        // No empty-slot check here, unlike the PlayAnimationOn methods.
        animationObjects[ _index ].SendMessage( "Roar", roarBlurSeconds, SendMessageOptions.DontRequireReceiver );
    }


    public void SetObject( int _index )
    {
        cIndex = _index;
    }

    public void PlaySound( int _index )
    {
        // The sound index travels as the message argument; cIndex only selects the receiving
        // object.
        animationObjects[ cIndex ].SendMessage( "PlaySound", _index, SendMessageOptions.DontRequireReceiver );
    }


    public void Play2DSound( int _index )
    {
        animationObjects[ cIndex ].SendMessage( "Play2DSound", _index, SendMessageOptions.DontRequireReceiver );
    }

    public void SpecialFunction( string _functionName )
    {
        // Sends the named method with no argument to the selected object.
        animationObjects[ cIndex ].SendMessage( _functionName, SendMessageOptions.DontRequireReceiver );
    }
}
