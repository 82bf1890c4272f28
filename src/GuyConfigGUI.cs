/*
 * Holds per-level setup for the player character and applies it in Start. It throws up to two
 * starting beams without spending the line budget, passes beamDistance to the Guy and gives the
 * GUI exclusion areas to the finger controller. The Guy's throw event counts maxLinesCount down;
 * at zero, throwing stops and the GUI counter is shown, and AddLinesCount reverses that. Static
 * helpers write and read a per-level PlayerPrefs flag that is set when the level ends within the
 * aClassLevel time.
 */
using UnityEngine;

public class GuyConfigGUI : MonoBehaviour {
	public GameObject tutorial;
	public GameObject guyExiter;
	public GameGui gameGui;
	public GuiRoot[] excludedGuiAreas;
	
	public int maxLinesCount = 10;	
	
	public Vector3 startBeamLeft = Vector3.up, startBeamRight = Vector3.zero;
	public string nextLevelName = string.Empty;
	public float beamDistance = 10.5f;
	/// <summary>
	/// SaveAClassLevel reads this as minutes:seconds:hundredths, so "1:30:50" gives 60 + 30 + 0.5 =
	/// 90.5 seconds.
	/// </summary>
	public string aClassLevel = "0:01:00";
	public static readonly string PROF_A_CLASS = "a_class_level:{0}-{1}";
	
	private Guy m_guy;
	/// <summary>
	/// Set before each starting throw so the throw event handler skips one decrement.
	/// </summary>
	private bool m_protectBeamThrow = false;

	public static void SaveAClassLevel(string levelName)
	{
		TimeStat.LevelNumber lv = TimeStat.GetLevelNumber(levelName);	
		TimeStat ts = GameObject.FindWithTag(Tags.time_stat).GetComponent<TimeStat>();
		if (lv == null) return;
		string prof = string.Format(PROF_A_CLASS, lv.word, lv.level);
		int isExist = PlayerPrefs.GetInt(prof, 0);
		
		string[] all = GameObject.FindWithTag(Tags.guy_config).GetComponent<GuyConfigGUI>().aClassLevel.Split(':');
		float maxTime = float.Parse(all[0]) * 60 + float.Parse(all[1]) + float.Parse(all[2]) / 100;
		
		// The flag is only ever set to 1 here and never cleared, so a slower later run keeps a
		// flag already earned.
		if (ts.CurrentTime <= maxTime && isExist == 0) {
			PlayerPrefs.SetInt (prof, 1);
		}
	}
	
	public static bool LodaAClassLevel(string levelName)
	{
		if (levelName == null) return false;
		
		TimeStat.LevelNumber lv = TimeStat.GetLevelNumber(levelName);	
		if (lv == null) return false;
		string prof = string.Format(PROF_A_CLASS, lv.word, lv.level);
		return PlayerPrefs.GetInt(prof, 0) == 1;
	}

	
	
	public void GoNextLevel(Vector3 position)
	{
		if (guyExiter != null) {
			guyExiter.transform.position = position;
			guyExiter.SetActive(true);
		 	guyExiter.GetComponent<GuyExiter>().enabled = true;
		}
	}
	
	private void ProtectBeam() {
		startBeamLeft.z = 0;
		startBeamRight.z = 0;
		
		// Zeroing z keeps beams in the XY plane. A zero-length vector stays zero after
		// normalizing, and Start treats that as no beam.
		startBeamLeft = startBeamLeft.normalized;
		startBeamRight = startBeamRight.normalized;

	}
	
	public void AddLinesCount(int i) 
	{
		// The count is tested before adding, so throwing is switched back on only when the budget
		// had been used up.
		if (maxLinesCount <= 0) {
			m_guy.ActiveThrowsLine();
			m_guy.transform.FindChild ("fx_beam_area").SendMessage("ShowBeam");
			gameGui.HideCounter();
		}
		maxLinesCount += i;
	}
	
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(transform.position, Vector3.one * 0.15f);
		
		ProtectBeam();
		GameObject guy = GameObject.FindWithTag(Tags.guy);
		if (guy == null) return;
		Vector3 p = guy.transform.position;
		
		Gizmos.color = Color.white;
		Gizmos.DrawRay(p,startBeamLeft);
		Gizmos.DrawRay(p,startBeamRight);
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(p + startBeamLeft, 0.1f);
		Gizmos.DrawSphere(p + startBeamRight, 0.1f);
		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere(p, beamDistance);
		
	}
		
		
	// Use this for initialization
	public void Start () {
		
		m_guy = GameObject.FindWithTag(Tags.guy).GetComponent<Guy>();
		m_guy.eventCutLine += delegate() {
			if (tutorial != null) {
				Destroy (tutorial);
				tutorial = null;	
			}
		};
		
		
		m_guy.eventThrowLine += delegate() {
			
			if (m_protectBeamThrow) {
				m_protectBeamThrow = false;
				return;
			}
			
			
			if (--maxLinesCount <= 0) {
				maxLinesCount = 0;
				m_guy.StopThrowsLine();
				m_guy.transform.FindChild ("fx_beam_area").SendMessage("HideBeam");
				gameGui.ShowCounter();
			}
		};
		
		
		
		

		ProtectBeam();
		// Saved and restored around the starting throws so they leave the budget unchanged,
		// whatever the handler did to it.
		int copyBeams = maxLinesCount;
		
		// With the defaults only the left beam (straight up) is thrown, because the right one is
		// zero.
		if (startBeamLeft != Vector3.zero) {
			m_protectBeamThrow = true;
			m_guy.SendMessage("ThrowBean", startBeamLeft);	
		}
		if (startBeamRight != Vector3.zero) {
			m_protectBeamThrow = true;
			m_guy.SendMessage("ThrowBean", startBeamRight);	
		}
		
		maxLinesCount = copyBeams;
		
		m_guy.BeamDistance = beamDistance;
		// A budget of zero or less starts the level with throwing stopped and the beam effect
		// hidden.
		if (maxLinesCount <= 0) {
			m_guy.StopThrowsLine();
			m_guy.transform.FindChild ("fx_beam_area").animation.Stop();
			m_guy.transform.FindChild ("fx_beam_area").SendMessage("HideBeam");
		}
		
		GameObject finger = GameObject.FindWithTag(Tags.finger_controller);
		
		FingerController fc = finger.GetComponent<FingerController>();
		fc.ExcludedAreas = excludedGuiAreas;
		
		
		
	}
	

}
