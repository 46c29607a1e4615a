/*
 * Caches the Player-tagged object and its BallScript at Start, and calls fallout on the ball when
 * that object enters this trigger.
 */
using UnityEngine;

public class WaterTrigger : MonoBehaviour {
	
	private GameObject	m_playerObj;
	private BallScript	m_ballScript;
	
	public void Start()
	{
		GameObject playerObj = GameObject.FindWithTag( "Player" );
		if ( playerObj )
		{
			m_playerObj = playerObj;
			m_ballScript = m_playerObj.GetComponent<BallScript>();
		}
	}
	public void OnTriggerEnter( Collider col )
	{
      if ( col.gameObject == m_playerObj && m_ballScript )
	  {
			m_ballScript.fallout();
      }
	}
}
