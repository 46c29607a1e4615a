// Stand-in for the Vuforia AR tracker. The device camera is the host: it reports what a target's
// tracking status is (TrackableBehaviour.SetStatus), and the target tells its registered handlers,
// as the tracker does. CameraDevice keeps the focus mode and the camera direction asked for;
// TrackerManager hands out the object tracker, which only keeps whether it runs.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND = -1, UNKNOWN = 0, UNDEFINED = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4 }

		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
		public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (!handlers.Contains(handler)) handlers.Add(handler);
		}

		/// <summary>Host side: the camera now sees the target this way; the registered handlers are told.</summary>
		public void SetStatus(Status status)
		{
			Status before = CurrentStatus;
			CurrentStatus = status;
			foreach (ITrackableEventHandler h in handlers.ToArray())
				if (!(h is Object o) || o) Engine.Guard(() => h.OnTrackableStateChanged(before, status));
		}
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
		public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

		public static CameraDevice Instance { get; internal set; } = new CameraDevice();
		/// <summary>Whether the device camera can focus continuously; set by the host.</summary>
		public bool supportsContinuousAutofocus = true;
		public FocusMode focusMode { get; private set; } = FocusMode.FOCUS_MODE_NORMAL;
		public CameraDirection direction { get; private set; } = CameraDirection.CAMERA_BACK;
		public bool isRunning { get; private set; } = true;

		public bool SetFocusMode(FocusMode mode)
		{
			if (mode == FocusMode.FOCUS_MODE_CONTINUOUSAUTO && !supportsContinuousAutofocus) return false;
			focusMode = mode;
			return true;
		}
		public bool Init(CameraDirection cameraDirection)
		{
			direction = cameraDirection == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : cameraDirection;
			return true;
		}
		public bool Deinit() => true;
		public bool Start() { isRunning = true; return true; }
		public bool Stop() { isRunning = false; return true; }
		public CameraDirection GetCameraDirection() => direction;
	}

	public abstract class Tracker
	{
		public bool IsActive { get; private set; } = true;
		public bool Start() { IsActive = true; return true; }
		public void Stop() => IsActive = false;
	}
	public class ObjectTracker : Tracker { }

	public class TrackerManager
	{
		public static TrackerManager Instance { get; internal set; } = new TrackerManager();
		readonly ObjectTracker objectTracker = new ObjectTracker();
		public T GetTracker<T>() where T : Tracker => objectTracker as T;
	}

	static class VuforiaHost
	{
		internal static void Reset()
		{
			CameraDevice.Instance = new CameraDevice();
			TrackerManager.Instance = new TrackerManager();
		}
	}
}
