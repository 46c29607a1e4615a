using UnityEngine;

public class ParticleScaleWithTarget : MonoBehaviour 
{   
    public Transform target;
    
    private ParticleSystem[] ps;      
    private Vector3 targetScale;
    private float ScalingValue;

    private void Awake()
    {
        ps = GetComponentsInChildren< ParticleSystem >();
        //Grab the log's original scale    
        targetScale = target.transform.localScale;
    }

    private void Update()
    {
        //If log's current scale doesn't match targetScale, apply scale change
        if( targetScale != target.transform.localScale )
        {   
            // Ratio against the previous scale, so changes compound: growing 1 to 2 then 2 to 3
            // gives factors 2 and then 1.5, a total of 3. Only x is read, so non-uniform scaling
            // is judged by x alone.
            ScalingValue = target.transform.localScale.x / targetScale.x;
            
            ScaleByMultiplier();
            
            // Stored after scaling so the same change is never applied twice.
            targetScale = target.transform.localScale;
        }
    }

    //Apply scale change to incremental values of particle system
	private void ScaleByMultiplier()
    {   
        foreach( ParticleSystem p in ps )
        {
            p.startSize *= ScalingValue;
            p.gravityModifier *= ScalingValue;
            p.startLifetime *= ScalingValue;
            // Clear drops particles emitted at the old size.
            p.Clear();
        }
    }
}
