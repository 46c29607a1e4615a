/*
 * Adds two more tigers to the one BasePlatter animates. Start makes both tigers' idles loop before
 * the base start, and Update gives either tiger a random idle once it stops. PlayAnimationN
 * rewinds a clip that is already playing so it restarts. ReverseDeath2 flips the playback
 * direction of tiger2's death clip. PlayCubRoar plays the cub roar at a high pitch.
 */
using UnityEngine;

public class TigerPlatter : BasePlatter
{
    public Animation tiger2;
    public Animation tiger3;
    public AudioClip roar2;

    public void Start()
    {
        // Looping idles never stop, so Update picks a new idle only after a non-looping clip ends.
        tiger2[ "idle_1" ].wrapMode = WrapMode.Loop;
		tiger2[ "idle_2" ].wrapMode = WrapMode.Loop;
		tiger2[ "idle_3" ].wrapMode = WrapMode.Loop;

        tiger3[ "idle_1" ].wrapMode = WrapMode.Loop;
		tiger3[ "idle_2" ].wrapMode = WrapMode.Loop;
		tiger3[ "idle_3" ].wrapMode = WrapMode.Loop;
		
		base.Start();
    }

    public void Update()
    {
        if( !tiger2.isPlaying )
        {
            PlayIdle2();
        }

        if( !tiger3.isPlaying )
        {
            PlayIdle3();
        }
		
		base.Update();
    }

    public void PlayIdle2()
    {
        // The integer Random.Range excludes 4, so one of idle_1 to idle_3 is chosen.
        tiger2.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayIdle3()
    {
        tiger3.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayAnimation2( string anim )
    {
        // Rewinds a clip that is already playing so a repeated call restarts it.
        if( tiger2.IsPlaying( anim ) )
            tiger2[ anim ].time = 0.0f;

        tiger2.CrossFade( anim );
    }

    public void ReverseDeath2()
    {
        // Each call flips the sign: speed 1 becomes -1 and plays the clip backward, and a second
        // call restores forward play.
        tiger2[ "death" ].speed *= -1.0f;
    }

    public void PlayAnimation3( string anim )
    {
        if( tiger3.IsPlaying( anim ) )
            tiger3[ anim ].time = 0.0f;

        tiger3.CrossFade( anim );
    }

    public void PlayCubRoar()
    {
        // Played through NGUITools at volume 1 and pitch 3.
        NGUITools.PlaySound( roar2, 1.0f, 3.0f );
    }
}
