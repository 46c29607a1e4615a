/*
 * Tweens local position and rotation along curves, with a separate delay and duration for each
 * axis. Start calls StartAnimation, which starts one coroutine per enabled channel by name. Each
 * coroutine runs for the longest delay plus duration among its axes. It pins any axis whose start
 * equals its end to the transform's current value, and each frame it evaluates the moving axes
 * from elapsed time. An axis stays at its start value until its delay passes and holds its end
 * value once its own duration is over. Both coroutines share ReturnCurveValue, which maps a curve
 * result onto a start and end value.
 */
using UnityEngine;
using System.Collections;

public class PlatterObjectAnimation : MonoBehaviour
{
	public bool animatePosition;
	/// <summary>
	/// x, y and z are the per-axis delays in seconds before that axis begins to move.
	/// </summary>
	public Vector3 animationDelay_Pos;
	/// <summary>
	/// x, y and z are the per-axis durations in seconds, measured after each axis's own delay.
	/// </summary>
	public Vector3 animationTime_Pos;
	public Vector3 startPos;
	public Vector3 endPos;
	/// <summary>
	/// Evaluated with an input from 0 to 1; an output of 0 gives startPos and 1 gives endPos.
	/// </summary>
	public AnimationCurve animationCurve_Pos;
	
	public bool animateRotation;
	public Vector3 animationDelay_Rot;
	public Vector3 animationTime_Rot;
	public Vector3 startRot;
	public Vector3 endRot;
	public AnimationCurve animationCurve_Rot;
	
	void Start()
	{
		StartAnimation();
	}
	
	public void StartAnimation()
	{
		if(animatePosition)
		{
			StartCoroutine("AnimatePos");
		}
		
		if(animateRotation)
		{
			StartCoroutine("AnimateRot");
		}
	}
	
	IEnumerator AnimatePos()
	{
		float timeElapsed = 0.0f;
		// Total run time is the latest axis end. For example, delays (0, 0.5, 0) with times (1, 2,
		// 0) give max(1, 2.5, 0) = 2.5 seconds.
		float animationTime = Mathf.Max(animationDelay_Pos.x + animationTime_Pos.x, animationDelay_Pos.y + animationTime_Pos.y, animationDelay_Pos.z + animationTime_Pos.z);
		if(animationTime <= 0.0f)
		{
			Debug.LogWarning("No time to animate position.");
			yield break;	
		}
		
		// An axis with equal start and end is pinned to the current local value, so it keeps its
		// place and is skipped below.
		if(startPos.x == endPos.x){ startPos.x = endPos.x = transform.localPosition.x; }
		if(startPos.y == endPos.y){ startPos.y = endPos.y = transform.localPosition.y; }
		if(startPos.z == endPos.z){ startPos.z = endPos.z = transform.localPosition.z; }
		
		// The time advances before each pass, so the final pass overshoots animationTime and the
		// clamp sets the end values.
		while (timeElapsed <= animationTime)
		{
			timeElapsed += Time.deltaTime;
			// Starting from startPos means animated axes jump to their start on the first frame.
			Vector3 newPos = startPos;
			
			// The input is elapsed time after the delay, clamped to the duration and divided by
			// it. With delay 0.5, duration 2 and 1.5 seconds elapsed, it is (1.5 - 0.5) / 2 = 0.5.
			// A linear curve from 0 to 10 then gives 5.
			if(timeElapsed > animationDelay_Pos.x && startPos.x != endPos.x){ newPos.x = ReturnCurveValue(startPos.x, endPos.x, animationCurve_Pos, Mathf.Clamp(timeElapsed - animationDelay_Pos.x, 0.0f, animationTime_Pos.x) / animationTime_Pos.x); }
			if(timeElapsed > animationDelay_Pos.y && startPos.y != endPos.y){ newPos.y = ReturnCurveValue(startPos.y, endPos.y, animationCurve_Pos, Mathf.Clamp(timeElapsed - animationDelay_Pos.y, 0.0f, animationTime_Pos.y) / animationTime_Pos.y); }
			if(timeElapsed > animationDelay_Pos.z && startPos.z != endPos.z){ newPos.z = ReturnCurveValue(startPos.z, endPos.z, animationCurve_Pos, Mathf.Clamp(timeElapsed - animationDelay_Pos.z, 0.0f, animationTime_Pos.z) / animationTime_Pos.z); }
				
			transform.localPosition = newPos;
			
			yield return null;
		}
	}
	
	IEnumerator AnimateRot()
	{
		float timeElapsed = 0.0f;
		// Same total as for position: the largest delay plus duration over the three axes.
		float animationTime = Mathf.Max(animationDelay_Rot.x + animationTime_Rot.x, animationDelay_Rot.y + animationTime_Rot.y, animationDelay_Rot.z + animationTime_Rot.z);
		if(animationTime <= 0.0f)
		{
			Debug.LogWarning("No time to animate rotation.");
			yield break;	
		}
		
		// Pinned values come from eulerAngles, which Unity reports from 0 to 360 degrees.
		if(startRot.x == endRot.x){ startRot.x = endRot.x = transform.localRotation.eulerAngles.x; }
		if(startRot.y == endRot.y){ startRot.y = endRot.y = transform.localRotation.eulerAngles.y; }
		if(startRot.z == endRot.z){ startRot.z = endRot.z = transform.localRotation.eulerAngles.z; }
		
		while (timeElapsed <= animationTime)
		{
			timeElapsed += Time.deltaTime;
			Vector3 newRot = startRot;
            
			if(timeElapsed > animationDelay_Rot.x && startRot.x != endRot.x){ newRot.x = ReturnCurveValue(startRot.x, endRot.x, animationCurve_Rot, Mathf.Clamp(timeElapsed - animationDelay_Rot.x, 0.0f, animationTime_Rot.x) / animationTime_Rot.x); }
			if(timeElapsed > animationDelay_Rot.y && startRot.y != endRot.y){ newRot.y = ReturnCurveValue(startRot.y, endRot.y, animationCurve_Rot, Mathf.Clamp(timeElapsed - animationDelay_Rot.y, 0.0f, animationTime_Rot.y) / animationTime_Rot.y); }
			if(timeElapsed > animationDelay_Rot.z && startRot.z != endRot.z){ newRot.z = ReturnCurveValue(startRot.z, endRot.z, animationCurve_Rot, Mathf.Clamp(timeElapsed - animationDelay_Rot.z, 0.0f, animationTime_Rot.z) / animationTime_Rot.z); }
				
			// Euler angles in degrees are rebuilt into a rotation every frame, so each axis
			// interpolates its angle directly.
			transform.localRotation = Quaternion.Euler(newRot);
			
			yield return null;
		}
	}
	
	float ReturnCurveValue(float _start, float _end, AnimationCurve _curve, float _value){
		// Unclamped lerp: curve outputs above 1 or below 0 overshoot past the end or before the
		// start.
		return _start + (_end - _start)*_curve.Evaluate(_value);
	}
}
