/*
 * Unlocks the extra level button once every other level button under the same parent passes
 * GuyConfigGUI.LodaAClassLevel, by writing its saved state to 1.
 */
using UnityEngine;

public class ButtonLevelExtra : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
		stateButtonExtra();
	}
	
	/* Проверят были ли открыты все уровни и если да и кнопка EXTRA еще не открыта, то открывает ее.
	 */
	private void stateButtonExtra(){
		// All siblings but two must pass, e.g. 7 children under the parent need 5.
		int maxLevels = transform.parent.GetChildCount()-2;
		int currentOpenLevels = 0;
		foreach(Transform tr in transform.parent.transform){
			ButtonLevelZone btnNotExtraZone = tr.GetComponent<ButtonLevelZone>();
			ButtonLevelExtra btnExtra = tr.GetComponent<ButtonLevelExtra>();
			// Только если это не конпка Extra.
			if (btnNotExtraZone != null && btnExtra == null && 
				GuyConfigGUI.LodaAClassLevel(btnNotExtraZone.levelName)){
				currentOpenLevels++;
			}
		}
		
		if (currentOpenLevels == maxLevels){
			ButtonLevelZone btnZone = GetComponent<ButtonLevelZone>();
			int state = PlayerPrefs.GetInt(string.Format(ButtonLevelZone.PROF_KEY, btnZone.levelName), 0);
			// Only state 0 is changed, so a state of 2 stays.
			if (state == 0){ // Если не была открытая, то открыть.
				PlayerPrefs.SetInt(string.Format(ButtonLevelZone.PROF_KEY, btnZone.levelName), 1);
			}
		}
	}
}
