/*
 * Plays level1_1 without a window. It registers Level.Build, loads the scene, then drives scripted
 * clicks, a drag and plain waits through Host. After each step it prints what the HUD drew in the
 * last frame, read back from Host.drawn, and then the PlayerPrefs that finishing the level wrote.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part for one level: makes level1_1, plays it with scripted mouse input on the engine
/// stand-in, and prints what the player sees and what is saved.
/// </summary>
public static class Program
{
	static string Label(float x, float y)
	{
		// Matches on the exact top-left corner of a text draw. When nothing matched,
		// FirstOrDefault gives a Drawn whose text is null, and "-" is printed.
		Host.Drawn found = Host.drawn.FirstOrDefault(d => d.text != null && d.rect.x == x && d.rect.y == y);
		return found.text ?? "-";
	}

	static void Click(float x, float y)
	{
		// z 1.45 is the canvas's near face (1.5 minus half of 0.1), so the ray from this pixel
		// meets the canvas at (x, y) itself.
		Vector3 p = Host.ScreenOf(new Vector3(x, y, 1.45f));
		Host.Click(p.x, p.y);
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		Vector3 a = Host.ScreenOf(new Vector3(x1, y1, 1.45f)), b = Host.ScreenOf(new Vector3(x2, y2, 1.45f));
		Host.MouseDown(a.x, a.y);
		Host.Frame();
		Host.MouseMove(b.x, b.y);
		Host.Frame();
		Host.MouseUp(b.x, b.y);
		Host.Frame();
	}

	static void Show(string step)
	{
		GameObject guy = GameObject.FindWithTag(Tags.guy);
		// Energy icons are counted as draws 40 wide at y 10, the size of hud.energy within
		// energyPointRect's row.
		Console.WriteLine("{0,-34} beams left {1}  energy icons {2}  timer {3}  beams held {4}", step, Label(20, 15),
			Host.drawn.Count(d => d.rect.width == 40 && d.rect.y == 10), Label(350, 10),
			guy != null ? guy.GetComponent<Guy>().CatchPoints.Count : 0);
	}

	static void Progress()
	{
		Console.WriteLine("  saved: b_level1_1 {0}  b_level1_2 {1}  best time {2:0.00}  last time {3:0.00}",
			PlayerPrefs.GetInt("b_level1_1"), PlayerPrefs.GetInt("b_level1_2"),
			PlayerPrefs.GetFloat(string.Format(TimeStat.USER_PREF_LEVEL_TIME, 1, 1)), PlayerPrefs.GetFloat(TimeStat.PREF_CURENT_TIME));
	}

	public static void Main()
	{
		Host.SceneNames(Level.SCENE_NAMES);
		Host.Scene("level1_1", Level.Build);
		Host.Load("level1_1");
		Host.Run(2.5f);
		Show("level1_1 started:");

		Click(5, 0);
		Show("beam thrown at the right wall:");
		Drag(-2, 2.5f, 2, 2.5f);
		Show("start beam cut:");
		Click(-5, 0);
		Show("beam thrown at the left wall:");
		Host.Run(3);
		Show("3 s later:");

		Level.ReachExit();
		Host.Run(1);
		Show("exit reached:");
		Console.WriteLine("  clear screen: this run {0}  best {1}  par {2}", Label(300, 150), Label(300, 200), Label(300, 250));
		Progress();

		// Pixel y 70 is measured up, which on the 480-high screen is y 410 from the top. That lies
		// inside the clear screen's rButton.
		Host.Click(560, 70);
		Host.Run(1.5f);
		Console.WriteLine("continue pressed: loaded level {0}", Application.loadedLevelName);
		Progress();
	}
}
