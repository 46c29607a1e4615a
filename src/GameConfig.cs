/*
 * Keeps a global pause flag as 0 or 1 and applies it by setting Time.timeScale to 0 or 1.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class GameConfig : MonoBehaviour {
	static private int m_paused = 0;
	static public bool getPaused()
	{
		return ( m_paused == 1 );
	}
	static public void setPaused( bool paused )
	{
		m_paused = paused ? 1:0;
		
		if (  m_paused == 1 )
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	static public void togglePause()
	{
		// XOR with 1 flips the flag between 0 and 1.
		m_paused ^= 1;
		setPaused( m_paused == 1 );
	}
}
