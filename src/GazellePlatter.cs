/*
 * Drives four extra gazelles next to the one BasePlatter animates. Update gives gazelle2 and
 * gazelle3 a random idle whenever they stop, then runs the base update. The idles of gazelle4 and
 * gazelle5 change only when PlayIdle4 or PlayIdle5 is called. SpookGazelles makes every entry of
 * gazelles react at its own random speed before settling into an idle. Each PlayAnimationN call
 * restarts the clip if that gazelle is already playing it.
 */
using UnityEngine;

public class GazellePlatter : BasePlatter
{
    //gazelle1 is being controlled by the base class
    public Animation[] gazelles;
    public Animation gazelle2;
    public Animation gazelle3;
    public Animation gazelle4;
    public Animation gazelle5;

    public void SpookGazelles()
    {
        foreach( Animation g in gazelles )
        {
            // A random speed between 0.75 and 2 keeps the herd out of step. At speed 2 the clip
            // takes half its length.
            g[ "surprised" ].speed = Random.Range( 0.75f, 2.0f );
            g.Play( "surprised" );
            // Queued crossfades start only after the previous clip ends: first surprised, then
            // "no", then a random idle.
            g.CrossFadeQueued( "no" );
            g.CrossFadeQueued( "idle_" + Random.Range( 1, 4 ) );
        }
    }

	/// <summary>
	/// base.Update is called last, so the BasePlatter per-frame work still runs after the extra
	/// gazelles are checked.
	/// </summary>
	public void Update()
	{
        if( !gazelle2.isPlaying )
        {
            PlayIdle2();
        }

		if( !gazelle3.isPlaying )
        {
            PlayIdle3();
        }
		
		base.Update();
	}

    public void PlayIdle2()
    {
        // The integer Random.Range excludes 4, so the name is idle_1, idle_2 or idle_3.
        gazelle2.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayIdle3()
    {
        gazelle3.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayIdle4()
    {
        gazelle4.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayIdle5()
    {
        gazelle5.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }


    public void PlayAnimation2( string anim )
    {
        // Rewinding a clip that is already playing makes a repeated call restart it rather than
        // continue.
        if( gazelle2.IsPlaying( anim ) )
            gazelle2[ anim ].time = 0.0f;

        gazelle2.CrossFade( anim );
    }

    public void PlayAnimation3( string anim )
    {
        if( gazelle3.IsPlaying( anim ) )
            gazelle3[ anim ].time = 0.0f;

        gazelle3.CrossFade( anim );
    }

    public void PlayAnimation4( string anim )
    {
        if( gazelle4.IsPlaying( anim ) )
            gazelle4[ anim ].time = 0.0f;

        gazelle4.CrossFade( anim );
    }

    public void PlayAnimation5( string anim )
    {
        if( gazelle5.IsPlaying( anim ) )
            gazelle5[ anim ].time = 0.0f;

        gazelle5.CrossFade( anim );
    }
}
