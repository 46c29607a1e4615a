/*
 * Controls three lions on its own, without BasePlatter. Start gathers this object's animation
 * states, plays the first and queues the second, then makes idle_1 to idle_3 loop on each lion.
 * Update gives any lion that has stopped a random idle. Because idles loop, a lion stops only
 * after a non-looping clip from PlayAnimationN ends. Each PlayAnimationN rewinds a clip already
 * playing so repeated calls restart it. PlayRoarHigher plays the roar at raised pitch. PlayAudio
 * plays a clip on a temporary audio object that removes itself when the clip ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class LionPlatter : MonoBehaviour
{
    public Animation mLion;
    public Animation mLion2;
    public Animation mLion3;
    
    /// <summary>
    /// Filled once in Start, in the order the Animation component enumerates its states.
    /// </summary>
    List<AnimationState> anims;

    public AudioClip roar;
    public void Start()
    {
        anims = new List<AnimationState>();
        // Enumerating an Animation yields its AnimationState entries.
        foreach( AnimationState state in GetComponent< Animation >() )
        {
            anims.Add( state );
        }
 
        // Needs at least two states; the second starts only when the first finishes.
        GetComponent< Animation >().Play( anims[ 0 ].name );
        GetComponent< Animation >().PlayQueued( anims[ 1 ].name );
 
        // Looping keeps an idle playing, so Update picks a new idle only after some other clip
        // ends.
        mLion[ "idle_1" ].wrapMode = WrapMode.Loop;
		mLion[ "idle_2" ].wrapMode = WrapMode.Loop;
		mLion[ "idle_3" ].wrapMode = WrapMode.Loop;

        mLion2[ "idle_1" ].wrapMode = WrapMode.Loop;
		mLion2[ "idle_2" ].wrapMode = WrapMode.Loop;
		mLion2[ "idle_3" ].wrapMode = WrapMode.Loop;

        mLion3[ "idle_1" ].wrapMode = WrapMode.Loop;
		mLion3[ "idle_2" ].wrapMode = WrapMode.Loop;
		mLion3[ "idle_3" ].wrapMode = WrapMode.Loop;
    }

    public void Update()
    {
        if( !mLion.isPlaying )
        {
            PlayIdle();
        }

        if( !mLion2.isPlaying )
        {
            PlayIdle2();
        }

        if( !mLion3.isPlaying )
        {
            PlayIdle3();
        }
    }

    public void PlayIdle()
    {
        // The integer Random.Range excludes 4, so one of idle_1, idle_2 or idle_3 is chosen.
        mLion.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayIdle2()
    {
        mLion2.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }
	
	public void PlayIdle3()
    {
        mLion3.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayAnimation( string anim )
    {
        // Rewinding a clip that is already playing makes a repeated call restart it.
        if( mLion.IsPlaying( anim ) )
            mLion[ anim ].time = 0.0f;

        mLion.CrossFade( anim );
    }

    public void PlayAnimation2( string anim )
    {
        if( mLion2.IsPlaying( anim ) )
            mLion2[ anim ].time = 0.0f;

        mLion2.CrossFade( anim );
    }

    public void PlayAnimation3( string anim )
    {
        if( mLion3.IsPlaying( anim ) )
            mLion3[ anim ].time = 0.0f;

        mLion3.CrossFade( anim );
    }

    public void PlayRoarHigher()
    {
        // NGUITools plays the roar at volume 1 and pitch 1.5, so it sounds higher and shorter.
        NGUITools.PlaySound( roar, 1.0f, 1.5f );
    }

    public void PlayAudio( AudioClip clip )
    {
        // A new object per call gives overlapping clips their own AudioSource each.
        GameObject go = new GameObject( "Audio" );
		go.transform.parent = this.transform.parent;
		AudioSource goAS = go.AddComponent<AudioSource>();
		goAS.clip = clip;
		goAS.Play();
		// Removed after the clip's length, for example 2.5 seconds for a 2.5 second clip.
		GameObject.Destroy(go, clip.length);

    }
}
