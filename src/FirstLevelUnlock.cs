using UnityEngine;

/// <summary>
/// Автоматическая разблокировка первого уровня для данного игрока.
/// </summary>
public class FirstLevelUnlock : MonoBehaviour
{
	/// <summary>
	/// Unlocks the first level on first launch without touching a value already raised to
	/// completed.
	/// </summary>
	void Start()
	{
		int flag = PlayerPrefs.GetInt(string.Format(ButtonLevelZone.PROF_KEY, "level1_1"), 0);			
		if (flag == 0)
		{
			PlayerPrefs.SetInt(string.Format(ButtonLevelZone.PROF_KEY, "level1_1"), 1);
		}
	}

	void Update()
	{
	}
}
