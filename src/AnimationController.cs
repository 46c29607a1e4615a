/*
 * Drives an intro sequence on this object's own Animation and a random idle loop on a scene
 * creature, with indexed helpers for sounds, particles and other animations. Start records the
 * name of this object's default clip and selects the first creature. Update waits for that first
 * clip to stop, then plays secondAnimationName once. StartAnimationOver replays the first clip and
 * allows the second one to play again. StartIdleActivities begins a loop that crossfades a random
 * idle on sceneCreature[0] and reschedules itself after that clip's length. The remaining public
 * methods take an index into the inspector arrays.
 */
using UnityEngine;

/// <summary>
/// Plays an intro animation sequence and cycles idle activities on the scene creatures.
/// </summary>
public class AnimationController : MonoBehaviour {
    public GameObject[] sceneCreature;

    public string[] activities = new string[]{ "Idle_01", 
                                              "Idle_02", 
                                              "Idle_03" };
	
	/// <summary>
	/// Target of PlayAnimation. It is set to sceneCreature[0] in Start and on every idle pass, and
	/// to any entry by SetDino.
	/// </summary>
	private GameObject activeCreature;
	/// <summary>
	/// Guard so the second animation starts only once per intro; StartAnimationOver clears it.
	/// </summary>
	private bool introPlayed;

	public string secondAnimationName;
	/// <summary>
	/// Captured in Start from this object's default clip, so StartAnimationOver can replay it by
	/// name.
	/// </summary>
	private string firstAnimationName;

    public GameObject[] particleObjects;
    public GameObject[] animationObjects;

    public AudioClip[] soundPool;
    public Transform[] particleSpawnPos;
    /// <summary>
    /// Chooses the spawnParticles prefab; it stays 0 until SpawnParticlesIndex sets it.
    /// </summary>
    private int particleIndex;

    public GameObject[] spawnParticles;
	
	private void Start()
	{
		firstAnimationName = GetComponent< Animation >().clip.name;
		activeCreature = sceneCreature[ 0 ];
	}

    private void OnEnable()
    {
        // Runs on every enable, so particle objects switched on by ActivateParticles start hidden
        // again.
        foreach( GameObject g in particleObjects )
        {
            g.SetActive( false );
        }
    }
	
	private void Update()
	{
		// isPlaying turns false once the intro clip ends, and the flag keeps this branch from
		// running again.
		if( !GetComponent< Animation >().isPlaying && !introPlayed )
		{
			introPlayed = true;
			if( secondAnimationName != string.Empty )
			{
				GetComponent< Animation >().Play( secondAnimationName );
			}
		}
	}

	public void StartIdleActivities()
	{
		CycleActivities();
	}

    private void CycleActivities()
    {
        // Reset on every pass, so a creature chosen with SetDino is replaced by entry 0 when the
        // loop next runs.
        activeCreature = sceneCreature[ 0 ];

        // The integer Random.Range excludes its upper bound, so with three names the index is 0, 1
        // or 2.
        string randomIdle = activities[ Random.Range( 0, activities.Length ) ];
		
		PlayAnimation( randomIdle );

        // Invoke by method name schedules the next pass once this idle ends. For example, a 2
        // second idle is followed by a new pick 2 seconds later.
        Invoke( "CycleActivities", activeCreature.GetComponent< Animation >()[ randomIdle ].length );
    }

    public void PlaySound( int _index )
    {
        NGUITools.PlaySound( soundPool[ _index ] );
    }

    public void ActivateParticles( int _index )
    {
        particleObjects[ _index ].SetActive( true );
    }

    public void PlayAnimationOnObject( int _index )
    {
        animationObjects[ _index ].GetComponent< Animation >().Play();
    }

    public void SetDino( int _index )
    {
        activeCreature = sceneCreature[ _index ];
    }

    public void PlayAnimation( string animName )
    {
        activeCreature.GetComponent< Animation >().CrossFade( animName );
    }
    
    public void SpawnParticles( int _index )
    {
        // The prefab comes from particleIndex, but the spawn point, rotation, parent and the sound
        // below all come from _index.
        GameObject particle = Instantiate( spawnParticles[ particleIndex ], particleSpawnPos[ _index ].position, particleSpawnPos[ _index ].rotation );
        particle.transform.parent = particleSpawnPos[ _index ];
        // Each spawned copy removes itself 3 seconds later.
        Destroy( particle, 3.0f );
        
        PlaySound( _index );
    }

    public void SpawnParticlesIndex( int _index )
    {
        particleIndex = _index;
    }
    
    public void StartAnimationOver()
    {
        // Clearing introPlayed lets Update start the second animation again after this clip ends.
        GetComponent< Animation >().Play( firstAnimationName );
        introPlayed = false;
    }
}
