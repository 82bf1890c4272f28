// A stand-in for the Unity engine: the host's driver (not the engine's API). It keeps the scene,
// runs frames in the engine's order, feeds the mouse, loads scenes through registered builders and
// copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public struct Drawn
		{
			public Rect rect;
			public string text;
			public Texture image;
			public Color color;
		}

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static string s_levelToLoad;
		static Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		static List<string> s_sceneNames = new List<string>();
		static int s_frame;
		static float s_fixedTime;

		/// <summary>Application.Quit was called.</summary>
		public static bool quit;
		/// <summary>What Label and DrawTexture drew in the last frame, in screen pixels (y down).</summary>
		public static List<Drawn> drawn = new List<Drawn>();

		public static void Reset()
		{
			foreach (GameObject go in s_objects) go.destroyed = true;
			s_objects.Clear(); s_destroys.Clear(); s_invokes.Clear(); s_coroutines.Clear(); drawn.Clear();
			s_builders.Clear(); s_sceneNames.Clear();
			s_levelToLoad = null; quit = false; s_frame = 0; s_fixedTime = 0;
			PlayerPrefs.DeleteAll();
			Time.time = 0; Time.timeScale = 1;
			Input.mousePosition = Vector3.zero; Input.s_scroll = 0;
			for (int i = 0; i < 3; i++) Input.s_down[i] = Input.s_up[i] = Input.s_held[i] = false;
			Screen.width = 800; Screen.height = 480;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Application.loadedLevelName = "";
		}

		/// <summary>The scene names in build order (their index goes to OnLevelWasLoaded).</summary>
		public static void SceneNames(params string[] names) { s_sceneNames = names.ToList(); }
		public static void Scene(string name, Action build) { s_builders[name] = build; }

		/// <summary>Ends the scene and makes the named one, as Application.LoadLevel does at the end of a frame.</summary>
		public static void Load(string name)
		{
			s_levelToLoad = null;
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.m_keep).ToArray()) DestroyNow(go);
			Application.loadedLevelName = name;
			Action build;
			if (s_builders.TryGetValue(name, out build)) build();
			foreach (GameObject go in Live().Where(g => g.transform.root.gameObject.m_keep && g.activeInHierarchy).ToArray())
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Life.Call(b, "OnLevelWasLoaded", s_sceneNames.IndexOf(name), true);
		}

		/// <summary>Takes an object out of the scene to serve as a template for Instantiate.</summary>
		public static GameObject Prefab(GameObject go) { go.m_prefab = true; return go; }

		public static void MouseDown(float x, float y, int button = 0)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.s_down[button] = Input.s_held[button] = true;
		}
		public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void MouseUp(float x, float y, int button = 0)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.s_up[button] = true;
			Input.s_held[button] = false;
		}
		public static void Scroll(float delta) { Input.s_scroll = delta; }
		/// <summary>Press in one frame, release in the next.</summary>
		public static void Click(float x, float y, int button = 0)
		{
			MouseDown(x, y, button); Frame();
			MouseUp(x, y, button); Frame();
		}

		/// <summary>The pixel (y up) at which the main camera sees a world point.</summary>
		public static Vector3 ScreenOf(Vector3 world)
		{
			Camera cam = Camera.main;
			Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
			float h = Mathf.Sin(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((p.x / (p.z * h * aspect) + 1) * Screen.width / 2, (p.y / (p.z * h) + 1) * Screen.height / 2, 0);
		}

		public static void Run(float seconds, float dt = 1 / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
		}
		public static void Frames(int count, float dt = 1 / 60f)
		{
			for (int i = 0; i < count; i++) Frame(dt);
		}

		/// <summary>One frame: Start, fixed steps, Update, invokes and coroutines, LateUpdate, OnGUI, destroys.</summary>
		public static void Frame(float dt = 1 / 60f)
		{
			s_frame++;
			Time.s_frameDelta = dt;
			Time.time += dt * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours(false))
				if (!b.m_started && b.enabled && !b.destroyed) { b.m_started = true; Life.Call(b, "Start"); }

			s_fixedTime += dt * Time.timeScale;
			// Nothing caps the number of steps here. If fixedDeltaTime were 0.02, a frame with dt
			// 0.5 would run 25 fixed steps, whereas Unity limits the time a frame may hand to
			// physics through Time.maximumDeltaTime.
			while (s_fixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				s_fixedTime -= Time.fixedDeltaTime;
				Time.s_inFixed = true;
				Broadcast("FixedUpdate");
				foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody))) r.Step(Time.fixedDeltaTime);
				foreach (FixedJoint j in Object.FindObjectsOfType(typeof(FixedJoint))) j.Step();
				Time.s_inFixed = false;
			}
			Broadcast("Update");
			foreach (Invocation i in s_invokes.Where(i => i.due <= Time.time + 1e-5f).ToArray())
			{
				s_invokes.Remove(i);
				if (i.owner) Life.Call(i.owner, i.method);
			}
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) s_coroutines.Remove(co);
				else if (s_frame >= co.waitFrame && Time.time >= co.waitUntil - 1e-5f) Step(co);
			}
			Broadcast("LateUpdate");
			drawn.Clear();
			foreach (MonoBehaviour b in Behaviours(true)) { GUI.Reset(); Life.Call(b, "OnGUI"); }
			// Destroys fall due only after OnGUI, so a destroyed object still draws in that frame.
			// Unity completes destruction after the Update loop and before rendering.
			foreach (KeyValuePair<Object, float> d in s_destroys.Where(d => d.Value <= Time.time + 1e-5f).ToArray())
			{
				s_destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (s_levelToLoad != null) Load(s_levelToLoad);
			for (int i = 0; i < 3; i++) Input.s_down[i] = Input.s_up[i] = false;
			Input.s_scroll = 0;
		}

		internal static IEnumerable<GameObject> Live() { return s_objects.Where(g => g.InScene).ToArray(); }

		static List<MonoBehaviour> Behaviours(bool started)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					list.AddRange(go.m_components.OfType<MonoBehaviour>().Where(b => b.m_awake && (!started || b.m_started && b.enabled)));
			return list;
		}

		static void Broadcast(string method)
		{
			foreach (MonoBehaviour b in Behaviours(true))
				if (b && b.enabled && b.gameObject.activeInHierarchy) Life.Call(b, method);
		}

		internal static void Step(Coroutine co)
		{
			if (!co.routine.MoveNext()) { s_coroutines.Remove(co); return; }
			WaitForSeconds w = co.routine.Current as WaitForSeconds;
			co.waitFrame = s_frame + 1;
			co.waitUntil = w != null ? Time.time + w.seconds : 0;
			if (!s_coroutines.Contains(co)) s_coroutines.Add(co);
		}

		/// <summary>OnDisable and OnDestroy below the object, then it counts as null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			List<Component> parts = go == null ? new List<Component> { (Component)obj } : Hierarchy(go).SelectMany(g => g.m_components).ToList();
			foreach (Behaviour b in parts.OfType<Behaviour>()) Life.Enable(b, false);
			foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.m_awake)) Life.Call(b, "OnDestroy");
			foreach (Component c in parts) { c.destroyed = true; c.gameObject.m_components.Remove(c); }
			if (go == null) return;
			foreach (GameObject g in Hierarchy(go)) g.destroyed = true;
			if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			s_objects.RemoveAll(g => g.destroyed);
		}

		internal static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform t in go.transform.m_children) list.AddRange(Hierarchy(t.gameObject));
			return list;
		}
	}

	/// <summary>Instantiate: copies a hierarchy; public and serialized fields are copied, references
	/// into the copied hierarchy point at the copies, other fields start fresh.</summary>
	internal static class Copier
	{
		static readonly string[] s_engineOnly = { "m_gameObject", "m_parent", "m_children", "m_awake", "m_on", "m_started", "destroyed" };

		internal static GameObject Copy(GameObject original, Vector3? position = null, Quaternion? rotation = null)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Clone(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject g in Host.Hierarchy(root)) Host.s_objects.Add(g);
			if (root.m_activeSelf) Life.Activation(root, true);
			return root;
		}

		static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name, true) { tag = original.tag, m_activeSelf = original.m_activeSelf };
			map[original] = go;
			foreach (Component c in original.m_components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				map[c] = copy;
				if (copy is Transform) go.SetTransform((Transform)copy);
			}
			go.transform.m_parent = parent;
			if (parent != null) parent.m_children.Add(go.transform);
			foreach (Transform child in original.transform.m_children) Clone(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields marked NonSerialized, and readonly fields, are copied too.
					// Unity's Instantiate copies only the fields it serializes.
					if (engine ? s_engineOnly.Contains(f.Name) : !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object copy; return map.TryGetValue(o, out copy) ? copy : o; }
			Array a = value as Array;
			// Values that are neither engine objects nor arrays, such as a List or an instance of
			// a serializable class, end up shared by the original and the copy. Unity gives the
			// copy its own.
			if (a == null) return value;
			a = (Array)a.Clone();
			for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
			return a;
		}
	}
}
