using UnityEngine;

/// <summary>
/// The book mode's "tap me" prompts, and the book's nodes in page order.
/// </summary>
public class TapMeBookMode : MonoBehaviour {
	public static TapMeBookMode i;

	public GameObject coverTapMe;
	public GameObject digitalToyTapMe;
	public GameObject bookTapMe;

	// Every node of the book, in page order
	public DataNode[] nodes;

	void Awake () {
		i = this;
	}

	public void CoverTapped () {
		coverTapMe.SetActive(false);
	}

	public void DigitalToyTapped () {
		digitalToyTapMe.SetActive(false);
	}

	public void BookTapped () {
		bookTapMe.SetActive(false);
	}

	/// <summary>
	/// The node after this one, or null past the last page.
	/// </summary>
	public DataNode GetNextNode (DataNode node) {
		int n = System.Array.IndexOf(nodes, node) + 1;
		return n < nodes.Length ? nodes[n] : null;
	}

	/// <summary>
	/// The node before this one, or null before the first page.
	/// </summary>
	public DataNode GetLastNode (DataNode node) {
		int n = System.Array.IndexOf(nodes, node) - 1;
		return n >= 0 ? nodes[n] : null;
	}
}
