using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: each test starts from an empty scene and makes the objects a
/// scene file would hold.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest() { Host.Reset(); }

	protected static GameObject Make(string name, params Type[] components) { return new GameObject(name, components); }

	protected static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	protected static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged", params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.tag = tag;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>A main camera at z = -10 looking along +z, so the plane z = 0 fills the screen.</summary>
	protected static GameObject MainCamera()
	{
		GameObject go = Make("Main Camera", typeof(Camera), typeof(Animation));
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		return go;
	}

	/// <summary>Loads level1_1 as the example makes it and gives its guy.</summary>
	protected static Guy LoadLevel()
	{
		Host.SceneNames(Level.SCENE_NAMES);
		Host.Scene("level1_1", Level.Build);
		Host.Load("level1_1");
		return GameObject.FindWithTag(Tags.guy).GetComponent<Guy>();
	}

	/// <summary>The level with no start beam and no gravity, so the guy stays where he is put.</summary>
	protected static Guy FloatingGuy(Vector3 position)
	{
		Guy guy = LoadLevel();
		Config.startBeamLeft = Vector3.zero;
		Physics.gravity = Vector3.zero;
		guy.transform.position = position;
		Host.Frame();
		return guy;
	}

	protected static GuyConfigGUI Config { get { return GameObject.FindWithTag(Tags.guy_config).GetComponent<GuyConfigGUI>(); } }

	/// <summary>A point on the level's canvas, behind the level plane.</summary>
	protected static Vector3 OnCanvas(float x, float y) { return new Vector3(x, y, 1.45f); }

	protected static void MouseDownAt(Vector3 world)
	{
		Vector3 p = Host.ScreenOf(world);
		Host.MouseDown(p.x, p.y);
	}

	protected static void ClickAt(Vector3 world, int button = 0)
	{
		Vector3 p = Host.ScreenOf(world);
		Host.Click(p.x, p.y, button);
	}
}
