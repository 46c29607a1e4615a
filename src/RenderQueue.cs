/*
 * Applies renderQueue to this object's material in Start. Each frame it compares the public value
 * with appliedRenderQueue and reapplies it when it has changed.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour {

	public int renderQueue = 0;
	private int appliedRenderQueue = 0;

	private Material mMat;

	void Start()
	{
		mMat = GetComponent<Renderer>().material;
		mMat.renderQueue = renderQueue;
		appliedRenderQueue = renderQueue;
	}

	void Update()
	{
		if(appliedRenderQueue != renderQueue)
		{
			mMat.renderQueue = renderQueue;
			appliedRenderQueue = renderQueue;
		}
	}
}
