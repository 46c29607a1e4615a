/*
 * Adds waterfall toggling and elephant actions on top of BasePlatter, using its PlayAnimation,
 * PlayAudio and PlayIdle. The roar starts its animation at once and its sound a quarter second
 * later. The spray plays an animation, a sound and a particle system together.
 */
using UnityEngine;

public class ElephantPlatter : BasePlatter
{
    public GameObject[] waterfalls;
    public AudioClip elephantRoar;
    public ParticleSystem elephantSpray;
    public AudioClip elephantSprayAudio;

    public void ShowWaterfalls()
    {
        foreach( GameObject g in waterfalls )
        {
            g.SetActive( true );
        }
    }

    public void HideWaterfalls()
    {
        foreach( GameObject g in waterfalls )
        {
            g.SetActive( false );
        }
    }

    public void ElephantRoar()
    {
        PlayAnimation( "attack_1" );
        // RoarAudio is invoked by name, so the sound lags the animation by 0.25 seconds.
        Invoke( "RoarAudio", 0.25f );
    }

    public void ElephantSpray()
    {
        PlayAnimation( "roar" );
        PlayAudio( elephantSprayAudio );
        elephantSpray.Play();
    }

    /// <summary>
    /// Only reached through the Invoke string in ElephantRoar, so renaming it breaks the roar
    /// sound.
    /// </summary>
    void RoarAudio()
    {
        PlayAudio( elephantRoar );
    }

	public void ElephantWalk()
	{
		PlayAnimation( "walk" );
	}

	public void ElephantIdle()
	{
        PlayIdle();
	}

	public void ElephantEat()
	{
		PlayAnimation( "idle_eat" );
	}
}
