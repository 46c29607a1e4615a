/*
 * Each spawned coin flies freely for a random time, then turns kinematic and glides to the object
 * named coinFlyToPoint. Touching that object, or three seconds after the glide begins, sends
 * AddCoin to the controller object and removes the coin.
 */
using UnityEngine;
using System.Collections;

public class CoinExplosionCoin : MonoBehaviour {
	
	float timeToFlyFor = 1f;
	public float minTimeToFlyFor = 0.5f;
	public float maxTimeToFlyFor = 1.5f;
	
	public string controllerName = "_CoinManager";
	
	Transform coinFlyToPoint;
	
	bool flyingTowardsPoint;
	float startTime;
	Vector3 oldPos;
	
	void Start(){
			
		coinFlyToPoint = GameObject.Find("coinFlyToPoint").transform;
		timeToFlyFor = Random.Range(minTimeToFlyFor, maxTimeToFlyFor);
		StartCoroutine("Countdown");
	}
	
	IEnumerator Countdown(){
		yield return new WaitForSeconds(timeToFlyFor);
		
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		flyingTowardsPoint = true;
		
		startTime = Time.time;
		oldPos = transform.position;
		
			
		yield return new WaitForSeconds(3f);
			
		GameObject.Find(controllerName).SendMessage("AddCoin");
		Destroy(gameObject);
	}
	
	void Update(){
		
		if (flyingTowardsPoint){
			
			// The factor doubles elapsed time, so the coin arrives after 0.5 s and then stays
			// clamped at the point.
			transform.position = Vector3.Lerp(oldPos, coinFlyToPoint.position, (Time.time - startTime) * 2);
		}
	}
	
	void OnTriggerEnter(Collider _col){
		if (_col.name == "coinFlyToPoint"){
			GameObject.Find(controllerName).SendMessage("AddCoin");
			Destroy(gameObject);
		}
	}
}
