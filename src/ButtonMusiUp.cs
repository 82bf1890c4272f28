/*
 * Raises music volume one step per click and shows the new value on the sibling named "volume
 * view" through its SetViews message.
 */
using UnityEngine;

public class ButtonMusiUp : ButtonSimple {
	
	private GameObject m_view;
	
	// Use this for initialization
	public void Start () {
		m_view = transform.parent.FindChild("volume view").gameObject;
		m_view.SendMessage("SetViews", MusicChceck.VolumeMusic);
		eventAction += () => { // Add action
			m_view.SendMessage("SetViews", MusicChceck.VolumeMusicAdd(MusicChceck.VOLUME_CHANGE_STEEP));
		};
	}
}
