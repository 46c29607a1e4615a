/*
 * Spawns coinPrefab copies at this transform, each kicked by a random upward impulse, until
 * coinsToAdd is counted down to zero.
 */
using UnityEngine;

public class CoinExplosionAddition : MonoBehaviour {
	
	public int coinsToAdd;
	public GameObject coinPrefab;
	
	public void StartCoins(){
		while (coinsToAdd > 0){
			
			GameObject newCoin = Instantiate(coinPrefab, transform.position, transform.rotation);
			newCoin.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-3, 3), Random.Range(1, 10), 0), ForceMode.Impulse);
			
			coinsToAdd--;
		}
	}
}
