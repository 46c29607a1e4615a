using UnityEngine;

/// <summary>
/// Grows the labels (this object's children) in from zero to their starting scale.
/// </summary>
public class LabelFlair : MonoBehaviour {

	public float scaleTime = 0.5f;

	[HideInInspector] public bool labelsScaledIn;

	private Transform[] labels;
	private Vector3[] labelScales;
	private float scaleTimer;

	/// <summary>
	/// Each call restarts the grow. Starting scales are read on the first call rather than in Awake,
	/// because the platform may call this while the labels object is still inactive.
	/// </summary>
	public void ScaleLabelsIn () {
		if (labels == null) {
			labels = new Transform[transform.childCount];
			labelScales = new Vector3[labels.Length];
			for (int i = 0; i < labels.Length; i++) {
				labels[i] = transform.GetChild(i);
				labelScales[i] = labels[i].localScale;
			}
		}
		labelsScaledIn = true;
		scaleTimer = 0;
		SetScales(0);
	}

	void Update () {
		if (labels != null && scaleTimer < scaleTime) {
			scaleTimer += Time.deltaTime;
			SetScales(scaleTimer / scaleTime);
		}
	}

	void SetScales (float t) {
		for (int i = 0; i < labels.Length; i++) {
			labels[i].localScale = Vector3.Lerp(Vector3.zero, labelScales[i], t);
		}
	}
}
