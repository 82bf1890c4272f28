using UnityEngine;

/// <summary>
/// Sound settings kept in PlayerPrefs: on by default, volume 0 to 1, 1 by default.
/// </summary>
public class SoundCheck
{
	public static readonly string PREF_SOUND_ENABLED = "sound_enabled";
	public static readonly string PREF_SOUND_VOLUME = "sound_volume";

	public static bool Enabled
	{
		get { return PlayerPrefs.GetInt(PREF_SOUND_ENABLED, 1) == 1; }
	}

	public static float Volume
	{
		get { return PlayerPrefs.GetFloat(PREF_SOUND_VOLUME, 1.0f); }
	}

	public static void SoundFlip()
	{
		PlayerPrefs.SetInt(PREF_SOUND_ENABLED, Enabled ? 0 : 1);
	}

	/// <summary>
	/// Stores and returns the volume moved by delta, kept within 0..1.
	/// </summary>
	public static float AddVolume(float delta)
	{
		float volume = Mathf.Clamp01(Volume + delta);
		PlayerPrefs.SetFloat(PREF_SOUND_VOLUME, volume);
		return volume;
	}
}
