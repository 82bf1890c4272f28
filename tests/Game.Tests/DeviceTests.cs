/*
 * Tests for the level devices: switches of four kinds, bullet gates, lasers, fans, gravity change
 * and teleports. Helpers build each device from bare objects, with the child names the device
 * reads and the fields it needs, before the first frame. Tests then feed it beams, direct TurnOn
 * calls or collision and trigger messages. They advance time through Host and check what the
 * device changed. Trigger and collision messages are sent with SendMessage, so a test decides
 * which frames count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests : SceneTest
{
	/// <summary>
	/// Counts the OnUnactive and OnActive messages a switch sends to a script target.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public int unactive, active;
		void OnUnactive() { unactive++; }
		void OnActive() { active++; }
	}

	/// <summary>
	/// Builds a generator-tagged box whose "on" child starts inactive and whose "off" child exists
	/// before the switch component is added; IsOn reads the "on" child.
	/// </summary>
	static T Switch<T>(Vector3 position) where T : MonoBehaviour
	{
		GameObject box = Level.Wall("switch", Tags.generator, position, Vector3.one);
		Child(box, "on").SetActive(false);
		Child(box, "off");
		return box.AddComponent<T>();
	}

	static bool IsOn(Component device) { return device.transform.FindChild("on").gameObject.activeSelf; }

	/// <summary>
	/// One target per action type. The probe starts disabled and the sound starts playing, so the
	/// assertions can see each one change. The door and the sound are marked isOFF false.
	/// </summary>
	static Generator.ActiveObject[] Actives(out Probe probe, out GameObject door, out Animation anim, out AudioSource sound)
	{
		probe = Make("probe", typeof(Probe)).GetComponent<Probe>();
		probe.enabled = false;
		door = Make("door");
		anim = Make("lights", typeof(Animation)).animation;
		sound = Make("hum", typeof(AudioSource)).audio;
		sound.Play();
		return new[] {
			new Generator.ActiveObject(probe.gameObject, Generator.ActionType.script),
			new Generator.ActiveObject(door, Generator.ActionType.gameObject) { isOFF = false },
			new Generator.ActiveObject(anim.gameObject, Generator.ActionType.animation),
			new Generator.ActiveObject(sound.gameObject, Generator.ActionType.audio) { isOFF = false },
		};
	}

	/// <summary>
	/// Gives the most recent Bullet that FindObjectsOfType returns, or null when there is none.
	/// </summary>
	static Bullet ShotOf(GameObject gate) { return Object.FindObjectsOfType(typeof(Bullet)).Cast<Bullet>().LastOrDefault(); }

	[Fact]
	public void BeamOnASwitchTurnsItOnAndIsDropped()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		Probe probe; GameObject door; Animation anim; AudioSource sound;
		Generator generator = Switch<Generator>(new Vector3(4, 2.7f, 0));
		generator.actives = Actives(out probe, out door, out anim, out sound);
		Host.Frame();
		ClickAt(OnCanvas(10, 8));
		Assert.Single(guy.CatchPoints);
		// The switch turns on between 0.1 and 0.2 s after the throw. It then enables the probe
		// with one OnUnactive call, hides the door, starts the animation, stops the sound and
		// drops the beam.
		Host.Run(0.1f);
		Assert.False(IsOn(generator));
		Host.Run(0.1f);
		Assert.True(IsOn(generator));
		Assert.True(probe.enabled);
		Assert.Equal(1, probe.unactive);
		Assert.False(door.activeSelf);
		Assert.True(anim.isPlaying);
		Assert.False(sound.isPlaying);
		Assert.Empty(guy.CatchPoints);
	}

	[Fact]
	public void SwitchersFlipPlainSwitchesOnlyTurnOnAndDisabledOnesIgnore()
	{
		Probe probe; GameObject door; Animation anim; AudioSource sound;
		Generator plain = Switch<Generator>(Vector3.zero);
		plain.actives = Actives(out probe, out door, out anim, out sound);
		Generator flip = Switch<Generator>(Vector3.zero);
		flip.switcher = true;
		flip.actives = new Generator.ActiveObject[0];
		Generator off = Switch<Generator>(Vector3.zero);
		off.actives = new Generator.ActiveObject[0];
		Host.Frame();

		// A disabled switch ignores TurnOn; the other two switch on.
		plain.TurnOn(null);
		flip.TurnOn(null);
		off.enabled = false;
		off.TurnOn(null);
		Host.Run(0.2f);
		Assert.True(IsOn(plain) && IsOn(flip));
		Assert.False(IsOn(off));

		// A second TurnOn leaves the plain switch on without firing its targets again (still one
		// OnUnactive). It flips the switcher off, and a third call turns the switcher back on.
		plain.TurnOn(null);
		flip.TurnOn(null);
		Host.Run(0.2f);
		Assert.True(IsOn(plain));
		Assert.Equal(1, probe.unactive);
		Assert.False(IsOn(flip));
		flip.TurnOn(null);
		Host.Run(0.2f);
		Assert.True(IsOn(flip));
	}

	[Fact]
	public void CatchSwitchStaysOnWhileTheBeamHangsOnIt()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GeneratorCatch generator = Switch<GeneratorCatch>(new Vector3(4, 2.7f, 0));
		generator.actives = new Generator.ActiveObject[0];
		Host.Frame();
		ClickAt(OnCanvas(10, 8));
		Host.Run(0.5f);
		Assert.True(IsOn(generator));
		CatchPoint cp = guy.CatchPoints.First.Value;
		Assert.True(cp);

		// Detaching the catch point turns the switch off within 0.4 s, though the catch point
		// itself survives.
		cp.transform.parent = null;
		Host.Run(0.4f);
		Assert.False(IsOn(generator));
		Assert.True(cp);

		// Beside the old catch point, which holds its own collider.
		ClickAt(OnCanvas(7, 4.9f));
		Host.Run(0.3f);
		Assert.True(IsOn(generator));
		// Removing the newest catch point turns the switch off again.
		guy.RemoveCathPoint(guy.CatchPoints.Last.Value);
		Host.Run(0.4f);
		Assert.False(IsOn(generator));
	}

	[Fact]
	public void TimedSwitchTurnsOffAndReplaysAHitMadeMeanwhile()
	{
		GeneratorTime generator = Switch<GeneratorTime>(Vector3.zero);
		generator.TIME_TO_SWICH_OFF = 1;
		generator.actives = new Generator.ActiveObject[0];
		Host.Frame();
		// Trace with a 1 s off time: on from t 0. A catch point arrives at 0.5, the switch is off
		// by 1.3, and the held hit turns it back on by 1.8.
		generator.TurnOn(null);
		Host.Run(0.5f);
		Assert.True(IsOn(generator));
		generator.TurnOn(Make("beam", typeof(CatchPoint)).GetComponent<CatchPoint>());
		Host.Run(0.8f);
		Assert.False(IsOn(generator));
		Host.Run(0.5f);
		Assert.True(IsOn(generator));
	}

	[Fact]
	public void TriggerSwitchIsOnWhileSomethingStaysInIt()
	{
		GameObject door;
		GameObject[] zones = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GeneratorTrigger trigger = Switch<GeneratorTrigger>(Vector3.zero);
			// Zone 0 is the switcher. Each zone gets its own inactive door, and the door variable
			// ends up holding only the second one.
			trigger.isSwitcher = i == 0;
			trigger.actives = new[] { new Generator.ActiveObject(door = Make("door"), Generator.ActionType.gameObject) };
			door.SetActive(false);
			zones[i] = trigger.gameObject;
		}
		Collider box = Level.Wall("box", Tags.moving_physic_obj, Vector3.zero, Vector3.one).collider;
		Collider rock = Level.Wall("rock", "Untagged", Vector3.zero, Vector3.one).collider;
		for (int i = 0; i < 10; i++)
		{
			// An untagged rock staying inside turns neither zone on; the moving box does.
			foreach (GameObject zone in zones) zone.SendMessage("OnTriggerStay", rock);
			Host.Frame();
		}
		Assert.False(IsOn(zones[0].transform) || IsOn(zones[1].transform));

		for (int i = 0; i < 10; i++)
		{
			foreach (GameObject zone in zones) zone.SendMessage("OnTriggerStay", box);
			Host.Frame();
		}
		Assert.True(IsOn(zones[0].transform) && IsOn(zones[1].transform));
		Assert.True(zones[0].GetComponent<GeneratorTrigger>().actives[0].thing.activeSelf);
		// Once stay messages stop, zone 0 turns off between 0.1 and 0.3 s and hides its door,
		// while zone 1 stays on.
		Host.Run(0.1f);
		Assert.True(IsOn(zones[0].transform));
		Host.Run(0.2f);
		Assert.False(IsOn(zones[0].transform));
		Assert.False(zones[0].GetComponent<GeneratorTrigger>().actives[0].thing.activeSelf);
		Assert.True(IsOn(zones[1].transform));
	}

	static BulletGate Gate(Bullet.Type type)
	{
		// The bullet prefab lives 1 s and spawns the named explosion and hit effects. The gate
		// waits timeBetween 1 and shoots timeToShot 0.5 after its barrel animation.
		GameObject bullet = Host.Prefab(Make("bullet", typeof(Rigidbody), typeof(BoxCollider), typeof(Bullet)));
		Bullet shot = bullet.GetComponent<Bullet>();
		shot.type = type;
		shot.liveTime = 1;
		shot.explode = Host.Prefab(Make("bullet explosion"));
		shot.hitParticle = Host.Prefab(Make("bullet hit"));
		BulletGate gate = Make("gate", typeof(BulletGate)).GetComponent<BulletGate>();
		gate.bullet = bullet;
		gate.timeBetween = 1;
		gate.timeToShot = 0.5f;
		Child(gate.gameObject, "barrel", typeof(Animation), typeof(BulletGateAnim));
		return gate;
	}

	static GameObject Wall() { return Level.Wall("wall", "Untagged", new Vector3(5, 0, 0), Vector3.one); }

	static void Hit(Bullet bullet, GameObject other, Vector3 normal, Vector3 relativeVelocity)
	{
		// Delivers a collision with one contact at the bullet's current position, carrying the
		// given normal and relative velocity.
		bullet.SendMessage("OnCollisionEnter", new Collision(other, relativeVelocity, new ContactPoint(bullet.transform.position, normal)));
	}

	[Fact]
	public void GateFiresItsBulletInALoop()
	{
		BulletGate gate = Gate(Bullet.Type.bullet);
		Animation barrel = gate.transform.GetChild(0).animation;
		// By 3.4 s the barrel is playing but no bullet exists; one appears by 3.6 s and moves at 2
		// along x with rotation frozen.
		Host.Run(3.4f);
		Assert.True(barrel.isPlaying);
		Assert.Null(ShotOf(gate.gameObject));
		Host.Run(0.2f);
		Bullet bullet = ShotOf(gate.gameObject);
		Host.Run(0.2f);
		Assert.Equal(2, bullet.rigidbody.velocity.x, 3);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, bullet.rigidbody.constraints);

		// A wall hit this soon after the shot leaves the bullet alive. The hits 0.2 s later
		// destroy it and spawn the explosion.
		Hit(bullet, Wall(), Vector3.left, Vector3.right);
		Host.Frame();
		Assert.True(bullet);
		Host.Run(0.2f);
		Hit(bullet, Wall(), Vector3.left, Vector3.right);
		Hit(bullet, Wall(), Vector3.left, Vector3.right);
		Host.Frame();
		Assert.True(bullet == null);
		Assert.NotNull(GameObject.Find("bullet explosion"));
		// The next bullet comes between 5.4 and 5.6 s of run time.
		Host.Run(1.4f);
		Assert.Null(ShotOf(gate.gameObject));
		Host.Run(0.2f);
		Assert.Single(Object.FindObjectsOfType(typeof(Bullet)));

		// AnimationStop on the barrel brings a shot within 0.55 s, just past timeToShot.
		gate.transform.GetChild(0).SendMessage("AnimationStop");
		Host.Run(0.55f);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(Bullet)).Length);
	}

	[Fact]
	public void BulletsHitTheGuyMissilesSteerAndBounceShotsReflect()
	{
		Guy guy = FloatingGuy(new Vector3(0, 4, 0));
		BulletGate gate = Gate(Bullet.Type.bullet);
		gate.transform.GetChild(0).SendMessage("AnimationStop");
		Host.Run(0.55f);
		Bullet bullet = ShotOf(gate.gameObject);
		Host.Frame();
		// Neither a wall hit nor a guy_parts hit destroys the bullet here. Hitting the guy does:
		// his energy drops to 2 and he is thrown upward faster than 5.
		Hit(bullet, Wall(), Vector3.up, Vector3.zero);
		Host.Frame();
		Assert.True(bullet);
		Host.Run(0.4f);
		Hit(bullet, Level.Wall("part", Tags.guy_parts, Vector3.zero, Vector3.one), Vector3.up, Vector3.zero);
		Host.Frame();
		Assert.True(bullet);
		Hit(bullet, guy.gameObject, Vector3.down, Vector3.zero);
		Host.Frame();
		Assert.True(bullet == null);
		Assert.Equal(2, guy.GetComponent<GuyHits>().energy);
		Assert.True(guy.rigidbody.velocity.y > 5);

		guy.rigidbody.velocity = Vector3.zero;
		// A missile starts flat, then within 0.5 s steers upward toward the guy at y 4.
		gate.bullet.GetComponent<Bullet>().type = Bullet.Type.missle;
		gate.Throw();
		Host.Run(0.55f);
		Bullet missile = ShotOf(gate.gameObject);
		Assert.Equal(0, missile.rigidbody.velocity.y, 3);
		Host.Run(0.5f);
		Assert.True(missile.rigidbody.velocity.y > 0.5f);

		gate.bullet.GetComponent<Bullet>().type = Bullet.Type.bounce;
		gate.Throw();
		Host.Run(0.55f);
		Bullet bounce = ShotOf(gate.gameObject);
		Host.Run(0.4f);
		// A bounce shot reflects off an up-facing wall into equal x and y speed. It is gone by
		// 1.65 s after Throw, past its 1 s life.
		Hit(bounce, Wall(), Vector3.up, new Vector3(-1, 1, 0));
		Host.Frame();
		Assert.Equal(bounce.rigidbody.velocity.x, bounce.rigidbody.velocity.y, 3);
		Assert.True(bounce.rigidbody.velocity.x > 1);
		Assert.NotNull(GameObject.Find("bullet hit"));
		Host.Run(0.7f);
		Assert.True(bounce == null);
	}

	static GameObject Laser(Vector3 position, Vector3 aim)
	{
		GameObject laser = Make("laser", typeof(LineRenderer));
		laser.transform.position = position;
		// point_finder's local offset sets the aim direction, and laser_beam marks where the beam
		// ends.
		Child(laser, "point_finder").transform.localPosition = aim;
		Child(laser, "laser_beam");
		laser.AddComponent<Laser>();
		return laser;
	}

	[Fact]
	public void LaserEndsOnWhatItHitsAndKillsWhatBelongsThere()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject open = Laser(new Vector3(0, -3, 0), Vector3.back);
		GameObject laser = Laser(new Vector3(-6, 3, 0), Vector3.right);
		GameObject box = Level.Wall("box", Tags.box_laser_kill, new Vector3(-2, 3, 0), Vector3.one);
		BoxLaserKill kill = box.AddComponent<BoxLaserKill>();
		kill.timeToKill = 1;
		kill.explodeObject = Host.Prefab(Make("box explosion"));
		Host.Frame();
		// Aimed along -z, the laser hits nothing: its renderer is off and the end marker is parked
		// at (1000, 0, 0).
		Assert.False(open.GetComponent<LineRenderer>().enabled);
		Assert.Equal(new Vector3(1000, 0, 0), open.transform.FindChild("laser_beam").position);
		Assert.True(laser.GetComponent<LineRenderer>().enabled);
		// The right-aimed laser stops on the left face of the box, x -2 - 0.5.
		Assert.Equal(new Vector3(-2.5f, 3, 0), laser.transform.FindChild("laser_beam").position);
		Assert.Equal(new Vector3(-2.5f, 3, 0), laser.GetComponent<LineRenderer>().positions[1]);

		// The box is lit for 0.6 s, then moved out of the beam (which then ends at x 7.5) and
		// back. It survives 0.6 s more and dies by 1.1 s, so its 1 s kill time restarts once the
		// beam leaves it.
		Host.Run(0.6f);
		box.transform.position = new Vector3(-2, 10, 0);
		Host.Run(1.1f);
		Assert.Equal(7.5f, laser.transform.FindChild("laser_beam").position.x, 3);
		box.transform.position = new Vector3(-2, 3, 0);
		Host.Run(0.6f);
		Assert.True(box);
		Host.Run(0.5f);
		Assert.True(box == null);
		Assert.NotNull(GameObject.Find("box explosion"));

		// Moving the guy into the beam at y 3 destroys him within two frames.
		guy.transform.position = new Vector3(2, 3, 0);
		Host.Frames(2);
		Assert.True(guy == null);
	}

	[Fact]
	public void FansPushAlongTheirAxisAndAwayFromTheirCentre()
	{
		Rigidbody body = Level.Wall("crate", "Untagged", new Vector3(2, 0, 0), Vector3.one).AddComponent<Rigidbody>();
		Fan fan = Make("fan", typeof(Fan)).GetComponent<Fan>();
		fan.force = 1;
		fan.transform.rotation = Quaternion.Euler(0, 0, 90);
		FanSphere sphere = Make("sphere", typeof(FanSphere)).GetComponent<FanSphere>();
		sphere.force = 1;
		Host.Frame();

		// The push wakes a sleeping body. The fan, turned 90 degrees about z, gives (-5.4, 0, 0);
		// a disabled fan or an enemy-tagged body gets nothing more.
		body.Sleep();
		fan.SendMessage("OnTriggerStay", body.collider);
		Assert.False(body.IsSleeping());
		Assert.Equal(new Vector3(-5.4f, 0, 0), body.velocity);
		fan.enabled = false;
		fan.SendMessage("OnTriggerStay", body.collider);
		fan.enabled = true;
		body.tag = Tags.enemy;
		fan.SendMessage("OnTriggerStay", body.collider);
		Assert.Equal(new Vector3(-5.4f, 0, 0), body.velocity);

		body.velocity = Vector3.zero;
		// The sphere pushes away from its centre with twice the fan's speed, 10.8, and ignores
		// enemy_disc bodies.
		sphere.SendMessage("OnTriggerStay", body.collider);
		Assert.Equal(new Vector3(10.8f, 0, 0), body.velocity);
		body.tag = Tags.enemy_disc;
		sphere.SendMessage("OnTriggerStay", body.collider);
		Assert.Equal(new Vector3(10.8f, 0, 0), body.velocity);
	}

	[Fact]
	public void GravityChangeTurnsGravityUpWhileEnabled()
	{
		Rigidbody body = Make("crate", typeof(Rigidbody)).rigidbody;
		body.Sleep();
		GravityChange change = Make("switch").AddComponent<GravityChange>();
		// Adding the component turns gravity to +18 at once and wakes sleeping bodies; disabling
		// it restores -18 and wakes them again.
		Assert.Equal(new Vector3(0, 18, 0), Physics.gravity);
		Assert.False(body.IsSleeping());
		Host.Run(0.5f);
		Assert.True(body.velocity.y > 5);
		body.Sleep();
		change.enabled = false;
		Assert.Equal(new Vector3(0, -18, 0), Physics.gravity);
		Assert.False(body.IsSleeping());
	}

	static Teleport[] Teleports()
	{
		GameObject pair = Make("teleports");
		Teleport[] ends = new Teleport[2];
		for (int i = 0; i < 2; i++)
		{
			// Two ends at x -4 and 4, y -3, under one parent; each end finds its pair there.
			GameObject end = Level.Wall("teleport" + i, "Untagged", new Vector3(i == 0 ? -4 : 4, -3, 0), Vector3.one);
			end.transform.parent = pair.transform;
			ends[i] = end.AddComponent<Teleport>();
			ends[i].objIn = Host.Prefab(Make("teleport in"));
			ends[i].objOut = Host.Prefab(Make("teleport out"));
		}
		return ends;
	}

	[Fact]
	public void TeleportSendsTheGuyToItsPair()
	{
		Guy guy = LoadLevel();
		Teleport[] ends = Teleports();
		Host.Run(0.5f);
		Assert.Single(guy.CatchPoints);
		Vector3 before = guy.transform.position;
		// Entering end 0 deactivates the guy and puts him at end 1 at once. The arrival trigger at
		// end 1 does not send him back, and his beam is dropped.
		ends[0].SendMessage("OnTriggerEnter", guy.collider);
		Assert.False(guy.gameObject.activeSelf);
		Assert.Equal(new Vector3(4, -3, 0), guy.transform.position);
		ends[1].SendMessage("OnTriggerEnter", guy.collider);
		Host.Frame();
		Assert.Empty(guy.CatchPoints);
		// The "in" effect appears where the guy was. The "out" effect appears at end 1 after 0.5
		// s, and the guy reappears there after 1 s.
		Assert.Equal(before, GameObject.Find("teleport in").transform.position);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(4, -3, 0), GameObject.Find("teleport out").transform.position);
		Assert.False(guy.gameObject.activeSelf);
		Host.Run(0.5f);
		Assert.True(guy.gameObject.activeSelf);
		Assert.True((guy.transform.position - new Vector3(4, -3, 0)).magnitude < 0.1f);
	}

	[Fact]
	public void TeleportDropsTheBeamHoldingABoxAndLetsOtherThingsPass()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		Teleport[] ends = Teleports();
		GameObject box = Level.Wall("box", Tags.moving_physic_obj, new Vector3(4, 2.7f, 0), Vector3.one);
		box.AddComponent<Rigidbody>();
		Host.Frame();
		ClickAt(OnCanvas(-5, 0));
		ClickAt(OnCanvas(10, 8));
		Assert.Equal(2, guy.CatchPoints.Count);
		CatchPoint onBox = guy.CatchPoints.Last.Value;

		GameObject rock = Level.Wall("rock", "Untagged", new Vector3(-4, -3, 0), Vector3.one);
		// An untagged rock is not teleported; the box is deactivated, moved to end 1, and the beam
		// on it is dropped while the other beam stays.
		ends[0].SendMessage("OnTriggerEnter", rock.collider);
		Assert.True(rock.activeSelf);
		ends[0].SendMessage("OnTriggerEnter", box.collider);
		Host.Frame();
		Assert.True(onBox == null);
		Assert.Single(guy.CatchPoints);
		Assert.False(box.activeSelf);
		Assert.Equal(new Vector3(4, -3, 0), box.transform.position);
	}
}
