// Stand-in for the Everyplay screen-recording service: recording is a flag (there is no screen to
// record here), and a request for the sharing dialog is counted.
public static class Everyplay
{
	static bool recording;
	/// <summary>How many times the sharing dialog was asked for.</summary>
	public static int sharingModalsShown { get; private set; }

	internal static void Reset()
	{
		recording = false;
		sharingModalsShown = 0;
	}

	public static bool IsReadyForRecording() => true;
	public static bool IsRecording() => recording;
	public static void StartRecording() => recording = true;
	public static void StopRecording() => recording = false;
	public static void ShowSharingModal() => sharingModalsShown++;
}
