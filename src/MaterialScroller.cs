using UnityEngine;

public class MaterialScroller : MonoBehaviour {

	public Vector2 scrollAmount;
	
	void Start(){
		
		// A zero scroll never changes the offset, so Update is switched off.
		if (scrollAmount == Vector2.zero) enabled = false; // disable to save calls
	}
	
	// Update is called once per frame
	void Update () {
		
		// Accessing material creates a per-renderer instance, so other objects sharing it do not
		// scroll.
		GetComponent<Renderer>().material.mainTextureOffset += scrollAmount * Time.deltaTime;
	}
	
	void ChangeScrollAmount(Vector2 _newAmount){
		scrollAmount = _newAmount;
		enabled = scrollAmount != Vector2.zero;
	}
}
