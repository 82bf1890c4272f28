// A stand-in for the Unity engine: camera, plain renderers, meshes, materials, animation and sound.
// Nothing is drawn or heard; each keeps the state that the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>Through the pixel (y up), from the field of view, the screen's aspect and the pose.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((2 * p.x / Screen.width - 1) * h * aspect, (2 * p.y / Screen.height - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public Texture mainTexture;
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials;
		public bool enabled = true;
		public Material material
		{
			// Unity hands each renderer its own copy of the material on first read, but here the
			// stored material itself is returned.
			get { return materials[0]; }
			set { m_materials = new Material[] { value }; }
		}
		public Material[] materials
		{
			get { return m_materials ?? (m_materials = new Material[] { new Material() }); }
			set { m_materials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1, endWidth = 1;
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
		/// <summary>
		/// These three do nothing here, while Unity computes bounds and normals from the vertices
		/// and reorders the mesh data.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AnimationClip : Object { }

	/// <summary>Keeps what plays; it animates nothing.</summary>
	public class Animation : Behaviour
	{
		string m_playing;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool isPlaying { get { return m_playing != null; } }
		public bool IsPlaying(string name) { return m_playing == name; }
		public bool Play() { m_playing = clip != null ? clip.name : ""; return true; }
		/// <summary>
		/// Any name plays and gives true here, while Unity returns false when the animation has no
		/// clip of that name.
		/// </summary>
		public bool Play(string animation) { m_playing = animation; return true; }
		public void Stop() { m_playing = null; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class GUISkin : Object { }

	/// <summary>Editor drawing: draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class Debug
	{
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
