/*
 * Shows the level-complete screen. It is disabled at start; Show enables it, plays its animation
 * and reads whether this level is A-class. While it is enabled, the pause GUI is turned off, and
 * each OnGUI draws layered textures and labels, each with its own alpha field. It shows the
 * current run time and the stored time for the level and offers three buttons that send FadeOut.
 * The continue button keeps GuyConfigGUI's next level, the retry button sets it to the current
 * level, and the menu button sets it to "menu".
 */
using UnityEngine;

public class ClearScreen : GuiRoot
{
	public Texture2D igBg;
	public Texture2D ig1;
	public Texture2D ig2;
	public Texture2D igAOn;
	public Texture2D igAOff;
	public Texture2D ig3;
	
	public Texture2D igButton;
	public Texture2D igButtonR;
	public Texture2D igButtonM;
	
	public Rect rBg;
	public Rect rI1;
	public Rect rI2;
	public Rect rI3;
	public Rect rA;
	
	public Rect rButton;
	public Rect rButtonR;
	public Rect rButtonM;
	
	public float dBg;
	public float d1;
	public float d2;
	public float dA;
	public float d3;
	
	public float dButton;
	public float dButtonR;
	public float dButtonM;
	
	public Rect rTxt1;
	public Rect rTxt2;
	
	public float dTxt1;
	public float dTxt2;
	
	public GUISkin skin;
	
	public Rect aClassTxtPos;
	
	public float dClassTxt;
	
	private Color cT1 = new Color (0.01f, 0.65f, 0.6f, 1.0f);
	private Color cT2 = new Color (0.01f, 0.44f, 0.4f, 1.0f);
	
	private GuyConfigGUI conGUI;
	
	private bool isAClassLevel = false;
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, CatchPoint.COLLID_R);
	}
	
	public void Awake()
	{
		enabled = false;
	}
	
	public void Start()
	{
	}
	
	public void OnEnable()
	{
		GameObject.FindWithTag (Tags.pause).GetComponent<PauseGUI> ().enabled = false;
	}
	
	public void Update()
	{
	}
	
	public new void OnGUI()
	{
		// Layout is authored for an 800-pixel-wide screen. For example, a 1600-wide screen doubles
		// every rect.
		float mSc = Screen.width / 800.0f;
		Color c = GUI.color;
		
		GUI.skin = skin;
		GUI.depth = 21;
		
		GUI.matrix = Matrix4x4.Scale(new Vector3(mSc, mSc, 1));
		c.a = dBg;
		GUI.color = c;
		GUI.DrawTexture(rBg, igBg);
		
		c.a = d1;
		GUI.color = c;
		GUI.DrawTexture(rI1, ig1);
		
		c.a = d2;
		GUI.color = c;
		GUI.DrawTexture(rI2, ig2);
		
		TimeStat.LevelNumber ln = TimeStat.GetLevelNumber(Application.loadedLevelName);
		// Both time labels are skipped when the level name gives no level number.
		if(ln != null) {
			string str = string.Format(TimeStat.USER_PREF_LEVEL_TIME, ln.word, ln.level);
		
			float ut = PlayerPrefs.GetFloat(str, 0.0f);
			float cTime = PlayerPrefs.GetFloat(TimeStat.PREF_CURENT_TIME);
			
			// Times are shown as minutes, seconds and hundredths. For example, 83.456 s gives i =
			// 8345, then 1, 23 and 45, shown as "01:23:45".
			int i = (int)(cTime * 100.0f);
			int m = i / 6000;
			int r = (i % 6000)/ 100;
			int ms = i % 100;
			
			cT1.a = dTxt1;
			GUI.color = cT1;
			GUI.Label(rTxt1, string.Format ("{0:00}:{1:00}:{2:00}", m, r, ms));
			
			i = (int)(ut * 100.0f);
			
			m = i / 6000;
			r = (i % 6000)/ 100;
			ms = i % 100;
			
			cT2.a = dTxt2;
			GUI.color = cT2;
			GUI.Label(rTxt2, string.Format ("{0:00}:{1:00}:{2:00}", m, r, ms));
		}
		
		c.a = d3;
		GUI.color = c;
		GUI.DrawTexture(rI3, ig3);
		
		// GuyConfigGUI is looked up on the first draw and then cached.
		if(conGUI == null) {
			conGUI = GameObject.FindWithTag (Tags.guy_config).GetComponent<GuyConfigGUI>();
		}
		
		c.a = dA;
		GUI.color = c;
		GUI.DrawTexture(rA, isAClassLevel ? igAOn : igAOff);
		
		c.a = dClassTxt;
		GUI.color = c;
		GUI.Label(aClassTxtPos, conGUI.aClassLevel);
		
		c.a = dButton;
		GUI.color = c;
		// Continue only sends FadeOut, so GuyConfigGUI's existing nextLevelName decides where play
		// goes next.
		if(GUI.Button(rButton, igButton)) {
			GameObject.FindWithTag (Tags.fade).SendMessage("FadeOut");
		}
		
		c.a = dButtonR;
		GUI.color = c;
		// Retry points nextLevelName at the level currently loaded before fading.
		if(GUI.Button (rButtonR, igButtonR)) {
			GameObject.FindWithTag (Tags.guy_config).GetComponent<GuyConfigGUI>().nextLevelName = Application.loadedLevelName;
			GameObject.FindWithTag (Tags.fade).SendMessage("FadeOut");
		}
		
		c.a = dButtonM;
		GUI.color = c;
		// Menu also calls MoveObject2StartPos.Build after starting the fade.
		if(GUI.Button (rButtonM, igButtonM)) { 
			GameObject.FindWithTag (Tags.guy_config).GetComponent<GuyConfigGUI>().nextLevelName = "menu";
			GameObject.FindWithTag (Tags.fade).SendMessage("FadeOut");
			
			MoveObject2StartPos.Build ();
		}
	}
	
	public new void Show()
	{
		enabled = true;
		animation.Play ();
		
		isAClassLevel = GuyConfigGUI.LodaAClassLevel(Application.loadedLevelName);
	}
}
