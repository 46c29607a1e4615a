/*
 * Plays this object's first two animation clips in sequence and keeps every croc in the crocs
 * array cycling through random idles. The two creatures, mCreature and mCreature2, can each be
 * told to restart a clip, and PlayAudio plays a one-shot sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrocPlatter : MonoBehaviour 
{
	public	Animation[]		crocs;
	public	Animation		mCreature;
	public	Animation		mCreature2;
	
	private List<AnimationState>	anims;
	
	public void Start()
	{
		anims = new List<AnimationState>();
		foreach( AnimationState state in GetComponent<Animation>() )
			anims.Add (state);
			
		GetComponent<Animation>().Play( anims[0].name );
		GetComponent<Animation>().PlayQueued( anims[1].name, QueueMode.CompleteOthers );
		
		foreach( Animation anim in crocs )
		{
			// Once makes each idle end, so Update notices the croc stopped and starts another.
			anim["idle_1"].wrapMode = WrapMode.Once;
			anim["idle_2"].wrapMode = WrapMode.Once;
			anim["idle_3"].wrapMode = WrapMode.Once;
		}
	}
	
	public void Update()
	{
		foreach( Animation anim in crocs )
		{
			if ( !anim.isPlaying )
			{
				anim.CrossFade("idle_" + Random.Range(1,4));
			}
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
			// Rewinding first makes a repeated request restart the clip instead of continuing it.
			mCreature[anim].time = 0;
		}
		
		mCreature.CrossFade (anim);
	}
	
	public void PlayAnim2( string anim )
	{
		if ( mCreature2.IsPlaying( anim ) )
		{
			mCreature2[anim].time = 0;
		}
		
		mCreature2.CrossFade (anim);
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
