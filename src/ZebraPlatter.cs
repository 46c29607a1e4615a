/*
 * Adds a second zebra to the one BasePlatter animates. Start runs the base start, slows this
 * object's ZebraPlatter clip and makes the second zebra's idles loop. Update gives that zebra a
 * random idle whenever it stops. PlayZebraAnimation crossfades without rewinding.
 */
using UnityEngine;

public class ZebraPlatter : BasePlatter
{
    //zebra1 is being controlled by the base class
    public Animation mZebra2;

    public void Start()
    {
        base.Start();

        // Speed 0.75 stretches the clip, so a 3 second clip takes 4 seconds.
        GetComponent< Animation >()[ "ZebraPlatter" ].speed = 0.75f;

        mZebra2[ "idle_1" ].wrapMode = WrapMode.Loop;
		mZebra2[ "idle_2" ].wrapMode = WrapMode.Loop;
		mZebra2[ "idle_3" ].wrapMode = WrapMode.Loop;
    }

    public void Update()
    {
        if( !mZebra2.isPlaying )
        {
            PlayZebraIdle();
        }

        base.Update();
    }

    public void PlayZebraIdle()
    {
        // The integer Random.Range excludes 4, so one of idle_1 to idle_3 is chosen.
        mZebra2.CrossFade( "idle_" + Random.Range( 1, 4 ) );
    }

    public void PlayZebraAnimation( string anim )
    {
        // Nothing rewinds the clip, so asking for the one already playing lets it carry on.
        mZebra2.CrossFade( anim );
    }
}
