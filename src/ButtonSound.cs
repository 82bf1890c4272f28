/*
 * Label toggle for sound: shows "sound on" or "sound off" from SoundCheck.Enabled, flipping it on
 * click and reading it back.
 */
using UnityEngine;

public class ButtonSound : ButtonSimple {

	// Use this for initialization
	public void Start () {
		ViewTxt = SoundCheck.Enabled;
		
		eventAction += () => { // Add action
			SoundCheck.SoundFlip();
			ViewTxt = SoundCheck.Enabled;
		};
	}
	
	private bool ViewTxt{
		set{
			if (value){
				GetComponent<TextMesh>().text = "sound on";
			}else{
				GetComponent<TextMesh>().text = "sound off";
			}
		}
	}
}
