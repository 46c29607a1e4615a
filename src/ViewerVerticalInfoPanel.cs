/*
 * Mirrors the viewer's name, description, header and button colors onto this vertical panel every
 * frame. Start caches the first child widget of each button sprite as that button's text.
 */
using UnityEngine;

public class ViewerVerticalInfoPanel : MonoBehaviour {

	public Viewer viewer;
	
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel descriptionHeaderLabel;
	public UISprite modelBtnSprite;
	public UISprite sceneBtnSprite;
	
	// allow us to access the btn text widget
	UIWidget modelBtnText;
	UIWidget sceneBtnText;
	
	void Start(){
		modelBtnText = modelBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
		sceneBtnText = sceneBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
		
		nameLabel.text = viewer.nameLabel.text;
		
		// check to see if text needs updating (avoid frequent resizes)
		if (descriptionLabel.text != viewer.descriptionLabel.text){

			// The label's parent is expected to carry both the UIPanel and the UIScrollView that
			// gets reset.
			UIPanel scrollingPanel = descriptionLabel.transform.parent.GetComponent<UIPanel>();
			UIScrollView scrollView = scrollingPanel.GetComponent<UIScrollView>();

			BoxCollider col = descriptionLabel.GetComponent<BoxCollider>();

			descriptionLabel.text = viewer.descriptionLabel.text;

			// resize collider
			col.size = new Vector3(descriptionLabel.width, descriptionLabel.height, 0);
			// Width and height are ints, so the halves round down: a label 301 wide centers at
			// 150. The box spans right and down from the label's origin.
			col.center = new Vector3(descriptionLabel.width/2, -descriptionLabel.height/2, 0f);

			// ResetPosition
			scrollView.ResetPosition();
		}
		
		descriptionHeaderLabel.text = viewer.descriptionHeaderLabel.text;
		
		// colors
		
		modelBtnSprite.color = viewer.modelBtnSprite.color;
		sceneBtnSprite.color = viewer.sceneBtnSprite.color;
		
		modelBtnText.color = viewer.modelBtnText.color;
		sceneBtnText.color = viewer.sceneBtnText.color;
	}
}
