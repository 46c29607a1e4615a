using UnityEngine;

public class Match3CoinFly : MonoBehaviour {

	public int coinsToAdd;
	public Vector3 spawnPos;
	/// <summary>
	/// Carries a CoinExplosionCoin (and the Rigidbody it needs), which flies the coin to the counter
	/// and sends AddCoin.
	/// </summary>
	public GameObject coinPrefab;

	/// <summary>
	/// Spawns all pending coins at spawnPos; coinsToAdd ends at zero.
	/// </summary>
	public void StartCoins () {
		while (coinsToAdd > 0) {
			Instantiate(coinPrefab, spawnPos, transform.rotation);
			coinsToAdd--;
		}
	}
}
