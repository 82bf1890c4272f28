/*
 * Tests for enemies, moving platforms, rotators, splines and scene effects. Each test builds the
 * component from bare objects, sets its fields, advances time through Host and checks poses, flags
 * or spawned objects. Components whose setup must happen before they wake are built under an
 * inactive object and then switched on. Near compares vectors by distance, with a default
 * tolerance of 0.05.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyPlatformTests : SceneTest
{
	/// <summary>An object whose components get their fields before they wake, as a scene file gives them.</summary>
	static GameObject Dormant(string name, Vector3 position)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		go.SetActive(false);
		return go;
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void BeamOnAnEnemyIsDroppedAndCountsAHit()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject enemy = Level.Wall("enemy", Tags.enemy, new Vector3(4, 2.7f, 0), Vector3.one);
		GameObject fx = Child(enemy, "fx");
		fx.SetActive(false);
		Enemy body = enemy.AddComponent<Enemy>();
		body.hitCount = 2;
		body.fxTime = 1;
		body.explode = Host.Prefab(Make("enemy explosion"));
		Host.Frame();

		// A beam on the enemy turns its fx child on at once; the beam is held 0.1 s and dropped by
		// 0.25 s. With hitCount 2 the enemy survives the first hit, and its fx goes off after
		// fxTime.
		ClickAt(OnCanvas(10, 8));
		Assert.True(fx.activeSelf);
		Host.Run(0.1f);
		Assert.Single(guy.CatchPoints);
		Host.Run(0.15f);
		Assert.Empty(guy.CatchPoints);
		Assert.True(enemy);
		Host.Run(1);
		Assert.False(fx.activeSelf);

		// The second hit destroys the enemy and spawns its explosion.
		ClickAt(OnCanvas(10, 8));
		Host.Run(0.25f);
		Assert.True(enemy == null);
		Assert.NotNull(GameObject.Find("enemy explosion"));
	}

	[Fact]
	public void SpiderTurnsHalfATurnThenSnapsAndCallsBack()
	{
		EnemySpider_Root spider = Make("spider", typeof(EnemySpider_Root)).GetComponent<EnemySpider_Root>();
		Host.Frame();
		int calls = 0;
		// At 0.5 s the right axis points along +z, halfway through the turn. By 1.1 s it points
		// exactly left, the callback has run once and the component has disabled itself.
		spider.TurnMeLeft(() => calls++);
		Host.Run(0.5f);
		Near(new Vector3(0, 0, 1), spider.transform.rotation * Vector3.right, 0.1f);
		Host.Run(0.6f);
		Assert.Equal(1, calls);
		Assert.False(spider.enabled);
		Near(Vector3.left, spider.transform.rotation * Vector3.right, 0.001f);

		spider.TurnMeRight(() => calls++);
		Host.Run(1.1f);
		Assert.Equal(2, calls);
		Near(Vector3.right, spider.transform.rotation * Vector3.right, 0.001f);
	}

	[Fact]
	public void DiscChasesTheGuyThenGoesToItsStartAndLoops()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject disc = Make("disc", typeof(EnemyDiscEngine));
		disc.transform.position = new Vector3(4, 0, 0);
		EnemyDiscEngine engine = disc.GetComponent<EnemyDiscEngine>();
		// Chasing the guy at the origin, the disc moves from x 4 to about 3 in one second.
		Host.Run(1);
		Near(new Vector3(3, 0, 0), disc.transform.position);

		GameObject driver = Dormant("driver", Vector3.zero);
		LoopMove loop = driver.AddComponent<LoopMove>();
		loop.moveObject = disc.transform;
		loop.posStart = new Vector3(1.05f, 3, 0);
		loop.posEnd = new Vector3(1.05f, -3, 0);
		loop.degrePerSecond = 90;
		loop.enabled = false;
		GotoStartPosition go = driver.AddComponent<GotoStartPosition>();
		go.discEngine = engine;
		go.looper = loop;
		go.position = new Vector3(1.05f, 3, 0);
		disc.transform.position = new Vector3(1.05f, 0.05f, 0);
		disc.transform.rotation = Quaternion.Euler(0, 0, 90);
		// Waking the driver disables the chase engine.
		driver.SetActive(true);
		Assert.False(engine.enabled);
		// Speed 2 at 60 frames a second: 0.0333 a step, so the 2.95 units end mid-step.
		Host.Run(1.45f);
		Assert.True(go.enabled);
		Host.Run(0.1f);
		Assert.False(go.enabled);
		Assert.True(loop.enabled);
		Near(new Vector3(1.05f, 3, 0), disc.transform.position);

		// At 90 degrees a second the loop is near the middle after 1 s and at its end after 2 s.
		// Disabling it re-enables the engine, which leaves the disc still once the guy is gone.
		Host.Run(1);
		Assert.False(engine.enabled);
		Near(new Vector3(1.05f, 0, 0), disc.transform.position, 0.5f);
		Host.Run(1);
		Near(new Vector3(1.05f, -3, 0), disc.transform.position, 0.1f);
		loop.enabled = false;
		Assert.True(engine.enabled);
		Object.Destroy(guy.gameObject);
		Host.Frame();
		Vector3 still = disc.transform.position;
		Host.Run(0.5f);
		Assert.Equal(still, disc.transform.position);
	}

	[Fact]
	public void YellowWallLetsGoOfABeamAfterItsGripTime()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject wall = Level.Wall("yellow", Tags.yello_wall, new Vector3(4, 2.7f, 0), Vector3.one);
		wall.AddComponent<ShortGripWallRoot>().gripTime = 1;
		Host.Frame();
		ClickAt(OnCanvas(10, 8));
		// With a 1 s grip the beam holds at 0.9 s and is let go by 1.1 s.
		Host.Run(0.9f);
		Assert.Single(guy.CatchPoints);
		Host.Run(0.2f);
		Assert.Empty(guy.CatchPoints);

		ClickAt(OnCanvas(10, 8));
		// A Disconnect message for the new beam cancels that grip, so it still holds 1.5 s later.
		wall.SendMessage("Disconnect", guy.CatchPoints.First.Value);
		Host.Run(1.5f);
		Assert.Single(guy.CatchPoints);
	}

	static GameObject Track(Vector3 a, Vector3 b)
	{
		GameObject track = Make("track");
		Child(track, "a").transform.localPosition = a;
		Child(track, "b").transform.localPosition = b;
		// The platform is the third child, which is why the tests use GetChild(2).
		Child(track, "platform", typeof(Rigidbody)).rigidbody.isKinematic = true;
		return track;
	}

	[Fact]
	public void PlatformMovesBetweenItsEndsAndPausesThere()
	{
		GameObject linear = Track(Vector3.zero, new Vector3(4, 0, 0));
		fxMove move = linear.AddComponent<fxMove>();
		move.timeToMove = 0.5f;
		move.stopTime = 0.5f;
		move.isLinearMove = true;
		fxMove eased = Track(Vector3.zero, new Vector3(4, 0, 0)).AddComponent<fxMove>();
		eased.timeToMove = 0.5f;
		GameObject turnedTrack = Track(Vector3.zero, new Vector3(4, 0, 0));
		turnedTrack.transform.rotation = Quaternion.Euler(0, 0, 90);
		fxMove turned = turnedTrack.AddComponent<fxMove>();
		turned.timeToMove = 0.5f;
		turned.stopTime = 0.5f;
		turned.isLinearMove = true;
		Transform platform = linear.transform.GetChild(2), easedPlatform = eased.transform.GetChild(2);
		Transform turnedPlatform = turnedTrack.transform.GetChild(2);

		Host.Run(0.5f);
		// Half a second in, the eased platform trails the linear one by more than 0.3.
		Assert.True(easedPlatform.position.x < platform.position.x - 0.3f);
		Host.Run(0.5f);
		Near(new Vector3(2, 0, 0), platform.position, 0.1f);
		// The track turned 90 degrees about z moves its platform along y by the same amounts.
		Near(new Vector3(0, 2, 0), turnedPlatform.position, 0.1f);
		Host.Run(0.8f);
		// Near the far end the platform pauses for stopTime (unchanged 0.4 s later), then heads
		// back.
		Vector3 held = platform.position;
		Assert.True(held.x > 3.5f);
		Host.Run(0.4f);
		Assert.Equal(held, platform.position);
		Near(new Vector3(0, held.x, 0), turnedPlatform.position, 0.001f);
		Host.Run(0.8f);
		Assert.True(platform.position.x < held.x);
	}

	[Fact]
	public void RotatorSwingsBetweenItsVectorsOrTurnsFreely()
	{
		fxRotate swing = Make("swing", typeof(Rigidbody)).AddComponent<fxRotate>();
		swing.startRotation = Vector3.right;
		swing.stopRotation = Vector3.up;
		swing.timeToMove = 2;
		swing.sleepTime = 0.5f;
		fxRotate tilt = Make("tilt", typeof(Rigidbody)).AddComponent<fxRotate>();
		tilt.startRotation = Vector3.right;
		tilt.stopRotation = new Vector3(0, 1, 1);
		tilt.timeToMove = 2;
		tilt.sleepTime = 0.5f;
		fxRotate free = Make("wheel", typeof(Rigidbody)).AddComponent<fxRotate>();
		free.rigidbody.isKinematic = true;
		free.moveBetweenVectors = false;
		free.timeToMove = 90;
		Physics.gravity = Vector3.zero;

		Host.Run(0.4f);
		// Swing keeps its start direction through the 0.5 s sleep. It is near 45 degrees at 1 s
		// and at its end by 1.6 s, then holds it.
		Near(Vector3.right, swing.transform.rotation * Vector3.up);
		Host.Run(0.6f);
		Near(new Vector3(0.707f, 0.707f, 0), swing.transform.rotation * Vector3.up, 0.1f);
		// Turning freely at 90 degrees a second, the wheel's up axis points left after 1 s.
		Near(Vector3.left, free.transform.rotation * Vector3.up, 0.05f);
		Host.Run(0.6f);
		Vector3 end = swing.transform.rotation * Vector3.up;
		Near(Vector3.up, end, 0.1f);
		// The tilt's stop vector (0, 1, 1) is reached as its normalised direction.
		Near(new Vector3(0, 0.707f, 0.707f), tilt.transform.rotation * Vector3.up, 0.1f);
		Host.Run(0.3f);
		Near(end, swing.transform.rotation * Vector3.up, 0.001f);
	}

	[Fact]
	public void SplineBakesPointsThroughItsMarkersInNameOrder()
	{
		fx_spline spline = Make("spline", typeof(fx_spline)).GetComponent<fx_spline>();
		spline.density = 30;
		// Markers are created out of order; baking sorts them by name, a, b, c. The 30 points pass
		// b at x_10 and c at x_20, and return to a at x_30.
		Child(spline.gameObject, "c").transform.position = new Vector3(4, 0, 0);
		Child(spline.gameObject, "a").transform.position = Vector3.zero;
		Child(spline.gameObject, "b").transform.position = new Vector3(2, 2, 0);
		spline.CreateSpline();
		Transform box = spline.transform.FindChild(fx_spline.SPLINES_BOX);
		Assert.Equal(30, box.childCount);
		Near(new Vector3(2, 2, 0), box.FindChild("x_10").position, 0.001f);
		Near(new Vector3(4, 0, 0), box.FindChild("x_20").position, 0.001f);
		Near(Vector3.zero, box.FindChild("x_30").position, 0.001f);

		// Ease with bounds 0 and 1 is linear. With 0.2 and 0.8 the ends and midpoint are fixed,
		// while 0.1 maps below 0.1, easing in.
		Assert.Equal(0.3f, QuatMath.Ease(0.3f, 0, 1), 5);
		Assert.Equal(0, QuatMath.Ease(0, 0.2f, 0.8f), 5);
		Assert.Equal(0.5f, QuatMath.Ease(0.5f, 0.2f, 0.8f), 5);
		Assert.Equal(1, QuatMath.Ease(1, 0.2f, 0.8f), 5);
		Assert.True(QuatMath.Ease(0.1f, 0.2f, 0.8f) < 0.1f);
	}

	[Fact]
	public void SplineMoverFollowsTheBakedPointsInEachOrder()
	{
		fx_spline spline = Make("spline", typeof(fx_spline)).GetComponent<fx_spline>();
		GameObject points = Child(spline.gameObject, fx_spline.SPLINES_BOX);
		foreach (Vector3 p in new[] { Vector3.zero, Vector3.right, new Vector3(1, 1, 0) })
			Child(points, "x").transform.position = p;
		Physics.gravity = Vector3.zero;
		fx_splineMove[] movers = new fx_splineMove[3];
		for (int i = 0; i < 3; i++)
		{
			movers[i] = Make("mover" + i, typeof(Rigidbody), typeof(fx_splineMove)).GetComponent<fx_splineMove>();
			movers[i].fxSpline = spline;
			movers[i].timeRun = 1;
			// Each mover uses a different move type, given by its index.
			movers[i].moveType = (fx_splineMove.MoveType)i;
		}
		Host.Run(2.7f);
		Near(new Vector3(0.5f, 0.5f, 0), movers[0].transform.position, 0.15f);
		Near(new Vector3(0.7f, 0, 0), movers[1].transform.position, 0.15f);
		Near(new Vector3(1, 0.3f, 0), movers[2].transform.position, 0.15f);

		// 0.18 a step: no step ends within 0.05 of (1, 0) but the one that lands on it.
		fx_splineMove fast = Make("fast", typeof(Rigidbody), typeof(fx_splineMove)).GetComponent<fx_splineMove>();
		fast.fxSpline = spline;
		fast.timeRun = 9;
		Vector3[] order = { Vector3.right, new Vector3(1, 1, 0), Vector3.zero, Vector3.right };
		int met = 0;
		// The fast mover must land on each point in this order within 60 frames, returning to (1,
		// 0) after (0, 0).
		for (int frame = 0; frame < 60 && met < order.Length; frame++)
		{
			Host.Frame();
			if ((fast.transform.position - order[met]).magnitude < 0.001f)
				met++;
		}
		Assert.Equal(order.Length, met);
	}

	[Fact]
	public void MoveObjectBringsItsTargetToTheEndThenSwitchesOff()
	{
		GameObject target = Make("lift");
		GameObject end = Make("end");
		end.transform.position = new Vector3(4, 0, 0);
		MoveObject move = Make("mover").AddComponent<MoveObject>();
		move.target = target;
		move.endPosition = end.transform;
		Host.Run(0.1f);
		// The target is partway at 0.1 s and past x 3.5 by 1 s, when the mover object has
		// deactivated itself.
		Assert.True(target.transform.position.x > 0.2f && target.transform.position.x < 3.5f);
		Host.Run(0.9f);
		Assert.True(target.transform.position.x > 3.5f);
		Assert.False(move.gameObject.activeSelf);
	}

	[Fact]
	public void UvScrollPlaysOnlyWhileShown()
	{
		AnimatedUVs uv = Make("water", typeof(MeshRenderer), typeof(AnimatedUVs)).GetComponent<AnimatedUVs>();
		Material mat = uv.renderer.material;
		Host.Run(1);
		Assert.Equal(1, mat.GetTextureOffset("_MainTex").x, 1);
		// The offset does not move while the renderer is off. One frame after it is shown again,
		// it reads 2, the total time run, not 1 plus a frame.
		uv.renderer.enabled = false;
		Host.Run(1);
		Assert.Equal(1, mat.GetTextureOffset("_MainTex").x, 1);
		uv.renderer.enabled = true;
		Host.Frame();
		Assert.Equal(2, mat.GetTextureOffset("_MainTex").x, 1);
	}

	[Fact]
	public void AnimationStartsAfterItsOffset()
	{
		GameObject fan = Make("fan blades", typeof(Animation));
		fan.animation.playAutomatically = false;
		fan.AddComponent<AnimatorOffsetPlay>();
		GameObject auto = Make("auto blades", typeof(Animation), typeof(AnimatorOffsetPlay));
		// The engine starts a clip that plays automatically by itself.
		auto.animation.Play();
		Host.Run(1.9f);
		// Neither clip plays at 1.9 s, not even the one already started; both play by 2.1 s, and
		// the component disables itself.
		Assert.False(fan.animation.isPlaying);
		Assert.False(auto.animation.isPlaying);
		Host.Run(0.2f);
		Assert.True(fan.animation.isPlaying);
		Assert.True(auto.animation.isPlaying);
		Assert.False(fan.GetComponent<AnimatorOffsetPlay>().enabled);
	}

	[Fact]
	public void ClonerMakesShortLivedClonesWhileEnabled()
	{
		GameObject source = Dormant("drip source", Vector3.zero);
		ClonerObjects cloner = source.AddComponent<ClonerObjects>();
		cloner.cloneObj = Host.Prefab(Make("drop"));
		cloner.repeatTime = 1;
		cloner.liveTime = 0.5f;
		source.SetActive(true);
		// With a 1 s repeat and 0.5 s life, a drop exists on the first frame, is gone by 0.6 s and
		// is back by 1.1 s. Disabling the cloner ends the cycle.
		Host.Frame();
		Assert.NotNull(GameObject.Find("drop"));
		Host.Run(0.6f);
		Assert.Null(GameObject.Find("drop"));
		Host.Run(0.5f);
		Assert.NotNull(GameObject.Find("drop"));
		cloner.enabled = false;
		Host.Run(2);
		Assert.Null(GameObject.Find("drop"));
	}

	[Fact]
	public void BallsHangOnASpringAndPushEachOtherAway()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject a = Child(guy.gameObject, "ball a", typeof(Rigidbody));
		a.transform.position = new Vector3(0, -1, 0);
		GameObject b = Child(guy.gameObject, "ball b", typeof(Rigidbody));
		b.transform.position = new Vector3(1, -1, 0);
		GuyBolls ball = a.AddComponent<GuyBolls>();
		ball.nextBoll = b.transform;
		Host.Frames(2);
		// A ball 1 to the right pushes ball a away along -x, with no vertical speed at its hanging
		// depth.
		Assert.True(a.rigidbody.velocity.x < 0);
		Assert.Equal(0, a.rigidbody.velocity.y, 2);

		// Pulled 2 below the guy, the ball springs back upward.
		a.transform.position = new Vector3(0, -2, 0);
		a.rigidbody.velocity = Vector3.zero;
		Host.Frames(2);
		Assert.True(a.rigidbody.velocity.y > 0.5f);
	}

	[Fact]
	public void ListenerFollowsTheGuyUntilHeIsGone()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject listener = Make("listener", typeof(ListenerToGuy));
		guy.transform.position = new Vector3(2, 1, 0);
		Host.Frames(2);
		Assert.Equal(new Vector3(2, 1, 0), listener.transform.position);
		Object.Destroy(guy.gameObject);
		Host.Frames(2);
		// After the guy is destroyed, the listener keeps its last position.
		Assert.Equal(new Vector3(2, 1, 0), listener.transform.position);
	}

	[Fact]
	public void ColliderViewPutsAQuadOnEachBox()
	{
		GameObject view = Make("walls view");
		Child(view, "wall", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(-2, 1, 1);
		Material mat = new Material();
		view.AddComponent<Fx_ColliView2>().mat = mat;
		Host.Frame();
		Transform wall = view.transform.GetChild(0);
		Assert.Same(mat, wall.renderer.material);
		Mesh mesh = wall.GetComponent<MeshFilter>().mesh;
		// A negative size is taken by its magnitude: the quad spans ±1 by ±0.5 on the box's +z
		// face. Its two triangles give 6 indices, and the collider size is made positive.
		Assert.Equal(new Vector3(1, -0.5f, 0.5f), mesh.vertices[0]);
		Assert.Equal(new Vector3(-1, 0.5f, 0.5f), mesh.vertices[3]);
		Assert.Equal(6, mesh.triangles.Length);
		Assert.Equal(new Vector3(2, 1, 1), wall.GetComponent<BoxCollider>().size);
	}
}
