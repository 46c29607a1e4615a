/*
 * Plays this object's first two animation clips in sequence, keeps the creature cycling through
 * random idles, and offers public calls to restart a creature clip or play a one-shot sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasePlatter : MonoBehaviour 
{
	public Animation		mCreature;
	
	private List<AnimationState>	anims;
	
	public void Start()
	{
		anims = new List<AnimationState>();
		// Clips are listed in the Animation component's order, and indexing below needs at least
		// two of them.
		foreach( AnimationState state in GetComponent<Animation>() )
			anims.Add (state);
			
		GetComponent<Animation>().Play( anims[0].name );
		GetComponent<Animation>().PlayQueued( anims[1].name, QueueMode.CompleteOthers );
		
		// Once lets each idle end, so Update's isPlaying check chooses the next idle.
		mCreature["idle_1"].wrapMode = WrapMode.Once;
		mCreature["idle_2"].wrapMode = WrapMode.Once;
		mCreature["idle_3"].wrapMode = WrapMode.Once;
	}
	
	public void Update()
	{
		if ( !mCreature.isPlaying )
		{
			PlayIdle();
		}
	}
	
	public void PlayIdle()
	{
		mCreature.CrossFade("idle_" + Random.Range(1,4));
	}
	
	public void PlayAnimation( string anim )
	{
		if ( mCreature.IsPlaying( anim ) )
		{
			mCreature[anim].time = 0;
		}
		
		mCreature.CrossFade (anim);
	}
	
	public void PlayAudio( AudioClip clip )
	{
		GameObject go = new GameObject("Audio");
		go.transform.parent = this.transform.parent;
		AudioSource	goAS = go.AddComponent<AudioSource>();
		goAS.clip = clip;
		goAS.Play();
		
		Destroy( go, clip.length );
	}
}
