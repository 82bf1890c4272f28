/*
 * Scene tests for how a level runs: death by saws, hits and kill triggers, energy pickups,
 * reaching the exit with its saved progress and clear screen, and the pause button. Most tests
 * load the level with LoadLevel and fake physics by sending built-by-hand collision and trigger
 * messages. They then step Host time to reach delayed effects such as explosions, fades and
 * reloads. Progress is read back from PlayerPrefs keys such as the b_ level states, stored times
 * and zone marks, so the asserts also pin those key formats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	/// <summary>
	/// Looked up by tag on every access, so each read follows whatever guy or pause object the
	/// current scene holds, including after a reload.
	/// </summary>
	static GuyHits Hits { get { return GameObject.FindWithTag(Tags.guy).GetComponent<GuyHits>(); } }
	static PauseGUI Pause { get { return GameObject.FindWithTag(Tags.pause).GetComponent<PauseGUI>(); } }

	/// <summary>
	/// Delivers a collision straight to the guy's scripts with SendMessage, using one contact point
	/// at contact with an upward normal. This lets a test choose where the hit lands without
	/// running physics.
	/// </summary>
	static void Collide(GameObject guy, GameObject other, Vector3 contact)
	{
		guy.SendMessage("OnCollisionEnter", new Collision(other, Vector3.zero, new ContactPoint(contact, Vector3.up)));
	}

	static void ClickPause() { Host.Click(765, 445); }

	/// <summary>
	/// Texts of every drawn GUI item that carries text, kept in drawing order.
	/// </summary>
	static string[] Labels() { return Host.drawn.Where(d => d.text != null).Select(d => d.text).ToArray(); }

	[Fact]
	public void DeathDropsBeamsExplodesAndReloadsTheLevel()
	{
		// After 1.2 s the guy holds a catch point. Touching a saw destroys both the guy and that
		// catch point within one frame, leaves an explosion, and makes the pause click do nothing.
		Guy guy = LoadLevel();
		Host.Run(1.2f);
		CatchPoint beam = guy.CatchPoints.First.Value;
		Collide(guy.gameObject, Level.Wall("saw", Tags.saw, new Vector3(1, 0, 0), Vector3.one), new Vector3(0.5f, 0, 0));
		Host.Frame();
		Assert.True(guy == null);
		Assert.True(beam == null);
		Assert.NotNull(GameObject.Find("explosion"));
		ClickPause();
		Assert.False(Pause.IsVisible);

		// By 0.3 s after death the camera is shaking, and the body part part0 has no parent and is
		// under physics.
		Host.Run(0.3f);
		Assert.True((Object.FindObjectOfType(typeof(CameraShake)) as CameraShake).enabled);
		GameObject part = GameObject.Find("part0");
		Assert.Null(part.transform.parent);
		Assert.False(part.rigidbody.isKinematic);

		// Setting nextLevelName to another level shows that the death path rewrites it to the
		// current level by 2.1 s. The old Config object still exists at 3.2 s and is gone by 3.5
		// s, when level1_1 is loaded again with a guy.
		Config.nextLevelName = "level1_2";
		Host.Run(1.8f);
		Assert.Equal("level1_1", Config.nextLevelName);
		GameObject oldConfig = Config.gameObject;
		Host.Run(1.1f);
		Assert.True(oldConfig);
		Host.Run(0.3f);
		Assert.True(oldConfig == null);
		Assert.Equal("level1_1", Application.loadedLevelName);
		Assert.NotNull(GameObject.FindWithTag(Tags.guy));
	}

	[Fact]
	public void HitsCostEnergyAndKnockTheGuyAway()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		// The GUI starts by drawing four energy icons.
		Assert.Equal(4, Host.drawn.Count(d => d.image == Config.gameGui.energyPoint));

		// A yellow wall on the left, touched on its side, knocks the guy right at 10 and costs one
		// energy. The drawn icon count drops on the next frame.
		Collide(guy.gameObject, Level.Wall("yellow", Tags.yello_wall, new Vector3(-1, 0, 0), Vector3.one), new Vector3(-0.5f, 0, 0));
		Assert.Equal(new Vector3(10, 0, 0), guy.rigidbody.velocity);
		Assert.Equal(3, Hits.energy);
		Host.Frame();
		Assert.Equal(3, Host.drawn.Count(d => d.image == Config.gameGui.energyPoint));

		guy.rigidbody.velocity = Vector3.zero;
		// A spider above pushes the guy down at 10. FindForceDirection maps a downward input to
		// straight up.
		Collide(guy.gameObject, Level.Wall("spider", Tags.enemy_spider, new Vector3(0, 1, 0), Vector3.one), guy.transform.position + new Vector3(0, 0.5f, 0));
		Assert.Equal(-10, guy.rigidbody.velocity.y, 3);
		Assert.Equal(2, Hits.energy);
		Assert.Equal(Vector3.up, GuyHits.FindForceDirection(Vector3.down));

		guy.rigidbody.velocity = Vector3.zero;
		// An Enemy below reports the guy through its own trigger message and throws him up at 10.
		GameObject enemy = Level.Wall("enemy", Tags.enemy, guy.transform.position + new Vector3(0, -1, 0), Vector3.one);
		enemy.AddComponent<Enemy>();
		enemy.SendMessage("OnTriggerEnter", guy.collider);
		Assert.Equal(10, guy.rigidbody.velocity.y, 3);
		Assert.Equal(1, Hits.energy);

		// With energy reset to 3, an explosion sphere on a kinematic body throws the guy at more
		// than 100 along x and costs one energy.
		Hits.energy = 3;
		guy.rigidbody.velocity = Vector3.zero;
		GameObject sphere = Level.Wall("explo", "Untagged", guy.transform.position + new Vector3(-1, 0, 0), Vector3.one);
		sphere.AddComponent<Rigidbody>().isKinematic = true;
		sphere.AddComponent<ExploSphere>().SendMessage("OnTriggerEnter", guy.collider);
		Assert.True(guy.rigidbody.velocity.x > 100);
		Assert.Equal(2, Hits.energy);

		// A ray_kill trigger destroys the guy by the next frame, even with two energy left.
		guy.SendMessage("OnTriggerEnter", Level.Wall("laser", Tags.ray_kill, Vector3.zero, Vector3.one).collider);
		Host.Frame();
		Assert.True(guy == null);
	}

	[Fact]
	public void EnergyPickupDriftsToTheGuyAndAddsUpToFour()
	{
		// After 0.1 s the pickup's x has passed -4.5, toward the guy at x -3.
		Guy guy = FloatingGuy(new Vector3(-3, -4, 0));
		EnergyUp pickup = Object.FindObjectOfType(typeof(EnergyUp)) as EnergyUp;
		pickup.energyCount = 3;
		Hits.energy = 2;
		pickup.transform.rotation = Quaternion.Euler(0, 0, 180);
		Host.Run(0.1f);
		Assert.True(pickup.transform.position.x > -4.5f);

		// Energy 2 plus a pickup worth 3 ends at 4, not 5, and the pickup is destroyed by the next
		// frame.
		pickup.SendMessage("OnTriggerEnter", guy.collider);
		Host.Frame();
		Assert.Equal(4, Hits.energy);
		Assert.True(pickup == null);
	}

	[Fact]
	public void KillTriggerKillsOnceAndReloadsTheLevel()
	{
		Guy guy = LoadLevel();
		Host.Run(1);
		// Two trigger messages in a row must kill the guy once and spawn the particle prefab
		// exactly once.
		KillTrigger trigger = Level.Wall("pit", "Untagged", Vector3.zero, Vector3.one).AddComponent<KillTrigger>();
		trigger.particles = Host.Prefab(new GameObject("pit particles"));
		trigger.SendMessage("OnTriggerEnter", guy.collider);
		trigger.SendMessage("OnTriggerEnter", guy.collider);
		Host.Frame();
		Assert.True(guy == null);
		Assert.Single(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "pit particles");
		// The current level replaces the rewritten nextLevelName by 2.6 s. By 4 s a fresh scene
		// has a guy and no pit wall.
		Config.nextLevelName = "level1_2";
		Host.Run(2.6f);
		Assert.Equal("level1_1", Config.nextLevelName);
		Host.Run(1.4f);
		Assert.NotNull(GameObject.FindWithTag(Tags.guy));
		Assert.Null(GameObject.Find("pit"));
	}

	[Fact]
	public void ReachingTheExitSavesProgressAndShowsTheClearScreen()
	{
		// The timer label still reads 00:00:00 at 2 s, yet CurrentTime is about 3 after 5 s. The
		// label format is seconds and hundredths, so 3.0 shows as 00:03:00.
		Guy guy = LoadLevel();
		TimeStat time = GameObject.FindWithTag(Tags.time_stat).GetComponent<TimeStat>();
		Host.Run(2);
		Assert.Contains("00:00:00", Labels());
		Host.Run(3);
		Assert.Equal(3, time.CurrentTime, 1);
		Assert.Contains(string.Format("00:{0:00}:{1:00}", (int)time.CurrentTime, (int)(time.CurrentTime * 100) % 100), Labels());
		Vector3 last = guy.transform.position;

		// In one frame, reaching the exit removes the guy and every catch point and puts the guy
		// exiter at his last spot. It also sets level1_2 to 1 and level1_1 to 2, stores the run
		// time as both the current and the level time, records the A class, leaves zone mark 0 at
		// 0, and freezes the timer.
		Level.ReachExit();
		float run = time.CurrentTime;
		Host.Frame();
		Assert.True(guy == null);
		Assert.Empty(Object.FindObjectsOfType(typeof(CatchPoint)));
		GameObject exiter = GameObject.Find("guy exiter");
		Assert.Equal(last, exiter.transform.position);
		Assert.Equal(1, PlayerPrefs.GetInt("b_level1_2"));
		Assert.Equal(2, PlayerPrefs.GetInt("b_level1_1"));
		Assert.Equal(run, PlayerPrefs.GetFloat(TimeStat.PREF_CURENT_TIME));
		Assert.Equal(run, PlayerPrefs.GetFloat(string.Format(TimeStat.USER_PREF_LEVEL_TIME, 1, 1)));
		Assert.True(GuyConfigGUI.LodaAClassLevel("level1_1"));
		Assert.Equal(0, PlayerPrefs.GetInt(string.Format(ObjPlusFinisher.PROP_NAME, "zone1", 0)));
		Assert.Equal(run, time.CurrentTime);

		// Within 0.1 s the exiter gets more than a unit closer to (6, -4, 0) and shows sparks. It
		// shrinks below 0.6 scale by 0.4 s.
		Host.Run(0.1f);
		Assert.True((exiter.transform.position - new Vector3(6, -4, 0)).magnitude < (last - new Vector3(6, -4, 0)).magnitude - 1);
		Assert.NotNull(GameObject.Find("exit sparks"));
		Host.Run(0.3f);
		Assert.True(exiter.transform.localScale.x < 0.6f);
		// The clear screen turns on between 0.4 and 0.6 s and plays its animation, and pause is
		// disabled. It shows the run time at y 150 and 200 and the limit 0:20:00, and the
		// background and lower items are at full alpha.
		ClearScreen clear = GameObject.FindWithTag(Tags.clear).GetComponent<ClearScreen>();
		Assert.False(clear.enabled);
		Host.Run(0.2f);
		Assert.True(clear.enabled);
		Assert.True(clear.animation.isPlaying);
		Assert.False(Pause.enabled);
		string shown = string.Format("00:{0:00}:{1:00}", (int)run, (int)(run * 100) % 100);
		Assert.Equal(shown, Host.drawn.Single(d => d.rect.y == 150).text);
		Assert.Equal(shown, Host.drawn.Single(d => d.rect.y == 200).text);
		Assert.Contains("0:20:00", Labels());
		Assert.Contains(Host.drawn, d => d.image == clear.igAOn);
		Assert.All(Host.drawn.Where(d => d.rect.y >= 150 || d.image == clear.igBg), d => Assert.Equal(1, d.color.a));
		// The exiter is gone 2 s later.
		Host.Run(2);
		Assert.True(exiter == null);
	}

	[Fact]
	public void BestTimeAndRanksAreNeverLowered()
	{
		// A level1_2 state already at 2 must still be 2 after another clear, so a state is not
		// lowered.
		PlayerPrefs.SetInt("b_level1_2", 2);
		LoadLevel();
		// A two-minute A-class limit is set, the energy pickup is collected, and the exit is
		// reached at a run time near 1.5 s. This records the A class and sets zone mark 0 to 1.
		Config.aClassLevel = "0:02:00";
		Host.Run(3.5f);
		(Object.FindObjectOfType(typeof(EnergyUp)) as EnergyUp).SendMessage("OnTriggerEnter", Hits.collider);
		Host.Frame();
		Level.ReachExit();
		Host.Frame();
		float best = PlayerPrefs.GetFloat(string.Format(TimeStat.USER_PREF_LEVEL_TIME, 1, 1));
		Assert.Equal(1.5f, best, 1);
		Assert.True(GuyConfigGUI.LodaAClassLevel("level1_1"));
		Assert.Equal(1, PlayerPrefs.GetInt(string.Format(ObjPlusFinisher.PROP_NAME, "zone1", 0)));
		Assert.Equal(2, PlayerPrefs.GetInt("b_level1_2"));

		// A slower second run of about 3 s keeps the best time of 1.5, records 3 as the current
		// time, and leaves level1_1 at 2.
		Host.Load("level1_1");
		Config.aClassLevel = "0:02:00";
		Host.Run(5);
		Level.ReachExit();
		Host.Frame();
		Assert.Equal(best, PlayerPrefs.GetFloat(string.Format(TimeStat.USER_PREF_LEVEL_TIME, 1, 1)));
		Assert.Equal(3, PlayerPrefs.GetFloat(TimeStat.PREF_CURENT_TIME), 1);
		Assert.Equal(2, PlayerPrefs.GetInt("b_level1_1"));

		// After DeleteAll, the same run without the pickup leaves LodaAClassLevel false for
		// level1_1.
		PlayerPrefs.DeleteAll();
		Host.Load("level1_1");
		Config.aClassLevel = "0:02:00";
		Host.Run(5);
		Level.ReachExit();
		Host.Frame();
		Assert.False(GuyConfigGUI.LodaAClassLevel("level1_1"));
	}

	[Fact]
	public void ClearScreenButtonsContinueRestartOrGoToTheMenu()
	{
		// The menu scene holds a marker wall, so the last step can show that the menu really
		// loaded.
		Host.Scene("menu", () => Level.Wall("menu floor", "Untagged", Vector3.zero, Vector3.one));
		LoadLevel();
		Host.Run(2);
		Level.ReachExit();
		Host.Run(1);
		// The click at 560,70 on the clear screen starts fade_out. level1_2 replaces level1_1
		// between 1.2 and 1.4 s.
		Host.Click(560, 70);
		Assert.True(GameObject.FindWithTag(Tags.fade).animation.IsPlaying("fade_out"));
		Host.Run(1.2f);
		Assert.Equal("level1_1", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("level1_2", Application.loadedLevelName);

		Host.Load("level1_1");
		Host.Run(2);
		Level.ReachExit();
		Host.Run(1);
		GameObject config = Config.gameObject;
		// The click at 400,70 reloads level1_1 and replaces its Config object.
		Host.Click(400, 70);
		Host.Run(1.5f);
		Assert.True(config == null);
		Assert.Equal("level1_1", Application.loadedLevelName);

		Host.Run(2);
		Level.ReachExit();
		Host.Run(1);
		// The click at 240,70 loads the menu scene.
		Host.Click(240, 70);
		Host.Run(1.5f);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("menu floor"));
	}

	[Fact]
	public void PauseButtonStopsTimeUntilResumedAndIsLockedAtTheStart()
	{
		Guy guy = LoadLevel();
		Host.Run(0.5f);
		// During the opening fade_in the pause click is ignored. After 1.1 s the click shows the
		// pause screen, sets timeScale to 0, and leaves the guy holding exactly one catch point.
		Assert.True(GameObject.FindWithTag(Tags.fade).animation.IsPlaying("fade_in"));
		ClickPause();
		Assert.False(Pause.IsVisible);
		Host.Run(0.6f);

		ClickPause();
		Assert.True(Pause.IsVisible);
		Assert.Equal(0, Time.timeScale);
		Assert.Single(guy.CatchPoints);
		Assert.Contains(Host.drawn, d => d.image == Pause.imageScreen);

		// The click at 400,250 hides the pause screen and restores timeScale to 1.
		Host.Click(400, 250);
		Assert.False(Pause.IsVisible);
		Assert.Equal(1, Time.timeScale);
	}
}
