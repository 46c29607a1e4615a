/*
 * Caches the Player-tagged object and its BallScript at Start; when that object enters the
 * trigger, calls victory and moves the game manager to the score display state.
 */
using UnityEngine;


public class VictoryTrigger : MonoBehaviour {
	private GameObject	m_playerObj;
	private BallScript	m_ballScript;
	
	public void Start()
	{
		m_playerObj = GameObject.FindWithTag( "Player" );
		if ( m_playerObj )
		{
			m_ballScript = m_playerObj.GetComponent<BallScript>();
		}
	}
	public void OnTriggerEnter( Collider col )
	{
      if ( col.gameObject == m_playerObj && m_ballScript )
	  {
			m_ballScript.victory();
			GameManager.enterState( GameScript.State.SHOWSCORE.ToString() );
      }
	}
}
