/*
 * Plays a timed attack effect. Attack stores a duration and starts a coroutine by name. The
 * coroutine switches on every double vision, RGB split and photo filter component, plays the claws
 * animation and attack sound, waits for the duration, plays the reverse claws animation, then
 * switches all the effects off again.
 */
using UnityEngine;
using System.Collections;

public class AttackScreen : MonoBehaviour {

    public CC_DoubleVision[] doubleVisionScripts;
    public CC_RGBSplit[] rgbVisionScripts;
    public CC_PhotoFilter[] photoFilterScripts;

    public Animation clawsAnimation;
    public AudioClip attackSound;
    
    /// <summary>
    /// Seconds the effects stay on. Attack overwrites it on every call.
    /// </summary>
    private float attackTimer = 1.0f;
    
    private void Attack( float _attackTimer )
    {
        attackTimer = _attackTimer;
        StartCoroutine( "AttackingEnumerator" );
    }

    private IEnumerator AttackingEnumerator()
    {
        foreach( CC_DoubleVision d in doubleVisionScripts )
            d.enabled = true;

        foreach( CC_RGBSplit r in rgbVisionScripts )
            r.enabled = true;

        foreach( CC_PhotoFilter p in photoFilterScripts )
            p.enabled = true;

        clawsAnimation.Play( "CameraClaws" );

        NGUITools.PlaySound( attackSound );

        // The effects stay on for attackTimer seconds of scaled game time.
        yield return new WaitForSeconds( attackTimer );
        
        clawsAnimation.Play( "CameraClaws_Back" );

        foreach( CC_DoubleVision d in doubleVisionScripts )
            d.enabled = false;

        foreach( CC_RGBSplit r in rgbVisionScripts )
            r.enabled = false;

        foreach( CC_PhotoFilter p in photoFilterScripts )
            p.enabled = false;
    }
}
