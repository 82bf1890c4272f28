/*
 * Keeps a high/low detail preference in PlayerPrefs, stored as 1 for high and 0 for low, and read
 * as high when unset. At start, each component on this object whose type name appears in
 * componentNames is enabled for high detail and disabled for low.
 */
using UnityEngine;

public class CameraDetailLevel : MonoBehaviour
{
	public static readonly string PREFERENCE_HIGHT_LOW_DETAILS = "preference_hight_low_details";
	public static bool PrefHightLowDetails {
		get {
			int b = PlayerPrefs.GetInt (PREFERENCE_HIGHT_LOW_DETAILS, 1);
			return b == 1 ? true : false;
		}
		set  {
			PlayerPrefs.SetInt (PREFERENCE_HIGHT_LOW_DETAILS, value ? 1 : 0);
		}
	}
	
	public string[] componentNames;
	
	public void Start()
	{
		Component[] c = GetComponents<Component>();
		
		bool highDetails = PrefHightLowDetails;
		
		string s;
		for (int i = 0, maxInt = c.Length; i < maxInt; i++) {
			// A component's ToString gives the object name followed by the type in parentheses, so
			// the text between the first "(" and the next ")" is compared with componentNames.
			s = c[i].ToString().Split('(')[1];
			s = s.Split(')')[0];
			
			for(int j = 0, maxJ = componentNames.Length; j < maxJ; j++) {
				if(s == componentNames[j]) {
					(c[i] as MonoBehaviour).enabled = highDetails;
				}
			}
		}
	}
}
