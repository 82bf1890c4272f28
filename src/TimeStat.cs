/*
 * Level stopwatch drawn on screen as minutes, seconds and hundredths, starting only after an
 * initial delay. StopCount freezes the time and always stores it in PlayerPrefs as the current
 * run. If the run is faster, it is also stored as the best time for the level parsed from the
 * loaded scene name. StopCount then calls GuyConfigGUI.SaveAClassLevel.
 */
using System.Text.RegularExpressions;

using UnityEngine;

public class TimeStat : GuiRoot
{
	/// <summary>
	/// Filled with world and level numbers, e.g. world 2, level 3 gives "time_stat_level_time:2-3".
	/// </summary>
	public static readonly string USER_PREF_LEVEL_TIME = "time_stat_level_time:{0}-{1}";

	public static readonly string PREF_CURENT_TIME = "curent_time_level";

    public static LevelNumber GetLevelNumber(string levelName)
    {
        // Expects names like "level2_3": text after "level" is split on '_' into world and level
        // numbers. A name without "level" or '_' gives null.
        string[] numbers = Regex.Split(levelName, "level");
        if (numbers.Length < 2 || !numbers[1].Contains("_")) return null;
        // Pieces after a second '_' are ignored: "1_2_b" still gives world 1, level 2.
        string[] letters = numbers[1].Split('_');
        int w = 0;
        int l = 0;
        if (int.TryParse(letters[0], out w) && int.TryParse(letters[1], out l))
        {
            return new LevelNumber(w, l);
        }
        return null;
    }

    public GUISkin skin;

    public Texture2D img;

    public Rect allPos;

    public Rect imgPos;

    public Rect txtPos;

	public float offsetStartTime = 2f;

    private float time;

    private bool stopCount;

    public void OnGUI()
    {
        // Layout rects live in an 800-pixel-wide space, and one factor taken from screen width
        // scales both axes.
        float scale = Screen.width / 800.0f;
        GUI.skin = this.skin;
        GUI.depth = 14;
        GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1));

        // Works in hundredths: 75.456 s gives itime 7545, so min 1, sec 15, hundredths 45, shown
        // as 01:15:45.
        int itime = (int)(time * 100.0f);
        int min = itime / 6000;
        int sec = (itime % 6000) / 100;
        int msec = itime % 100;

        string text = string.Format("{0:00}:{1:00}:{2:00}", min, sec, msec);

        GUI.BeginGroup(this.allPos);
        GUI.DrawTexture(this.imgPos, this.img);
        GUI.Label(this.txtPos, text);
        GUI.EndGroup();
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(this.transform.position, 0.15f);
    }

    public void Start()
    {
        time = 0.0f;
    }

    public void Update()
    {
        if (stopCount)
            return;

		// The delay is consumed from the public field itself, and the frame that crosses zero adds
		// nothing to time.
		if (offsetStartTime > 0f) {
			offsetStartTime -= Time.deltaTime;
			return;
		}

        this.time += Time.deltaTime;
    }

	public float CurrentTime
	{
		get { return time; }
	}

    public void StopCount()
    {
        this.stopCount = true;
        SaveTime();
        GuyConfigGUI.SaveAClassLevel(Application.loadedLevelName);
    }

    private void SaveTime()
    {
        LevelNumber level = GetLevelNumber(Application.loadedLevelName);
        if (level == null)
        {
            return;
        }

        string key = string.Format(USER_PREF_LEVEL_TIME, level.word, level.level);

        // A missing key defaults to 100000 s, so the first finished run always becomes the best
        // time.
        float preTime = PlayerPrefs.GetFloat(key, 100000f);
		PlayerPrefs.SetFloat(PREF_CURENT_TIME, time);
        if (time < preTime)
        {
            PlayerPrefs.SetFloat(key, time);
        }
    }

    public class LevelNumber
    {
        public int word;
        public int level;

        public LevelNumber(int w, int l)
        {
            this.word = w;
            this.level = l;
        }
    }
}
