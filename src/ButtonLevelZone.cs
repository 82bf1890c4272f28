/*
 * Level button on the map: Start reads the level's saved state and shows the matching child, plus
 * extra marks for a collected item and for LodaAClassLevel. A click on a button that isn't locked
 * fades the camera out, plays its own animation and sound, and loads the level TIME_TO_LOAD
 * seconds later.
 */
using UnityEngine;

public class ButtonLevelZone : MonoBehaviour {
	
	public enum State{
		unactive, active, finall
	}
	
	public static readonly string PROF_KEY = "b_{0}";
	
	public static readonly float TIME_TO_LOAD = 2.8f; // 1f to fadeout
	
	public string levelName;
	public string zoneName;
	public int objPlusNumber;
	private int state;
	
	public void Start(){
		// 0 locked, 1 open, 2 cleared; a missing key reads as 0, and other values show no state
		// child.
		state = PlayerPrefs.GetInt(string.Format(PROF_KEY, levelName), 0);
		// The item flag uses objPlusNumber minus one, e.g. 3 reads index 2.
		int objRes = PlayerPrefs.GetInt(string.Format(ObjPlusFinisher.PROP_NAME, zoneName, objPlusNumber-1), 0);
		
		if (objRes == 1){ // check contains element
			transform.FindChild("b").gameObject.SetActive(true);
		}
		
		if (state == 0){
			transform.FindChild("unactive").gameObject.SetActive(true);
			// A locked button disables itself, so Update never sees clicks.
			enabled = false; // Не обрабатывать ничего
		}else if (state == 1){
			transform.FindChild("active").gameObject.SetActive(true);
		}else if (state == 2){
			transform.FindChild("clear").gameObject.SetActive(true);
		}
		
		if (GuyConfigGUI.LodaAClassLevel(levelName)){
			transform.FindChild("a").gameObject.SetActive(true);
		}
	}
	
	public void Update(){
		if ( Input.GetMouseButtonDown(0)){
			Camera caCom = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			Ray r = caCom.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r.origin, r.direction, out hit, ButtonSimple.RAY_DISTANCE)) {
				if (hit.collider == collider){ // uraa, load level
					// The delay lets the camera fade play before the scene changes.
					Invoke( "startLevel", TIME_TO_LOAD);
					//Animation
					GameObject cameraGo = GameObject.FindWithTag("MainCamera");
					cameraGo.animation.Play("menu_fadeout");
					
					if (animation){ // Add mimoza animate
						animation.Play();
					}
					
					// Add sound
					if (audio && SoundCheck.Enabled){
						audio.volume = SoundCheck.Volume;
						audio.Play();
					}
				}
			}
		}
	}
	
	private void startLevel(){
		Application.LoadLevel(levelName);
	}
}
