/*
 * Adds a second giraffe to the one BasePlatter animates. Start makes its three idles loop, and
 * Update picks a new idle whenever it stops. Because the idles loop, a new idle is chosen only
 * after a non-looping clip ends.
 */
using UnityEngine;

public class GiraffePlatter : BasePlatter
{
    //giraffe 1 is being controlled by the base class
    public Animation giraffe2;

    public void Start()
    {
        giraffe2[ "idle_1" ].wrapMode = WrapMode.Loop;
		giraffe2[ "idle_2" ].wrapMode = WrapMode.Loop;
		giraffe2[ "idle_3" ].wrapMode = WrapMode.Loop;
		
		// The base start runs after the loop modes are set.
		base.Start();
    }

    public void Update()
    {
        if( !giraffe2.isPlaying )
        {
            PlayIdle2();
        }
		
		base.Update();
    }

    public void PlayIdle2()
    {
        giraffe2.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayAnimation2( string anim )
    {
        // Rewinds the clip if it is already playing, so a repeated call restarts it.
        if( giraffe2.IsPlaying( anim ) )
            giraffe2[ anim ].time = 0.0f;

        giraffe2.CrossFade( anim );
    }
}
