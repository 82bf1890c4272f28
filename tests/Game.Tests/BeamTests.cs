/*
 * Tests for the guy's beams. Each test loads a level or floats the guy, then drives clicks, drags
 * and elapsed time through Host. It checks the resulting catch points, the Config beam counters,
 * the hand beams and the drawn GUI items. Config values are set right after the scene is built and
 * before the first Host step, so they shape that run.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class BeamTests : SceneTest
{
	/// <summary>
	/// Reads the private rope length by reflection; if the field is renamed, GetField returns null
	/// and the call throws.
	/// </summary>
	static float RopeOf(CatchPoint cp)
	{
		return (float)typeof(CatchPoint).GetField("m_distance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cp);
	}

	static GuyHands Hand(Guy guy, int i) { return guy.transform.FindChild("hand_" + i).GetComponent<GuyHands>(); }

	[Fact]
	public void ClickOnCanvasThrowsABeamAtTheWall()
	{
		Guy guy = LoadLevel();
		// The assertion after one second still reads 3, so the beam the level starts with costs
		// nothing from this counter.
		Config.maxLinesCount = 3;
		Host.Run(1);
		Assert.Single(guy.CatchPoints);
		Assert.Equal(3, Config.maxLinesCount);
		Assert.Same(guy.CatchPoints.First.Value.transform, Hand(guy, 1).beam);

		// A press let go over a wall ends there: a later release on the canvas throws nothing.
		MouseDownAt(OnCanvas(5, 0));
		Host.Frame();
		Vector3 wall = Host.ScreenOf(new Vector3(-8, 0, 0)), canvas = Host.ScreenOf(OnCanvas(5, 0));
		Host.MouseUp(wall.x, wall.y);
		Host.Frame();
		Host.MouseDown(wall.x, wall.y);
		Host.Frame();
		Host.MouseUp(canvas.x, canvas.y);
		Host.Frame();
		Assert.Single(guy.CatchPoints);

		// The count drops from 3 to 2. The catch point sits at x 7.5 rather than at the clicked x
		// 5, and the counter is drawn as two digits.
		ClickAt(OnCanvas(5, 0));
		Assert.Equal(2, guy.CatchPoints.Count);
		CatchPoint cp = guy.CatchPoints.Last.Value;
		Assert.Equal(7.5f, cp.transform.position.x, 2);
		Assert.Same(cp.transform, Hand(guy, 2).beam);
		Assert.Equal(2, Config.maxLinesCount);
		Assert.Contains(Host.drawn, d => d.text == "02");

		// A throw to the left adds no catch point and spends nothing from the count.
		ClickAt(OnCanvas(-5, 0));
		Assert.Equal(2, guy.CatchPoints.Count);
		Assert.Equal(2, Config.maxLinesCount);
	}

	[Fact]
	public void ThrowsAreRefusedOutOfRangeOnBarredSurfacesAndInGuiAreas()
	{
		Guy guy = LoadLevel();
		// With a reach of 6, the throw toward the x 7.5 surface is refused. The noray_far marker
		// shows for under half a second.
		Config.beamDistance = 6;
		Host.Run(1);
		GameObject noRay = guy.transform.FindChild("fx_beam_area").FindChild("noray_far").gameObject;
		ClickAt(OnCanvas(5, 0));
		Assert.Single(guy.CatchPoints);
		Assert.True(noRay.activeSelf);
		Host.Run(0.5f);
		Assert.False(noRay.activeSelf);

		foreach (string tag in new[] { Tags.saw, Tags.finish_level, Tags.bullet, Tags.no_connect_wall, Tags.fan, Tags.not_shoot_wall })
		{
			// Each tagged barrier at x 3 lies between the guy and the target and blocks the throw;
			// it is destroyed at once so the next tag is tested alone.
			GameObject barrier = Level.Wall("barrier", tag, new Vector3(3, 0, 0), new Vector3(0.5f, 4, 2));
			ClickAt(OnCanvas(5, 0));
			Assert.Single(guy.CatchPoints);
			Object.DestroyImmediate(barrier);
		}

		// A click at this screen point lands in a GUI area. None of the refused throws spent a
		// beam, so the count stays at the level's 10.
		Host.Click(765, 385);
		Assert.Single(guy.CatchPoints);
		Assert.Equal(10, Config.maxLinesCount);
	}

	[Fact]
	public void LastBeamStopsThrowingUntilBeamsAreGivenBack()
	{
		Guy guy = LoadLevel();
		// After this, the first click makes the only catch point, and it spends the single beam (1
		// to 0).
		Config.startBeamLeft = Vector3.zero;
		Config.maxLinesCount = 1;
		Host.Frame();
		ClickAt(OnCanvas(5, 0));
		Assert.Single(guy.CatchPoints);
		Assert.Equal(0, Config.maxLinesCount);
		Host.Run(1);
		Transform area = guy.transform.FindChild("fx_beam_area");
		Assert.True(area.localScale.magnitude < 0.02f);
		Assert.Contains(Host.drawn, d => d.image == Config.gameGui.counterHide && d.color.a > 0.9f);

		// With no beams left, the throw is refused and hand 2 only shows still sparks. Adding two
		// beams grows the beam area back and fades the hide image, and the next throw spends one
		// of them.
		ClickAt(OnCanvas(-5, 0));
		Assert.Single(guy.CatchPoints);
		Assert.True(Hand(guy, 2).IsStillSparks);

		Config.AddLinesCount(2);
		Host.Run(1);
		Assert.True(area.localScale.magnitude > 0.5f);
		Assert.Contains(Host.drawn, d => d.image == Config.gameGui.counterHide && d.color.a < 0.1f);
		ClickAt(OnCanvas(-5, 0));
		Assert.Equal(2, guy.CatchPoints.Count);
		Assert.Equal(1, Config.maxLinesCount);
	}

	[Fact]
	public void DragAcrossABeamCutsIt()
	{
		Guy guy = LoadLevel();
		GameObject tutorial = Config.tutorial;
		Host.Run(1);
		ClickAt(OnCanvas(5, 0));
		Host.Run(0.5f);
		CatchPoint ceiling = guy.CatchPoints.First.Value, right = guy.CatchPoints.Last.Value;

		MouseDownAt(OnCanvas(-2, 2.5f));
		Host.Frame();
		Vector3 end = Host.ScreenOf(OnCanvas(2, 2.5f));
		Host.MouseMove(end.x, end.y);
		Host.Frame();
		LineRenderer line = ceiling.GetComponent<LineRenderer>();
		// Expected spark count is the beam length over 0.5, truncated; a 5-unit beam gives 10
		// children of "line broken".
		int sparks = (int)((line.positions[0] - line.positions[1]).magnitude / 0.5f);
		Assert.Equal(2, GameObject.Find("cut line [instance]").GetComponent<LineRenderer>().positions[1].x, 1);
		Host.MouseUp(end.x, end.y);
		Host.Frame();

		// A destroyed Unity object still has a reference, and it only equals null through the
		// engine's == operator, so Assert.Null cannot be used here.
		Assert.True(ceiling == null);
		Assert.Single(guy.CatchPoints);
		Assert.Null(GameObject.Find("cut line [instance]"));
		Assert.True(tutorial == null);
		// Cutting one beam sets the remaining rope to 0.95 of the guy's current distance from its
		// anchor.
		Assert.Equal((guy.transform.position - right.transform.position).magnitude * 0.95f, RopeOf(right), 3);
		Host.Frame();
		GameObject broken = GameObject.Find("line broken");
		Assert.Equal(sparks, broken.transform.childCount);

		// This vertical drag at x -3 crosses no beam, so nothing is cut.
		MouseDownAt(OnCanvas(-3, -3));
		Host.Frame();
		end = Host.ScreenOf(OnCanvas(-3, 0));
		Host.MouseMove(end.x, end.y);
		Host.Frame();
		Host.MouseUp(end.x, end.y);
		Host.Frame();
		Assert.Single(guy.CatchPoints);
	}

	[Fact]
	public void SegmentsCrossOnlyWhenTheyReallyIntersect()
	{
		// The diagonals cross at (1, 1). The next pair lies on lines that meet at (1.5, 1.5),
		// beyond both segments. The third pair is parallel, and the last is collinear and
		// overlapping, which still counts as no crossing.
		Assert.True(CatchPoint.FasterLineSegmentIntersection(Vector3.zero, new Vector3(2, 2), new Vector3(0, 2), new Vector3(2, 0)));
		Assert.False(CatchPoint.FasterLineSegmentIntersection(Vector3.zero, new Vector3(1, 1), new Vector3(3, 0), new Vector3(2, 1)));
		Assert.False(CatchPoint.FasterLineSegmentIntersection(Vector3.zero, new Vector3(2, 0), new Vector3(0, 1), new Vector3(2, 1)));
		Assert.False(CatchPoint.FasterLineSegmentIntersection(Vector3.zero, new Vector3(2, 0), new Vector3(1, 0), new Vector3(3, 0)));
	}

	[Fact]
	public void RopeHoldsTheGuyAndBreaksWhenOverstretched()
	{
		Guy guy = LoadLevel();
		Host.Run(3);
		Assert.Equal(-0.1f, guy.transform.position.y, 1);
		CatchPoint cp = guy.CatchPoints.First.Value;
		// Closer to the anchor than 0.9 of the rope: the check meets the anchor's own collider.
		Vector3 anchor = cp.transform.position;
		float rope = RopeOf(cp);
		guy.transform.position = new Vector3(0, 1, 0);
		Host.Run(0.15f);
		Assert.Equal(anchor, cp.transform.position);
		Assert.Equal(rope, RopeOf(cp));

		// Far below, the rope pulls the guy upward; a little further out it breaks and the catch
		// point is destroyed.
		guy.transform.position = new Vector3(5, -4.5f, 0);
		Host.Frame();
		Assert.True(cp);
		Assert.True(guy.rigidbody.velocity.y > 0);
		guy.transform.position = new Vector3(7, -5, 0);
		Host.Frame();
		Assert.True(cp == null);
		Assert.Empty(guy.CatchPoints);
	}

	[Fact]
	public void RopeLetsGoAfterStayingShort()
	{
		Guy guy = LoadLevel();
		guy.rigidbody.isKinematic = true;
		Host.Run(0.5f);
		// Kept short with a kinematic body, the rope holds for 1.05 s and is gone by 1.25 s.
		guy.transform.position = new Vector3(0, 4.5f, 0);
		Host.Run(1.05f);
		Assert.Single(guy.CatchPoints);
		Host.Run(0.2f);
		Assert.Empty(guy.CatchPoints);
	}

	[Fact]
	public void ObstacleAcrossTheBeamCutsOrMovesTheAnchor()
	{
		Guy guy = LoadLevel();
		Host.Run(1);
		// A saw tagged as such across the beam breaks it within 0.15 s.
		GameObject saw = Level.Wall("saw", Tags.saw, new Vector3(0, 3, 0), new Vector3(1, 0.5f, 2));
		Host.Run(0.15f);
		Assert.Empty(guy.CatchPoints);
		Assert.NotNull(GameObject.Find("line broken"));
		Object.DestroyImmediate(saw);

		ClickAt(OnCanvas(0, 5));
		CatchPoint cp = guy.CatchPoints.First.Value;
		// An untagged ledge spans y 2.75 to 3.25. The anchor moves to 2.65, just under it, and the
		// rope is reset to 0.95 of the new vertical gap.
		Level.Wall("ledge", "Untagged", new Vector3(0, 3, 0), new Vector3(1, 0.5f, 2));
		Host.Run(0.15f);
		Assert.Equal(2.65f, cp.transform.position.y, 2);
		Assert.Equal((cp.transform.position.y - guy.transform.position.y) * 0.95f, RopeOf(cp), 1);
	}

	[Fact]
	public void BeamOnAMovingBoxJoinsAndTugsIt()
	{
		Guy guy = FloatingGuy(Vector3.zero);
		GameObject box = Level.Wall("box", Tags.moving_physic_obj, new Vector3(4, 2.7f, 0), Vector3.one);
		box.AddComponent<Rigidbody>();
		Host.Frame();
		ClickAt(OnCanvas(10, 8));
		CatchPoint cp = guy.CatchPoints.First.Value;
		// The catch point is held to the box by a FixedJoint, not by parenting.
		Assert.Same(box.rigidbody, cp.GetComponent<FixedJoint>().connectedBody);
		Assert.Null(cp.transform.parent);

		Host.Run(0.1f);
		Assert.True(box.rigidbody.velocity.x < 0);
		// The box is tugged toward the guy at the origin, and the catch point stays on its left
		// face, half the box width from its centre.
		Assert.Equal(box.transform.position.x - 0.5f, cp.transform.position.x, 3);
	}

	[Fact]
	public void BeamLineGrowsFromTheHandAndReddensNearItsRange()
	{
		Guy guy = LoadLevel();
		Config.beamDistance = 8;
		Host.Run(1);
		CatchPoint ceiling = guy.CatchPoints.First.Value;
		ClickAt(OnCanvas(5, 0));
		CatchPoint cp = guy.CatchPoints.Last.Value;
		LineRenderer line = cp.GetComponent<LineRenderer>();
		Host.Frame();
		// On the first frame the line has not yet reached the catch point near x 7.5. It starts at
		// the hand and reaches the anchor within 0.2 s.
		Assert.True(line.positions[0].x < 7);
		Assert.Equal(Hand(guy, 2).GetPosition, line.positions[1]);
		Host.Run(0.2f);
		Assert.Equal(cp.transform.position.x, line.positions[0].x, 3);
		Assert.NotNull(cp.transform.FindChild("sparks"));
		// A beam near the 8-unit reach turns red with reduced green, while the ceiling beam stays
		// white.
		Assert.True(line.startColor.g < 0.7f && line.startColor.r == 1);
		Assert.Equal(Color.white, ceiling.GetComponent<LineRenderer>().startColor);
	}

	[Fact]
	public void HandDropsABeamThatIsSwitchedOff()
	{
		Guy guy = LoadLevel();
		Host.Run(1);
		CatchPoint cp = guy.CatchPoints.First.Value;
		// Deactivating a catch point gets it destroyed within 0.1 s and clears both the hand's
		// beam and the guy's list.
		cp.gameObject.SetActive(false);
		Host.Run(0.1f);
		Assert.True(cp == null);
		Assert.Null(Hand(guy, 1).beam);
		Assert.Empty(guy.CatchPoints);
	}
}
