using UnityEngine;

/// <summary>
/// A tracked card in toy mode. Tracked as a simple tracker is; its content shows while tracked,
/// and a tap opens the viewer on its node.
/// </summary>
public class ToySceneCard : ToyModeSimpleTracker {
	public DataNode myDataNode;
	public GameObject myContent;

	/// <summary>
	/// Also sent by ToySceneController when the x-ray toggles change.
	/// </summary>
	public override void UpdateTracking () {
		myContent.SetActive(isTracking);
	}

	public void OnTap () {
		Viewer.SetNode(myDataNode);
	}
}
