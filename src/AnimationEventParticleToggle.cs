using UnityEngine;

/// <summary>
/// Turns on and off particle system emission.
/// </summary>
public class AnimationEventParticleToggle : MonoBehaviour {
    public ParticleSystem[] particles;

    /// <summary>
    /// Turns on particle emission.
    /// </summary>
    /// <param name="_index">_index index of the particle system.</param>
    public void ToggleOn( int _index )
    {
        particles[ _index ].enableEmission = true;
    }
    
    /// <summary>
    /// Turns off particle emission.
    /// </summary>
    /// <param name="_index">_index index of the particle system.</param>
    public void ToggleOff( int _index )
    {
        particles[ _index ].enableEmission = false;
    }
}
