/*
 * A tappable easter egg that loops an idle clip until OnClick plays its main clip. TriggerNode
 * runs one configured node: it toggles objects, adds and plays a sound, spawns a particle copy
 * that expires after five seconds, sets particle emission, or plays a clip on another object.
 * Whenever no clip is playing, Update restarts the loop and ResetNodes turns toggled objects and
 * particle emission back off. The static animationPlaying flag is shared by every instance; it is
 * set while a main clip runs and cleared on enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so nodes can be set up in the inspector; only the fields that match nodeType are
/// read.
/// </summary>
[System.Serializable]
public class PenEasterEggAnimNode
{
	public NodeType nodeType;
	public enum NodeType{ ToggleObjects, ToggleParticles, SpawnParticles, PlaySound, PlayAnim };
	public GameObject[] toggleObjectsOn;
	public GameObject[] toggleObjectsOff;
	public ParticleSystem[] particlesToToggle;
	public bool toggleParticlesOn;
	public GameObject particles;
	public AudioClip sound;
	public GameObject animObject;
	public string animToPlay;
}

public class PenEasterEgg : MonoBehaviour
{
	public string anim_Main;
	public string anim_Looping = "GeneralLoop";
	/// <summary>
	/// Static, so every easter egg reads and writes the same flag.
	/// </summary>
	public static bool animationPlaying = false;

	public string easterEggID;
	
	public PenEasterEggAnimNode[] animationNodes;
	List<AudioSource> soundObjects = new List<AudioSource>();

	public GameObject easterEggParticles;

	void Start()
	{
		easterEggParticles.SetActive(true);
	}

	void OnEnable()
	{
		GetComponent<Animation>().Play(anim_Looping);
		ResetNodes();
		animationPlaying = false;
	}

	public void OnClick()
	{
		GetComponent<Animation>().Play(anim_Main);

		StartCoroutine( AnimationPlaying() );
		
		easterEggParticles.SetActive(false);
	}

	IEnumerator AnimationPlaying()
	{
		animationPlaying = true;
		// Sound sources added by an earlier run are destroyed first so they do not pile up on this
		// object.
		while(soundObjects.Count > 0f)
		{
			AudioSource s = soundObjects[0];
			soundObjects.Remove(s);
			Destroy(s);
		}
		soundObjects = new List<AudioSource>();
		
		yield return new WaitForSeconds(.25f);
		
		while(GetComponent<Animation>().IsPlaying(anim_Main)) yield return null;
		
		animationPlaying = false;
	}

	void Update()
	{
		// Once the main clip ends nothing is playing, so the loop resumes and the nodes are reset;
		// while the loop plays, this stays false.
		if(!GetComponent<Animation>().isPlaying)
		{
			GetComponent<Animation>().Play( anim_Looping );
			ResetNodes();
		}
	}

	public void TriggerNode(int _index)
	{
		if(animationNodes[_index] != null)
		{
			PenEasterEggAnimNode node = animationNodes[_index];
			
			if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleObjects)
			{
				ToggleNodeObjects(node, true);
			}
			else if(node.nodeType == PenEasterEggAnimNode.NodeType.PlaySound)
			{
				AudioSource soundObject = gameObject.AddComponent<AudioSource>();
				soundObject.volume = .6f;
				soundObject.playOnAwake = false;
				soundObject.clip = node.sound;
				soundObject.Play();
				soundObjects.Add(soundObject);
			}
			else if(node.nodeType == PenEasterEggAnimNode.NodeType.SpawnParticles)
			{
				GameObject particles = Instantiate(node.particles);
				// The copy takes the template's parent and local transform so it appears where the
				// template sits, and it is destroyed after five seconds.
				particles.transform.parent = node.particles.transform.parent;
				particles.transform.localPosition = node.particles.transform.localPosition;
				particles.transform.localRotation = node.particles.transform.localRotation;
				particles.transform.localScale = node.particles.transform.localScale;
				particles.SetActive(true);
				Destroy(particles, 5f);
			}
			else if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleParticles)
			{
				ToggleNodeParticles(node, node.toggleParticlesOn);
			}
			else if(node.nodeType == PenEasterEggAnimNode.NodeType.PlayAnim)
			{
				node.animObject.GetComponent<Animation>().Play(node.animToPlay);
			}
		}
	}

	void ResetNodes()
	{
		foreach(PenEasterEggAnimNode node in animationNodes)
		{
			if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleObjects)
			{
				// Passing false hides the toggleObjectsOn objects and shows the toggleObjectsOff
				// ones, undoing a triggered node.
				ToggleNodeObjects(node, false);
			}
			else if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleParticles)
			{
				ToggleNodeParticles(node, false);
			}
		}
	}

	void ToggleNodeObjects(PenEasterEggAnimNode _node, bool _on)
	{
		foreach(GameObject go in _node.toggleObjectsOn)
		{
			go.SetActive(_on);
		}
		foreach(GameObject go in _node.toggleObjectsOff)
		{
			go.SetActive(!_on);
		}
	}

	void ToggleNodeParticles(PenEasterEggAnimNode _node, bool _on)
	{
		foreach(ParticleSystem ps in _node.particlesToToggle)
		{
			// Changing emission stops or starts new particles but leaves the existing ones alive.
			ps.enableEmission = _on;
		}
	}
}
