/*
 * Label toggle for music: shows "music on" or "music off" from MusicChceck.EnabledMusic, flipping
 * it on click and reading it back.
 */
using UnityEngine;

public class ButtonMusic : ButtonSimple {

	// Use this for initialization
	public void Start () {
		MusicOn = MusicChceck.EnabledMusic; // Check start volume
		
		eventAction += () => { // Add action
			MusicChceck.MusicFlip(); // have flip
			MusicOn = MusicChceck.EnabledMusic; // Check start volume
		};
	}
	
	private bool MusicOn{
		set{
			if (value){
				GetComponent<TextMesh>().text = "music on";
			}else{
				GetComponent<TextMesh>().text = "music off";
			}
		}
	}
}
