/*
 * Grows a set of objects from zero to their recorded scale after a delay. The first enable stores
 * each object's local scale in a dictionary, sets it to zero and starts the growth coroutine.
 * Later enables return at once. The coroutine waits, then scales every object by an eased fraction
 * of its stored scale each frame. At the end it writes the exact stored scales.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScaleAssets : MonoBehaviour {

    public GameObject[] scaleObjects;

    public float delay = 1.75f;
    public float scaleUpTime = 1.0f;
    public float percentile;
    /// <summary>
    /// Makes recording and the growth run only on the first enable.
    /// </summary>
    bool scalesRecorded;

    Dictionary<GameObject, Vector3> scales = new Dictionary< GameObject, Vector3 >();

	void OnEnable () 
	{
        if( scalesRecorded )
            return;

        scalesRecorded = true;

        // Keyed by GameObject, so a duplicate entry in scaleObjects makes Add throw.
        scales = new Dictionary< GameObject, Vector3 >();

        foreach( GameObject g in scaleObjects )
        {
            scales.Add( g, g.transform.localScale );
            // Objects stay invisible at zero scale through the delay.
            g.transform.localScale = Vector3.zero;
        }

        StartCoroutine( ScaleUpObjects() );
	}


    IEnumerator ScaleUpObjects()
    {
        yield return new WaitForSeconds( delay );

        percentile = 0;
        // Progress uses time since level load, measured from the end of the delay.
        float startTime = Time.timeSinceLevelLoad;
        // The last pass can push percentile past 1; the loop below then writes the exact stored
        // scales.
        while( percentile < 1 )
        {
            percentile = ( Time.timeSinceLevelLoad - startTime ) / scaleUpTime;
            // Squares progress for an ease-in, for example halfway in time gives scale 0.25.
            percentile *= percentile;

            foreach( GameObject g in scaleObjects )
            {
                // Every axis is multiplied by the same factor, so each object keeps its
                // proportions while it grows.
                g.transform.localScale = ( percentile * scales[ g ] );
            }

            yield return null;
        }

        foreach( GameObject g in scaleObjects )
        {
            g.transform.localScale = scales[ g ];
        }
    }
}
