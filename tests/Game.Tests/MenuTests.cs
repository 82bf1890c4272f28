/*
 * Scene tests for the menu scripts: level buttons and their unlock rules, zone arrows, menu
 * buttons, sound and music settings, detail level, skin choice, timed scene changes and level-name
 * parsing. Helpers build the needed objects by hand with Box, Child and Make, including the child
 * parts that the scripts switch on and off. Tests click world points with ClickAt and step Host
 * time. Saved state goes in and out through PlayerPrefs keys, so each test seeds the keys first
 * and then checks which child parts are shown after a frame.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Builds a level button with inactive unactive, active, clear, a and b children. It carries a
	/// ButtonLevelZone set to level, zone1 and objPlusNumber 2, and the test reads which child the
	/// script turns on.
	/// </summary>
	static GameObject LevelButton(string level, Vector3 position, params Type[] components)
	{
		GameObject button = Box(level, position, new Vector3(1, 1, 0.2f), "Untagged", components);
		foreach (string part in new[] { "unactive", "active", "clear", "a", "b" })
			Child(button, part).SetActive(false);
		// Reuses a ButtonLevelZone that one of the passed components already supplies, instead of
		// adding a second one.
		ButtonLevelZone zone = button.GetComponent<ButtonLevelZone>() ?? button.AddComponent<ButtonLevelZone>();
		zone.levelName = level;
		zone.zoneName = "zone1";
		zone.objPlusNumber = 2;
		return button;
	}

	/// <summary>
	/// Whether the named child is itself active, whatever its parents' state.
	/// </summary>
	static bool Shown(GameObject button, string part) { return button.transform.FindChild(part).gameObject.activeSelf; }

	[Fact]
	public void OpenLevelButtonLoadsItsLevelAfterTheFade()
	{
		Host.SceneNames("level1_1", "level1_2", "menu");
		GameObject camera = MainCamera();
		// With level1_2 saved as 1, the button shows active. A click starts menu_fadeout and loads
		// the level between 2.5 and 3 s.
		PlayerPrefs.SetInt("b_level1_2", 1);
		GameObject button = LevelButton("level1_2", new Vector3(1, 0, 0));
		Host.Frame();
		Assert.True(Shown(button, "active"));
		Assert.False(Shown(button, "unactive"));

		ClickAt(new Vector3(1, 0, 0));
		Assert.True(camera.animation.IsPlaying("menu_fadeout"));
		Host.Run(2.5f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.5f);
		Assert.Equal("level1_2", Application.loadedLevelName);
	}

	[Fact]
	public void LevelButtonShowsSavedStateAndMarks()
	{
		MainCamera();
		// level1_3, saved as 2 with zone mark 1 and an A-class record, shows clear, b and a.
		// level1_4 has no saved state and objPlusNumber 3. It shows unactive with no marks, its
		// ButtonLevelZone is disabled, and clicking it loads nothing.
		PlayerPrefs.SetInt("b_level1_3", 2);
		PlayerPrefs.SetInt(string.Format(ObjPlusFinisher.PROP_NAME, "zone1", 1), 1);
		PlayerPrefs.SetInt(string.Format(GuyConfigGUI.PROF_A_CLASS, 1, 3), 1);
		GameObject cleared = LevelButton("level1_3", new Vector3(-2, 0, 0));
		GameObject locked = LevelButton("level1_4", new Vector3(2, 0, 0));
		locked.GetComponent<ButtonLevelZone>().objPlusNumber = 3;
		Host.Frame();

		Assert.True(Shown(cleared, "clear"));
		Assert.True(Shown(cleared, "b"));
		Assert.True(Shown(cleared, "a"));
		Assert.True(Shown(locked, "unactive"));
		Assert.False(Shown(locked, "b") || Shown(locked, "a"));
		Assert.False(locked.GetComponent<ButtonLevelZone>().enabled);

		ClickAt(new Vector3(2, 0, 0));
		Host.Run(3);
		Assert.Equal("", Application.loadedLevelName);
	}

	[Fact]
	public void FirstLevelUnlockOpensLevelOneOnceAndKeepsItCleared()
	{
		// FirstLevelUnlock sets b_level1_1 to 1 on an empty save, but leaves an existing 2
		// unchanged.
		Make("unlock", typeof(FirstLevelUnlock));
		Host.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("b_level1_1"));

		Host.Reset();
		PlayerPrefs.SetInt("b_level1_1", 2);
		Make("unlock", typeof(FirstLevelUnlock));
		Host.Frame();
		Assert.Equal(2, PlayerPrefs.GetInt("b_level1_1"));
	}

	[Fact]
	public void ExtraLevelOpensOnlyWhenEveryOtherLevelIsAClass()
	{
		// Runs twice, with one and then both A-class records for world 2, building a fresh map
		// each time. The map holds two level buttons, a title child and the extra button.
		for (int aClass = 1; aClass <= 2; aClass++)
		{
			Host.Reset();
			MainCamera();
			GameObject map = Make("map");
			for (int i = 1; i <= 2; i++)
				LevelButton("level2_" + i, new Vector3(i, 0, 0)).transform.parent = map.transform;
			Child(map, "title");
			LevelButton("level2_9", new Vector3(-2, 0, 0), typeof(ButtonLevelExtra)).transform.parent = map.transform;
			for (int i = 1; i <= aClass; i++)
				PlayerPrefs.SetInt(string.Format(GuyConfigGUI.PROF_A_CLASS, 2, i), 1);
			Host.Frame();
			// Four children less two: both A-class levels are needed.
			Assert.Equal(aClass == 2 ? 1 : 0, PlayerPrefs.GetInt("b_level2_9"));
		}
	}

	[Fact]
	public void UnlockTutorialOpensItsButtonAfterTwoSeconds()
	{
		MainCamera();
		// UnlockTutorial keeps the button unactive and its ButtonLevelZone disabled until between
		// 1.8 and 2.1 s. It then enables the zone and shows the button active.
		GameObject button = LevelButton("level1_1", Vector3.zero, typeof(UnlockTutorial));
		Host.Frame();
		Assert.True(Shown(button, "unactive"));
		Host.Run(1.8f);
		Assert.False(button.GetComponent<ButtonLevelZone>().enabled);
		Host.Run(0.3f);
		Assert.True(button.GetComponent<ButtonLevelZone>().enabled);
		Assert.True(Shown(button, "active"));
		Assert.False(Shown(button, "unactive"));
	}

	/// <summary>
	/// Builds a MoveObject2 strip with three zones ten units apart, and a ButtonArrow with left and
	/// right boxes at x -3 and 3. Each box has a renderer grandchild tinted white, and the left box
	/// starts inactive.
	/// </summary>
	static GameObject Arrows(out GameObject mover)
	{
		mover = Make("zones", typeof(MoveObject2));
		for (int i = 0; i < 3; i++)
			Child(mover, "zone" + i).transform.position = new Vector3(i * 10, 0, 5);
		GameObject arrow = Make("arrow", typeof(ButtonArrow));
		arrow.GetComponent<ButtonArrow>().zoneMover = mover;
		foreach (float x in new[] { -3f, 3f })
		{
			GameObject side = Box(x < 0 ? "left" : "right", new Vector3(x, 0, 0), Vector3.one);
			side.transform.parent = arrow.transform;
			Child(Child(side, "mesh"), "renderer", typeof(MeshRenderer)).renderer.material.color = Color.white;
		}
		arrow.transform.GetChild(0).gameObject.SetActive(false);
		return arrow;
	}

	[Fact]
	public void RightArrowMovesTheZoneStripOneZoneLeft()
	{
		MainCamera();
		GameObject mover;
		GameObject arrow = Arrows(out mover);
		Host.Frame();
		GameObject left = arrow.transform.GetChild(0).gameObject, right = arrow.transform.GetChild(1).gameObject;
		// tint is the material of the right box's renderer grandchild, which the arrow recolours
		// while the strip moves.
		Material tint = right.transform.GetChild(0).GetChild(0).renderer.material;

		// A right click starts the move, tints the right arrow red and shows the left arrow. A
		// second click during the move is ignored, so after 4 s the strip has moved one zone to
		// -10 and the tint is white again.
		ClickAt(new Vector3(3, 0, 0));
		Assert.False(mover.GetComponent<MoveObject2>().IsStop);
		Assert.Equal(Color.red, tint.color);
		Assert.True(left.activeSelf);
		ClickAt(new Vector3(3, 0, 0));
		Host.Run(4);
		Assert.True(mover.GetComponent<MoveObject2>().IsStop);
		Assert.Equal(new Vector3(-10, 0, 0), mover.transform.position);
		Assert.Equal(Color.white, tint.color);

		// At the third zone, -20, the right arrow hides. Two left moves return the strip to zero,
		// hiding left and showing right.
		ClickAt(new Vector3(3, 0, 0));
		Host.Run(4);
		Assert.Equal(new Vector3(-20, 0, 0), mover.transform.position);
		Assert.False(right.activeSelf);

		ClickAt(new Vector3(-3, 0, 0));
		Host.Run(4);
		ClickAt(new Vector3(-3, 0, 0));
		Host.Run(4);
		Assert.Equal(Vector3.zero, mover.transform.position);
		Assert.False(left.activeSelf);
		Assert.True(right.activeSelf);
	}

	[Fact]
	public void MenuLoadedFromALevelSendsTheArrowToItsZone()
	{
		// The callback builds the menu scene each time it loads. Loading level3_2 and building
		// MoveObject2StartPos before opening the menu makes the menu activate the second camera
		// child and carry the strip to -20. After that, the start-pos object is gone.
		Host.SceneNames("level1_1", "level3_2", "menu");
		Host.Scene("menu", () => {
			MainCamera();
			GameObject moveCamera = Make("move camera");
			Child(moveCamera, "first");
			Child(moveCamera, "second").SetActive(false);
			GameObject mover;
			Arrows(out mover);
		});
		Host.Load("level3_2");
		MoveObject2StartPos.Build();
		Host.Frame();
		Application.LoadLevel("menu");
		Host.Frame();
		Assert.True(GameObject.Find("move camera").transform.GetChild(1).gameObject.activeSelf);
		Host.Run(5);
		Assert.Equal(new Vector3(-20, 0, 0), GameObject.Find("zones").transform.position);
		Assert.Null(GameObject.Find("move object 2 start pos"));
	}

	/// <summary>
	/// Box with a renderer and a Button of the given type.
	/// </summary>
	static Button MenuButton(Vector3 position, Button.ButtonType type)
	{
		Button button = Box("button", position, Vector3.one, "Untagged", typeof(MeshRenderer), typeof(Button)).GetComponent<Button>();
		button.type = type;
		return button;
	}

	[Fact]
	public void MenuButtonBlinksThenShowsItsScreen()
	{
		MainCamera();
		Button button = MenuButton(Vector3.zero, Button.ButtonType.show_this);
		button.showThis = Make("options");
		button.showThis.SetActive(false);
		GameObject main = Make("main");
		button.closeWhenShow = new[] { main };
		int actions = 0;
		button.eventAction += () => actions++;
		Host.Frame();

		// The first click hides the renderer, and the second click is ignored. showThis appears
		// between 0.2 and 0.6 s, main closes, the renderer returns and eventAction fires once.
		ClickAt(Vector3.zero);
		Assert.False(button.renderer.enabled);
		ClickAt(Vector3.zero);
		Host.Run(0.2f);
		Assert.False(button.showThis.activeSelf);
		Host.Run(0.4f);
		Assert.True(button.showThis.activeSelf);
		Assert.False(main.activeSelf);
		Assert.True(button.renderer.enabled);
		Assert.Equal(1, actions);
	}

	[Fact]
	public void MenuButtonTypesCloseLoadAndQuit()
	{
		Host.SceneNames("level1_1", "credits", "menu");
		MainCamera();
		Button close = MenuButton(new Vector3(-3, 0, 0), Button.ButtonType.close_this);
		close.closeThis = Make("panel");
		Button load = MenuButton(new Vector3(0, 0, 0), Button.ButtonType.load_scene);
		load.loadScene = "credits";
		Button exit = MenuButton(new Vector3(3, 0, 0), Button.ButtonType.nothing);
		exit.isExit = true;
		Host.Frame();

		// After 0.6 s, close_this hides its panel and the exit button of type nothing sets
		// Host.quit. A later load_scene click loads credits.
		ClickAt(new Vector3(-3, 0, 0));
		ClickAt(new Vector3(3, 0, 0));
		Host.Run(0.6f);
		Assert.False(close.closeThis.activeSelf);
		Assert.True(Host.quit);

		ClickAt(new Vector3(0, 0, 0));
		Host.Run(0.6f);
		Assert.Equal("credits", Application.loadedLevelName);
	}

	/// <summary>
	/// Builds settings with a VolumeView of ten elements, plus up, down and toggle boxes carrying
	/// the given script types. The up and down boxes get AudioSources for the click sound, and the
	/// toggle gets a TextMesh.
	/// </summary>
	static GameObject VolumeGroup(Type up, Type down, Type toggle, out GameObject[] elements)
	{
		GameObject group = Make("settings");
		GameObject view = Child(group, "volume view", typeof(VolumeView));
		elements = new GameObject[10];
		for (int i = 0; i < 10; i++)
			elements[i] = Child(view, "element" + i);
		view.GetComponent<VolumeView>().viewElements = elements;
		Box("up", new Vector3(2, 0, 0), Vector3.one, "Untagged", typeof(AudioSource), up).transform.parent = group.transform;
		Box("down", new Vector3(-2, 0, 0), Vector3.one, "Untagged", typeof(AudioSource), down).transform.parent = group.transform;
		Box("toggle", new Vector3(0, 2, 0), Vector3.one, "Untagged", typeof(TextMesh), toggle).transform.parent = group.transform;
		return group;
	}

	/// <summary>
	/// Number of view elements that are active.
	/// </summary>
	static int Lit(GameObject[] elements) { return Array.FindAll(elements, e => e.activeSelf).Length; }

	[Fact]
	public void SoundVolumeStepsWithinRangeAndLightsTheView()
	{
		MainCamera();
		GameObject[] elements;
		GameObject group = VolumeGroup(typeof(ButtonSoundUp), typeof(ButtonSoundDown), typeof(ButtonSound), out elements);
		// Volume starts full with all ten lit. An up click at 1 stays at 1 and plays its sound.
		// Three downs give 0.7 with seven lit, and nine more stop at 0 with none lit. After the
		// toggle, a down click plays no sound.
		Host.Frame();
		Assert.Equal(10, Lit(elements));

		ClickAt(new Vector3(2, 0, 0));
		Host.Frame();
		Assert.Equal(1f, SoundCheck.Volume);
		Assert.True(group.transform.FindChild("up").audio.isPlaying);
		for (int i = 0; i < 3; i++) { ClickAt(new Vector3(-2, 0, 0)); Host.Frame(); }
		Assert.Equal(0.7f, SoundCheck.Volume, 3);
		Assert.Equal(7, Lit(elements));
		for (int i = 0; i < 9; i++) { ClickAt(new Vector3(-2, 0, 0)); Host.Frame(); }
		Assert.Equal(0f, SoundCheck.Volume);
		Assert.Equal(0, Lit(elements));

		ClickAt(new Vector3(0, 2, 0));
		Host.Frame();
		AudioSource click = group.transform.FindChild("down").audio;
		click.Stop();
		ClickAt(new Vector3(-2, 0, 0));
		Assert.False(click.isPlaying);
	}

	[Fact]
	public void MusicSettingsDriveTheMusicSource()
	{
		MainCamera();
		GameObject[] elements;
		GameObject group = VolumeGroup(typeof(ButtonMusiUp), typeof(ButtonMusicDown), typeof(ButtonMusic), out elements);
		AudioSource music = Make("music", typeof(AudioSource), typeof(MusicChceck)).audio;
		// Music plays at start and the toggle reads music on. Four downs put 0.6 on the source and
		// light six elements, and one up stores 0.7. The toggle then stops and restarts playback.
		Host.Frame();
		Assert.True(music.isPlaying);
		Assert.Equal("music on", group.transform.FindChild("toggle").GetComponent<TextMesh>().text);

		for (int i = 0; i < 4; i++) { ClickAt(new Vector3(-2, 0, 0)); Host.Frame(); }
		Assert.Equal(0.6f, music.volume, 3);
		Assert.Equal(6, Lit(elements));
		ClickAt(new Vector3(2, 0, 0));
		Host.Frame();
		Assert.Equal(0.7f, MusicChceck.VolumeMusic, 3);

		ClickAt(new Vector3(0, 2, 0));
		Host.Frame();
		Assert.Equal("music off", group.transform.FindChild("toggle").GetComponent<TextMesh>().text);
		Assert.False(music.isPlaying);
		ClickAt(new Vector3(0, 2, 0));
		Host.Frame();
		Assert.True(music.isPlaying);
	}

	/// <summary>
	/// Nested component type that the detail setting switches off; its runtime name is
	/// MenuTests+Bloom.
	/// </summary>
	class Bloom : MonoBehaviour { }

	[Fact]
	public void DetailLevelButtonFlipsTheSavedSettingThatCamerasRead()
	{
		MainCamera();
		GameObject button = Box("detail", Vector3.zero, Vector3.one, "Untagged", typeof(MeshRenderer), typeof(TextMesh), typeof(ButtonDetailLevel));
		button.GetComponent<ButtonDetailLevel>().type = Button.ButtonType.nothing;
		// The label reads Detail - Hight before any click. A click flips it to Low after 0.6 s and
		// saves PrefHightLowDetails as false.
		Assert.Equal("Detail - Hight", button.GetComponent<TextMesh>().text);

		ClickAt(Vector3.zero);
		Host.Run(0.6f);
		Assert.Equal("Detail - Low", button.GetComponent<TextMesh>().text);
		Assert.False(CameraDetailLevel.PrefHightLowDetails);

		// A CameraDetailLevel that lists the Bloom type by name disables that component once it
		// sees the low-detail save.
		GameObject camera = Make("camera", typeof(Bloom));
		camera.AddComponent<CameraDetailLevel>().componentNames = new[] { "MenuTests+Bloom" };
		Host.Frame();
		Assert.False(camera.GetComponent<Bloom>().enabled);
	}

	/// <summary>
	/// Skin button for texture texNumber in zone2 with zoneObjCount 2. It has lock, selected and
	/// unlocked children and an AudioSource for its click.
	/// </summary>
	static GameObject SkinButton(int texNumber, Vector3 position)
	{
		GameObject button = Box("skin" + texNumber, position, Vector3.one, "Untagged", typeof(AudioSource));
		foreach (string part in new[] { "lock", "selected", "unlocked" })
			Child(button, part);
		ButtonTextureChange change = button.AddComponent<ButtonTextureChange>();
		change.texNumber = texNumber;
		change.zoneName = "zone2";
		change.zoneObjCount = 2;
		return button;
	}

	[Fact]
	public void SkinButtonSelectsItsTextureOnlyWhenTheZoneIsCollected()
	{
		MainCamera();
		// With only zone2 mark 0 saved, the button stays locked and a click leaves the used
		// texture at 0. Once mark 1 is saved too, a new button is unlocked.
		PlayerPrefs.SetInt(string.Format(ObjPlusFinisher.PROP_NAME, "zone2", 0), 1);
		GameObject locked = SkinButton(3, new Vector3(-2, 0, 0));
		Host.Frame();
		ClickAt(new Vector3(-2, 0, 0));
		Assert.True(Shown(locked, "lock"));
		Assert.Equal(0, PlayerPrefs.GetInt(GuyTexture.PREF_GUY_USED_TEXTURE));

		PlayerPrefs.SetInt(string.Format(ObjPlusFinisher.PROP_NAME, "zone2", 1), 1);
		GameObject open = SkinButton(2, new Vector3(2, 0, 0));
		Host.Frame();
		Assert.False(Shown(open, "lock"));
		// After SoundFlip the press plays no sound. The texture choice is saved at once, but
		// selected shows only on the following frame.
		SoundCheck.SoundFlip();
		MouseDownAt(new Vector3(2, 0, 0));
		Host.Frame();
		Assert.Equal(2, PlayerPrefs.GetInt(GuyTexture.PREF_GUY_USED_TEXTURE));
		Assert.False(open.audio.isPlaying);
		Assert.False(Shown(open, "selected"));
		Host.Frame();
		Assert.True(Shown(open, "selected"));

		// A GuyTexture reading the saved choice of 2 puts textures[2] on its material.
		Texture2D[] textures = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		GuyTexture guy = Make("guy").AddComponent<GuyTexture>();
		guy.textures = textures;
		guy.mat = new Material();
		Host.Frame();
		Assert.Same(textures[2], guy.mat.mainTexture);
	}

	[Fact]
	public void TimedSceneChangeLoadsAfterItsTime()
	{
		Host.SceneNames("intro", "level1_1", "menu");
		TimeSceneChange change = Make("timer").AddComponent<TimeSceneChange>();
		change.levelName = "menu";
		change.timeToChange = 3;
		// The timer has not loaded anything at 2.9 s and has loaded menu by 3.1 s.
		Host.Run(2.9f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelNamesParseOrGiveNull()
	{
		// A name like level2_5 parses into world 2 and level 5. menu and level7, which has no
		// underscore part, give null, and LodaAClassLevel is false for names that do not parse.
		TimeStat.LevelNumber number = TimeStat.GetLevelNumber("level2_5");
		Assert.Equal(2, number.word);
		Assert.Equal(5, number.level);
		Assert.Null(TimeStat.GetLevelNumber("menu"));
		Assert.Null(TimeStat.GetLevelNumber("level7"));
		Assert.False(GuyConfigGUI.LodaAClassLevel("menu"));
		Assert.False(GuyConfigGUI.LodaAClassLevel("tutorial"));
	}
}
