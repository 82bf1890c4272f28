/*
 * Level exit trigger: when the guy enters it, stores progress flags in PlayerPrefs under keys
 * built from ButtonLevelZone.PROF_KEY, stops the timer on the object tagged time_stat and sends
 * checkObjPlus to this object. The next level's name is read from GuyConfigGUI at Start.
 */
using UnityEngine;

public class Exiter : MonoBehaviour
{
	private string nexLevelUnlock;

	void Start()
	{
		GameObject goConfigGui = GameObject.FindWithTag(Tags.guy_config);
		if (goConfigGui != null)
		{
			nexLevelUnlock = goConfigGui.GetComponent<GuyConfigGUI>().nextLevelName;
		}
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.tag == Tags.guy && nexLevelUnlock.Length > 0)
		{
			// сохранение инфы следующего уровня
			string nextLevelKey = string.Format(ButtonLevelZone.PROF_KEY, nexLevelUnlock);
			// A missing key reads as 0, and the flag is set to 1 only from 0, so a higher stored
			// value is kept.
			int nextLevelFlag = PlayerPrefs.GetInt(nextLevelKey, 0);			
			if (nextLevelFlag == 0)
			{
				PlayerPrefs.SetInt(nextLevelKey, 1);
			}
			
			// сохранение инфы о текущем уровне
			string currentKey = string.Format(ButtonLevelZone.PROF_KEY, Application.loadedLevelName);
			// Here a missing key reads as 1; the flag is raised to 2 and never lowered.
			int currentLevelFlag = PlayerPrefs.GetInt(currentKey, 1);
			if (currentLevelFlag < 2)
			{
				PlayerPrefs.SetInt(currentKey, 2);
			}
			
			
			GameObject.FindWithTag(Tags.time_stat).SendMessage("StopCount");
			SendMessage("checkObjPlus", SendMessageOptions.DontRequireReceiver);
		}
	}
}
