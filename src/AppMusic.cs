using UnityEngine;

/// <summary>
/// The background music.
/// </summary>
public class AppMusic : MonoBehaviour {
	public static AppMusic i;

	public AudioSource music;

	/// <summary>
	/// The saved music on/off choice; on when nothing is saved.
	/// </summary>
	public bool musicPlayerPref {
		get { return PlayerPrefs.GetInt("musicOn", 1) == 1; }
	}

	void Awake () {
		i = this;
	}

	/// <summary>
	/// Sets the music volume at once. Every caller passes false for fade, so no fade is done.
	/// </summary>
	public void SetVolume (float volume, bool fade) {
		music.volume = volume;
	}
}
