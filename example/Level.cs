/*
 * Builds level1_1 in code for the host. Build, which Program registers through Host.Scene, makes
 * the camera, a box of walls around the level plane, the guy, a pickup, the exit and the GUI
 * objects, and sets their fields to point at one another. BuildGuy builds the guy's hierarchy and
 * hands it back to Build. Effect marks objects through Host.Prefab so that they serve only as
 * templates the scripts copy. ReachExit plays the trigger contact between guy and exit, so it
 * needs the objects tagged guy and finish_level, each with a collider, that Build makes.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's part for level1_1: makes in code the objects the scene file would hold, with blank
/// placeholder textures. Templates that the scripts copy are taken out of the scene as prefabs.
/// </summary>
public static class Level
{
	/// <summary>
	/// Program passes this list to Host.SceneNames, so a scene's index is its place here: level1_1
	/// is 0, level1_2 is 1 and menu is 2. Build names level1_2 as the next level.
	/// </summary>
	public static readonly string[] SCENE_NAMES = { "level1_1", "level1_2", "menu" };

	/// <summary>
	/// A 1×1 texture that fills every texture field below, so that no GUI draw gets a null image.
	/// </summary>
	static Texture2D Blank() { return new Texture2D(1, 1); }

	/// <summary>
	/// Makes a root object and places it in world space. The GameObject constructor adds the listed
	/// components before the tag and position are set.
	/// </summary>
	static GameObject Make(string name, string tag, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.tag = tag;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Unlike Make, this sets no tag. The position is taken relative to the parent, so children
	/// follow the guy or hand they hang from.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// The box is centred on position. For example, the floor at y -6 with height 1 spans y -6.5 to
	/// -5.5.
	/// </summary>
	public static GameObject Wall(string name, string tag, Vector3 position, Vector3 size)
	{
		GameObject go = Make(name, tag, position);
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>A template holding only an effect, for Instantiate.</summary>
	static GameObject Effect(string name, params Type[] components) { return Host.Prefab(new GameObject(name, components)); }

	/// <summary>The engine's part when the guy's collider meets the exit trigger: both are told.</summary>
	public static void ReachExit()
	{
		// The guy is told first, with the exit's collider, and then the exit is told, with the
		// guy's. This is the pair of calls that a real contact would deliver.
		GameObject guy = GameObject.FindWithTag(Tags.guy), exit = GameObject.FindWithTag(Tags.finish_level);
		guy.SendMessage("OnTriggerEnter", exit.collider);
		exit.SendMessage("OnTriggerEnter", guy.collider);
	}

	public static void Build()
	{
		// The camera keeps its default rotation, so it looks along +z at the level plane z = 0
		// from 10 units away.
		GameObject camera = Make("Main Camera", "MainCamera", new Vector3(0, 0, -10), typeof(Camera), typeof(Animation));
		GameObject view = Make("camera_perspective_view", "Untagged", Vector3.zero);
		Child(view, "Ground", Vector3.zero).transform.localScale = new Vector3(20, 12, 1);
		Child(view, "Up", new Vector3(0, 0, -8));
		camera_perspective_view perspective = view.AddComponent<camera_perspective_view>();
		perspective.pointSteps = new float[] { 0, 0, 0 };
		CameraShake shake = Make("camera shake", "Untagged", Vector3.zero, typeof(CameraShake)).GetComponent<CameraShake>();
		// The same CameraShake goes to BuildGuy, which hands it to GuyHits.
		shake.cpv = perspective;

		// At z 1.5 it sits behind the walls, whose depth of 2 spans z -1 to 1. Its near face lies
		// at z 1.45, the depth Program aims its clicks at.
		Wall("canvas", Tags.canvas, new Vector3(0, 0, 1.5f), new Vector3(400, 400, 0.1f));
		// With the side walls at x ±8 and width 1, and the ceiling and floor at y ±6 and height 1,
		// the free space inside is x -7.5 to 7.5 and y -5.5 to 5.5.
		Wall("ceiling", "Untagged", new Vector3(0, 6, 0), new Vector3(16, 1, 2));
		Wall("floor", "Untagged", new Vector3(0, -6, 0), new Vector3(16, 1, 2));
		Wall("wall left", "Untagged", new Vector3(-8, 0, 0), new Vector3(1, 12, 2));
		Wall("wall right", "Untagged", new Vector3(8, 0, 0), new Vector3(1, 12, 2));

		GameObject guy = BuildGuy(shake);
		// ObjPlusFinisher checks this reference. It counts as taken once the object is gone.
		GameObject bonus = Make("energy up", "Untagged", new Vector3(-5, -4, 0), typeof(EnergyUp));
		bonus.AddComponent<BoxCollider>().isTrigger = true;

		GameObject exit = Wall("exit", Tags.finish_level, new Vector3(6, -4, 0), Vector3.one);
		exit.collider.isTrigger = true;
		exit.AddComponent<Exiter>();
		// objPlusIndex keeps its default of 0, so the key written is "obj_plus:zone1-0".
		ObjPlusFinisher finisher = exit.AddComponent<ObjPlusFinisher>();
		finisher.zoneName = "zone1";
		finisher.objPlus = bonus;

		PauseGUI pause = Make("pause", Tags.pause, Vector3.zero, typeof(PauseGUI)).GetComponent<PauseGUI>();
		// These rects are in the 800-wide virtual space. The host screen is 800 pixels wide, so
		// the scale k is 1, and this button covers x 740 to 790 and y 10 to 60, measured from the
		// top.
		pause.positionButton = new Rect(740, 10, 50, 50);
		pause.positionScreen = new Rect(0, 0, 800, 480);
		pause.positionResume = new Rect(350, 200, 100, 60);
		pause.imageButton = Blank();
		pause.imageScreen = Blank();
		pause.imageResume = Blank();

		// It sits just below the pause button, at y 70 to 120. Both objects are listed in
		// excludedGuiAreas below as GuiRoot areas.
		GuiJumpButton zoom = Make("zoom button", "Untagged", Vector3.zero, typeof(GuiJumpButton)).GetComponent<GuiJumpButton>();
		zoom.positionButton = new Rect(740, 70, 50, 50);
		zoom.imageButtonIn = Blank();
		zoom.imageButtonOut = Blank();

		GameObject config = Make("config", Tags.guy_config, Vector3.zero);
		GameGui hud = config.AddComponent<GameGui>();
		hud.licznikRect = new Rect(10, 10, 80, 40);
		hud.beamsRect = new Rect(20, 15, 60, 30);
		hud.counterHideRect = new Rect(10, 10, 80, 40);
		hud.energyPointRect = new Rect(100, 10, 200, 40);
		hud.energy = new Rect(0, 0, 40, 40);
		hud.bgImage = Blank();
		hud.licznik = Blank();
		hud.counterHide = Blank();
		hud.energyPoint = Blank();
		GuyConfigGUI guyConfig = config.AddComponent<GuyConfigGUI>();
		// The HUD and GuyConfigGUI share the object tagged guy_config and each holds the other, so
		// both links are set here.
		hud.guyConfig = guyConfig;
		guyConfig.gameGui = hud;
		guyConfig.nextLevelName = "level1_2";
		guyConfig.aClassLevel = "0:20:00";
		guyConfig.excludedGuiAreas = new GuiRoot[] { pause, zoom };
		guyConfig.tutorial = Make("tutorial", "Untagged", Vector3.zero);
		// The exiter is made inactive. Host only gathers behaviours on objects that are
		// activeInHierarchy, so GuyExiter gets no Start or Update until something activates it.
		GameObject exiter = Make("guy exiter", "Untagged", Vector3.zero, typeof(Rigidbody), typeof(GuyExiter));
		exiter.GetComponent<GuyExiter>().sparks = Effect("exit sparks");
		exiter.SetActive(false);
		guyConfig.guyExiter = exiter;

		Make("finger controller", Tags.finger_controller, Vector3.zero, typeof(FingerController));

		TimeStat time = Make("time", Tags.time_stat, Vector3.zero, typeof(TimeStat)).GetComponent<TimeStat>();
		time.allPos = new Rect(300, 5, 200, 40);
		time.imgPos = new Rect(0, 0, 200, 40);
		time.txtPos = new Rect(50, 5, 120, 30);
		time.img = Blank();

		FadeInOut fade = Make("fade", Tags.fade, Vector3.zero, typeof(Animation), typeof(FadeInOut)).GetComponent<FadeInOut>();
		// The two rects split the 800×480 screen into a top half (y 0 to 240) and a bottom half (y
		// 240 to 480).
		fade.rc1 = new Rect(0, 0, 800, 240);
		fade.rc2 = new Rect(0, 240, 800, 240);
		fade.img1 = Blank();
		fade.img2 = Blank();
		// These clips carry only a name.
		fade.ain = new AnimationClip { name = "fade_in" };
		fade.aout = new AnimationClip { name = "fade_out" };

		ClearScreen clear = Make("clear", Tags.clear, Vector3.zero, typeof(Animation), typeof(ClearScreen)).GetComponent<ClearScreen>();
		// Program reads the labels drawn at rTxt1, rTxt2 and aClassTxtPos by their top-left
		// corners: (300,150), (300,200) and (300,250).
		clear.rTxt1 = new Rect(300, 150, 200, 40);
		clear.rTxt2 = new Rect(300, 200, 200, 40);
		clear.aClassTxtPos = new Rect(300, 250, 200, 40);
		clear.rA = new Rect(250, 250, 40, 40);
		clear.rButtonM = new Rect(180, 380, 120, 60);
		clear.rButtonR = new Rect(340, 380, 120, 60);
		// This button covers x 500 to 620 and y 380 to 440, measured from the top. Program's
		// Host.Click(560, 70), with y measured up, lands at y 410 from the top, inside this rect.
		clear.rButton = new Rect(500, 380, 120, 60);
		clear.igAOn = Blank();
		clear.igAOff = Blank();
		clear.igBg = clear.ig1 = clear.ig2 = clear.ig3 = Blank();
		clear.igButton = clear.igButtonR = clear.igButtonM = Blank();
		// The clear screen's animation raises these fades; the stand-in plays no clips, so they
		// stand at their end value.
		clear.dBg = clear.d1 = clear.d2 = clear.dA = clear.d3 = clear.dTxt1 = clear.dTxt2 = clear.dClassTxt = 1;
		clear.dButton = clear.dButtonR = clear.dButtonM = 1;
	}

	static GameObject BuildGuy(CameraShake shake)
	{
		GameObject guy = Make("guy", Tags.guy, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(Guy), typeof(GuyHits));
		// Freezing Z keeps the guy in the level plane z = 0, where the walls and the exit lie.
		guy.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		// The point sits 0.6 below the guy's centre, and both hands get its transform as tboll.
		GameObject boll = Child(guy, "boll", new Vector3(0, -0.6f, 0));
		for (int i = 1; i <= 2; i++)
		{
			// i = 1 gives hand_1 at x -0.4 (left) and i = 2 gives hand_2 at x +0.4 (right).
			GameObject hand = Child(guy, "hand_" + i, new Vector3(i == 1 ? -0.4f : 0.4f, 0, 0), typeof(GuyHands));
			hand.GetComponent<GuyHands>().tboll = boll.transform;
			Child(hand, "fill_plane", new Vector3(-0.3f, 0, 0));
			Child(hand, "noray_out", Vector3.zero).SetActive(false);
		}
		GameObject jumper = Child(guy, "guy_jumper", Vector3.zero, typeof(GuyJumper));
		jumper.GetComponent<GuyJumper>().jumpView = Effect("jump view");
		GameObject joy = Child(guy, "jump joy", Vector3.zero, typeof(BoxCollider));
		joy.collider.isTrigger = true;
		// Inside the guy's own box in the level plane, in front of it toward the camera: clicks hit
		// it, rays in the plane hit the guy.
		joy.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 1.2f);
		GameObject area = Child(guy, "fx_beam_area", Vector3.zero, typeof(Animation));
		Child(area, "noray_far", Vector3.zero).SetActive(false);
		area.AddComponent<GuyBeam>();

		// This template is a root of its own. Instantiate maps only references inside the copied
		// hierarchy to the copies, so every copy still points at the same sparks and line-broken
		// templates.
		GameObject catchPoint = Effect("catch point", typeof(LineRenderer), typeof(CatchPoint));
		catchPoint.tag = Tags.catch_point;
		BoxCollider catchCollider = catchPoint.AddComponent<BoxCollider>();
		// The edge is twice COLLID_R, so the trigger reaches COLLID_R from the centre on each
		// axis.
		catchCollider.size = Vector3.one * (2 * CatchPoint.COLLID_R);
		catchCollider.isTrigger = true;
		CatchPoint cp = catchPoint.GetComponent<CatchPoint>();
		cp.fx_sharks = Effect("sparks");
		GameObject broken = Effect("line broken", typeof(LineRenderer), typeof(LineBroken));
		broken.GetComponent<LineBroken>().fx_particleLineCut = Effect("cut spark");
		cp.fx_lineBroken = broken;
		guy.GetComponent<Guy>().catchPoint = cp;

		GuyHits hits = guy.GetComponent<GuyHits>();
		hits.explose = Effect("explosion");
		hits.sparks = Effect("hit sparks");
		GameObject parts = Effect("guy parts");
		for (int i = 0; i < 3; i++)
			Child(parts, "part" + i, new Vector3(i - 1, 0, 0), typeof(Rigidbody)).rigidbody.isKinematic = true;
		hits.explodeParts = parts;
		hits.cShake = shake;
		return guy;
	}
}
