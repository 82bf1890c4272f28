// A stand-in for the Unity engine: time, input, screen, application, saved preferences and the
// immediate-mode GUI (button hit-testing and a record of what is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_frameDelta;
		internal static bool s_inFixed;
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_frameDelta * timeScale; } }
	}

	public static class Input
	{
		internal static bool[] s_down = new bool[3], s_up = new bool[3], s_held = new bool[3];
		internal static float s_scroll;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return s_down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_up[button]; }
		/// <summary>
		/// Every axis but the scroll wheel reads zero here, while Unity throws for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? s_scroll : 0; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Host.s_levelToLoad = name; }
		public static void Quit() { Host.quit = true; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory here, while Unity stores them on disk between runs.
		/// </summary>
		internal static Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void DeleteAll() { s_values.Clear(); }
	}

	public static class GUI
	{
		static Stack<Vector2> s_groups = new Stack<Vector2>();
		public static GUISkin skin;
		public static int depth;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			color = Color.white;
			s_groups.Clear();
		}

		static Vector2 Offset { get { return s_groups.Count > 0 ? s_groups.Peek() : Vector2.zero; } }

		static void Record(Rect r, string text, Texture image)
		{
			Vector2 o = Offset;
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0));
			Host.drawn.Add(new Host.Drawn { rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), text = text, image = image, color = color });
		}

		/// <summary>The mouse, in GUI space (y down), is inside the rect after the matrix and the groups.</summary>
		static bool Hit(Rect r, bool[] state)
		{
			if (!state[0]) return false;
			Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0));
			return r.Contains(new Vector2(p.x, p.y) - Offset);
		}

		public static void DrawTexture(Rect position, Texture image) { Record(position, null, image); }
		public static void Label(Rect position, string text) { Record(position, text, null); }
		/// <summary>
		/// This gives true on the frame the button goes down over the rect, while Unity reports a
		/// click when the button is released over it.
		/// </summary>
		public static bool Button(Rect position, Texture image) { Record(position, null, image); return Hit(position, Input.s_down); }
		public static bool RepeatButton(Rect position, Texture image) { Record(position, null, image); return Hit(position, Input.s_held); }
		public static void BeginGroup(Rect position) { s_groups.Push(Offset + new Vector2(position.x, position.y)); }
		public static void EndGroup() { s_groups.Pop(); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(-(Vector3)pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
