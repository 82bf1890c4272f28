using UnityEngine;

/// <summary>
/// Music settings kept in PlayerPrefs, and the music object's component: its AudioSource plays at
/// the chosen volume only while music is on, so a change in the menu is heard at once.
/// </summary>
public class MusicChceck : MonoBehaviour
{
	public static readonly float VOLUME_CHANGE_STEEP = 0.1f;
	public static readonly string PREF_MUSIC_ENABLED = "music_enabled";
	public static readonly string PREF_MUSIC_VOLUME = "music_volume";

	public static bool EnabledMusic
	{
		get { return PlayerPrefs.GetInt(PREF_MUSIC_ENABLED, 1) == 1; }
	}

	public static float VolumeMusic
	{
		get { return PlayerPrefs.GetFloat(PREF_MUSIC_VOLUME, 1.0f); }
	}

	public static void MusicFlip()
	{
		PlayerPrefs.SetInt(PREF_MUSIC_ENABLED, EnabledMusic ? 0 : 1);
	}

	/// <summary>
	/// Stores and returns the music volume moved by delta, kept within 0..1.
	/// </summary>
	public static float VolumeMusicAdd(float delta)
	{
		float volume = Mathf.Clamp01(VolumeMusic + delta);
		PlayerPrefs.SetFloat(PREF_MUSIC_VOLUME, volume);
		return volume;
	}

	public void Update()
	{
		audio.volume = VolumeMusic;
		if(EnabledMusic && !audio.isPlaying)
			audio.Play();
		else if(!EnabledMusic && audio.isPlaying)
			audio.Stop();
	}
}
