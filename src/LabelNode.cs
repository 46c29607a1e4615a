/*
 * Ties a clickable label to a NodeInfo entry. Start finds a DataNode among its parents, info
 * returns the definition text, and a click passes this label to Viewer.SetNodeLabel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LabelNode : MonoBehaviour {
	private DataNode mParentData;
	
	public NodeInfo nInfo;
	
	public DataNode parentNode
	{
		get { return mParentData; }
	}
	public string info 
	{ 
		get { return nInfo.definition; }
	}
	
	public string infoKey
	{
		// For example, category "A" and subCategory "B" give "A_B".
		get { return nInfo.category + "_" + nInfo.subCategory; }
	}
	
	void Start()
	{
		mParentData = transform.GetComponentInParents<DataNode>();
		if(mParentData == null)
		{
			Debug.Log(name + " LabelNode not attached to a DataNode");
		}
	}

	void OnClick()
	{
		Viewer.SetNodeLabel(this);
	}
}
