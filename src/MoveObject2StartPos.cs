/*
 * Persists across scene loads to remember the zone of the level it was built in. When the menu
 * scene (build index 2) loads, it moves the menu arrow to that zone and destroys itself.
 */
using UnityEngine;

public class MoveObject2StartPos : MonoBehaviour {
	public static readonly int MENU_SCENE_INDEX = 2;
	
	private int m_zoneNumber = -1;
	
	
	
	public static void Build() {
		GameObject o = new GameObject("move object 2 start pos");
		o.AddComponent(typeof(MoveObject2StartPos));
		DontDestroyOnLoad(o);
	}
	
	// Use this for initialization
	public void Start () {
		string[] tmp = Application.loadedLevelName.Split('_');
		// Drops the first five characters of the part before the first underscore, so "abcde4_2"
		// gives zone 4.
		string zonename = tmp[0].Substring(5);
		m_zoneNumber = int.Parse(zonename);
	}
	
	public void OnLevelWasLoaded(int level) {
		if (level == MENU_SCENE_INDEX) {
			 
			GameObject c = GameObject.Find("move camera");
			if (c != null) {
				c.transform.GetChild(1).gameObject.SetActive(true);
			}
			
			GameObject arrow = GameObject.Find("arrow");
			if (arrow != null) {
				ButtonArrow arr = arrow.GetComponent<ButtonArrow>();
				// The arrow position is zero-based, one below the zone number.
				arr.GoToPositionWait(m_zoneNumber - 1);
			}
			
			Destroy (gameObject);
		}
	}
}
