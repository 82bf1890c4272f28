/*
 * Raises sound volume by 0.1 per click and sends the value AddVolume returns to the sibling
 * "volume view".
 */
using UnityEngine;

public class ButtonSoundUp : ButtonSimple {
	
	private GameObject m_view;
	
	// Use this for initialization
	public void Start () {
		m_view = transform.parent.FindChild("volume view").gameObject;
		m_view.SendMessage("SetViews", SoundCheck.Volume);
		eventAction += () => { // Add action
			m_view.SendMessage("SetViews", SoundCheck.AddVolume(MusicChceck.VOLUME_CHANGE_STEEP));
		};
	}
}
