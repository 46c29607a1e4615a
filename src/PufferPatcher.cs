/*
 * While fish1 is not attacking, shrinks fish2 toward nothing and greys fish1's puffish_Baked
 * material.
 */
using UnityEngine;

public class PufferPatcher : MonoBehaviour {
	public Animation fish1;
	public Animation fish2;
		
	void Update () {
		if(!fish1.IsPlaying("Attack"))
		{
			fish2.transform.localScale = Vector3.Lerp(fish2.transform.localScale, Vector3.zero, 0.5f);
			fish1.transform.Find("puffish_Baked").GetComponent<Renderer>().material.color = new Color(150f/255f, 150f/255f, 150f/255f, 1);
		}
	}
}
