/*
 * Toggle button for detail level: its label shows high or low, read from
 * CameraDetailLevel.PrefHightLowDetails at load and written back on each click.
 */
using UnityEngine;

public class ButtonDetailLevel : Button {
	
	public string txtHight = "Detail - Hight";
	public string txtLow = "Detail - Low";
	
	private TextMesh m_txt;
	
	private bool m_statusHight = true; // True = Hight, false = low

	public void Awake(){
		//точно локально
		StatusHight = CameraDetailLevel.PrefHightLowDetails; // load prefs
		
		// Runs through the base Action after the blink, flipping the value and saving it.
		eventAction += () => {
			StatusHight = !StatusHight;
			CameraDetailLevel.PrefHightLowDetails = StatusHight;
		};
	}
	// Меняет статус боженоги и все такое, фишка локальная
	private bool StatusHight{
		set{
			// Only local
			if (m_txt == null){
				m_txt = GetComponent<TextMesh>();
			}
			
			m_statusHight = value;
			if (m_statusHight){
				m_txt.text = txtHight;
			}else{
				m_txt.text = txtLow;
			}
		}
		get{
			return m_statusHight;
		}
	}
}
