// Stand-in for the FingerGestures touch kit: its static gesture events, raised by the frame loop
// from the mouse as one finger (down, move, up; a tap when it comes up where it went down, a drag
// when it moves), and a host-side call for a two-finger pinch.
using UnityEngine;

public static class FingerGestures
{
	public delegate void FingerEvent(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEvent(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragEvent(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void TapEvent(Vector2 fingerPos);
	public delegate void DragBeginEvent(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEvent(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEvent(Vector2 fingerPos);
	public delegate void PinchEvent(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEvent(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event FingerEvent OnFingerDown, OnFingerMove, OnFingerTap;
	public static event FingerUpEvent OnFingerUp;
	public static event FingerDragEvent OnFingerDragMove;
	public static event TapEvent OnTap;
	public static event DragBeginEvent OnDragBegin;
	public static event DragMoveEvent OnDragMove;
	public static event DragEndEvent OnDragEnd;
	public static event PinchEvent OnPinchBegin, OnPinchEnd;
	public static event PinchMoveEvent OnPinchMove;

	/// <summary>How far (pixels) a finger may move and still tap.</summary>
	public const float TapTolerance = 5f;
	static bool down, dragging;
	static Vector2 startPos, lastPos;
	static float downTime;

	internal static void Reset()
	{
		OnFingerDown = OnFingerMove = OnFingerTap = null;
		OnFingerUp = null;
		OnFingerDragMove = null;
		OnTap = null;
		OnDragBegin = null;
		OnDragMove = null;
		OnDragEnd = null;
		OnPinchBegin = OnPinchEnd = null;
		OnPinchMove = null;
		down = dragging = false;
	}

	/// <summary>The frame loop's part: turns this frame's mouse into gesture events.</summary>
	internal static void Process()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			down = true;
			dragging = false;
			startPos = lastPos = pos;
			downTime = Time.time;
			OnFingerDown?.Invoke(0, pos);
			return;
		}
		if (!down) return;
		if (pos != lastPos)
		{
			OnFingerMove?.Invoke(0, pos);
			if (!dragging && Vector2.Distance(pos, startPos) > TapTolerance)
			{
				dragging = true;
				OnDragBegin?.Invoke(pos, startPos);
			}
			if (dragging)
			{
				OnDragMove?.Invoke(pos, pos - lastPos);
				OnFingerDragMove?.Invoke(0, pos, pos - lastPos);
			}
			lastPos = pos;
		}
		if (Input.GetMouseButton(0)) return;
		down = false;
		OnFingerUp?.Invoke(0, pos, Time.time - downTime);
		if (dragging) OnDragEnd?.Invoke(pos);
		else
		{
			OnTap?.Invoke(pos);
			OnFingerTap?.Invoke(0, pos);
		}
	}

	/// <summary>Host side: a two-finger pinch that moves by the given deltas, one frame each.</summary>
	public static void Pinch(Vector2 fingerPos1, Vector2 fingerPos2, params float[] deltas)
	{
		OnPinchBegin?.Invoke(fingerPos1, fingerPos2);
		foreach (float delta in deltas)
		{
			OnPinchMove?.Invoke(fingerPos1, fingerPos2, delta);
			Engine.Step();
		}
		OnPinchEnd?.Invoke(fingerPos1, fingerPos2);
	}
}
