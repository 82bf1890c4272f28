/*
 * Drives one texture-choice button. At start it adds up the per-object values stored in
 * PlayerPrefs for one zone, and it leaves the button locked and the component disabled unless the
 * sum reaches zoneObjCount. Once unlocked, a left click whose ray hits this button's own collider
 * stores texNumber as the chosen guy texture. Each frame the child objects show whether this
 * button's number is the stored choice.
 */
using UnityEngine;

public class ButtonTextureChange : MonoBehaviour
{
	public int texNumber;
	
	public string zoneName;
	public int zoneObjCount;
	
	public bool alwaysOn;
	
	private GameObject m_gLock;
	private GameObject m_gSelected;
	private GameObject m_gUnlock;
	
	public void Start()
	{
		m_gLock = transform.FindChild ("lock").gameObject;
		m_gSelected = transform.FindChild ("selected").gameObject;
		m_gUnlock = transform.FindChild ("unlocked").gameObject;
		buttonLock();
		
		// Each key is built from zoneName and the object index. For example, with zoneObjCount 3
		// and stored values 1, 1, 0, the sum is 2, which is below 3, so the button stays locked.
		int collected = 0;
		for (int i=0; i<zoneObjCount; i++) {
			collected += PlayerPrefs.GetInt(string.Format (ObjPlusFinisher.PROP_NAME, zoneName, i), 0);
		}
		
		if(collected < zoneObjCount) {
			buttonLock ();
			enabled = false;
			return;
		}
		
		buttonUnlock();
	}
	
	public void Update()
	{
		if(enabled == false) {
			return;
		}
		
		// The choice is read before the click is handled, so a new choice shows as selected on the
		// next frame.
		int select = PlayerPrefs.GetInt(GuyTexture.PREF_GUY_USED_TEXTURE, 0);
		
			if (Input.GetMouseButtonDown (0)) {
				Camera camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera> ();
				Ray ray = camera.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray.origin, ray.direction, out hit, ButtonSimple.RAY_DISTANCE) && hit.collider == collider) {
					//audio clip
					if (audio && SoundCheck.Enabled) {
						audio.volume = SoundCheck.Volume;
						audio.Play ();
					}
					
					PlayerPrefs.SetInt(GuyTexture.PREF_GUY_USED_TEXTURE, texNumber);
				}
			}
		
		if(select == texNumber) {
			buttonSelect();
		}
		else {
			buttonUnlock ();
		}
	}
	
	private void buttonLock()
	{
		m_gLock.SetActive(true);
		m_gSelected.SetActive (false);
		m_gUnlock.SetActive (false);
	}
	
	/// <summary>
	/// The selected state shows the selected child together with the unlocked child, not in place
	/// of it.
	/// </summary>
	private void buttonSelect()
	{
		m_gLock.SetActive (false);
		m_gSelected.SetActive (true);
		m_gUnlock.SetActive (true);
	}
	
	private void buttonUnlock()
	{
		m_gLock.SetActive (false);
		m_gSelected.SetActive (false);
		m_gUnlock.SetActive (true);
	}
}
