/*
 * Scene tests for the right-click jump, the camera's follow and zoom, and camera shake. Each test
 * drives the simulated Host with mouse, scroll and frame steps, then checks rigidbody velocities,
 * energy counts, camera positions and drawn GUI images. A floating guy from FloatingGuy is the
 * starting point, and Host.Frame and Host.Run advance time. The order of those calls matters,
 * because waits between jumps and camera easing only show after enough simulated time.
 */
using UnityEngine;
using Xunit;

public class JumpCameraTests : SceneTest
{
	/// <summary>
	/// Releases mouse button 1 at a fixed screen point, then steps one frame so the jump code sees
	/// the release.
	/// </summary>
	static void RightRelease()
	{
		Host.MouseUp(400, 240, 1);
		Host.Frame();
	}

	[Fact]
	public void RightClickNearTheFloorJumpsAwayFromIt()
	{
		// Starting just above the floor at y -4.9, a release must launch the guy straight up at 55
		// with no sideways speed. It must also drop energy from four to three and create the jump
		// view object.
		Guy guy = FloatingGuy(new Vector3(0, -4.9f, 0));
		RightRelease();
		Assert.Equal(55, guy.rigidbody.velocity.y, 1);
		Assert.Equal(0, guy.rigidbody.velocity.x, 1);
		Assert.Equal(3, guy.GetComponent<GuyHits>().energy);
		Assert.NotNull(GameObject.Find("jump view"));

		// A second release right away leaves velocity at zero. After 0.4 s of run time, a click at
		// the guy's own position jumps again and takes energy from 3 to 2.
		guy.rigidbody.velocity = Vector3.zero;
		guy.transform.position = new Vector3(0, -4.9f, 0);
		RightRelease();
		Assert.Equal(Vector3.zero, guy.rigidbody.velocity);
		Host.Run(0.4f);
		guy.rigidbody.velocity = Vector3.zero;
		guy.transform.position = new Vector3(0, -4.9f, 0);
		ClickAt(guy.transform.position);
		Assert.Equal(55, guy.rigidbody.velocity.y, 1);
		Assert.Equal(2, guy.GetComponent<GuyHits>().energy);
	}

	[Fact]
	public void JumpPushesFriendlyBodiesBackAndNeedsASurface()
	{
		// At the origin, with only a trigger collider beside him, a release neither jumps nor
		// spends energy, so a trigger does not count as a surface.
		Guy guy = FloatingGuy(Vector3.zero);
		Level.Wall("mist", "Untagged", new Vector3(-0.7f, 0, 0), new Vector3(0.4f, 0.4f, 2)).collider.isTrigger = true;
		RightRelease();
		Assert.Equal(Vector3.zero, guy.rigidbody.velocity);
		Assert.Equal(4, guy.GetComponent<GuyHits>().energy);

		// A friendly body with its own rigidbody below the guy acts as the floor. After the 0.4 s
		// wait the jump succeeds and pushes that body downward.
		GameObject friend = Level.Wall("friend", Tags.enemy_friendly, new Vector3(0, -0.8f, 0), new Vector3(2, 0.4f, 2));
		friend.AddComponent<Rigidbody>();
		Host.Run(0.4f);
		RightRelease();
		Assert.Equal(55, guy.rigidbody.velocity.y, 1);
		// A tenth of the jump's 55 for each of the six rays that reach it.
		Assert.Equal(-5.5f * 6, friend.rigidbody.velocity.y, 2);
	}

	[Fact]
	public void CameraFollowsTheGuyWithinTheGroundAndKeepsItsPlaceWhenHeIsGone()
	{
		// After 3 s of easing, the camera sits on the guy's x and y at z -14.
		Guy guy = FloatingGuy(new Vector3(3, 2, 0));
		Transform camera = Camera.main.transform;
		Host.Run(3);
		Assert.Equal(3, camera.position.x, 1);
		Assert.Equal(2, camera.position.y, 1);
		Assert.Equal(-14, camera.position.z, 1);

		// The guy is moved far outside the ground, so the camera stops at the clamp edge instead
		// of reaching him.
		guy.transform.position = new Vector3(30, 20, 0);
		Host.Run(3);
		// Zoom step 2 of 4 leaves half the ground's scale (20 x 12) to pan in.
		Assert.Equal(10, camera.position.x, 1);
		Assert.Equal(6, camera.position.y, 1);

		// The guy is moved for one frame and then destroyed, and the camera settles on x -3, the
		// last position it saw.
		guy.transform.position = new Vector3(-3, 0, 0);
		Host.Frame();
		Object.Destroy(guy.gameObject);
		Host.Run(3);
		Assert.Equal(-3, camera.position.x, 1);
	}

	[Fact]
	public void WheelAndZoomButtonStepTheZoomWithinItsRange()
	{
		FloatingGuy(Vector3.zero);
		camera_perspective_view view = Object.FindObjectOfType(typeof(camera_perspective_view)) as camera_perspective_view;
		GuiJumpButton button = Object.FindObjectOfType(typeof(GuiJumpButton)) as GuiJumpButton;
		// A scroll of -0.1 steps the zoom to 2 and -0.15 steps it to 3. A further -0.3 stays at 3
		// and turns NextZoomDirection to zoomIn, so scrolling stops at 3.
		Host.Run(1);
		Host.Scroll(-0.1f);
		Host.Frame();
		Assert.Equal(2, view.zoomCurrent);
		Host.Scroll(-0.15f);
		Host.Frame();
		Assert.Equal(3, view.zoomCurrent);
		Host.Scroll(-0.3f);
		Host.Frame();
		Assert.Equal(3, view.zoomCurrent);
		Assert.Equal(camera_perspective_view.ZoomDirection.zoomIn, view.NextZoomDirection);
		Host.Run(3);
		// At zoom step 3 the camera settles at z -16.
		Assert.Equal(-16, Camera.main.transform.position.z, 1);

		// The click at 765,385 steps the zoom from 3 to 2 and flips the direction. A second click
		// right away is ignored. After 0.6 s the button draws its zoom-out image, the next click
		// returns to 3, and the zoom-in image comes back.
		Host.Click(765, 385);
		Assert.Equal(2, view.zoomCurrent);
		Assert.Equal(camera_perspective_view.ZoomDirection.zoomOut, view.NextZoomDirection);
		Host.Click(765, 385);
		Assert.Equal(2, view.zoomCurrent);
		Host.Run(0.6f);
		Assert.Contains(Host.drawn, d => d.image == button.imageButtonOut);
		Host.Click(765, 385);
		Assert.Equal(3, view.zoomCurrent);
		Host.Run(0.6f);
		Assert.Contains(Host.drawn, d => d.image == button.imageButtonIn);

		// The click at 765,445 opens the pause screen, and while paused the zoom button image is
		// not drawn.
		Host.Click(765, 445);
		Assert.True(GameObject.FindWithTag(Tags.pause).GetComponent<PauseGUI>().IsVisible);
		Assert.DoesNotContain(Host.drawn, d => d.image == button.imageButtonIn);
	}

	[Fact]
	public void ShakeWobblesTheCameraAfterADelayAndStopsItsMotion()
	{
		FloatingGuy(Vector3.zero);
		camera_perspective_view view = Object.FindObjectOfType(typeof(camera_perspective_view)) as camera_perspective_view;
		CameraShake shake = Object.FindObjectOfType(typeof(CameraShake)) as CameraShake;
		Host.Run(3);
		Vector3 still = Camera.main.transform.position;
		// The shake holds the camera still for the first 0.2 s. By 0.3 s it has moved the camera
		// more than 0.05 units and set pauseMove. With timeScale at zero the position stays put,
		// so the wobble follows scaled time. Once time resumes, the shake disables itself within
		// 0.5 s.
		shake.Shake();
		Host.Run(0.2f);
		Assert.True((Camera.main.transform.position - still).magnitude < 0.01f);
		Host.Run(0.1f);
		Assert.True(shake.enabled);
		Assert.True(view.pauseMove);
		Assert.True((Camera.main.transform.position - still).magnitude > 0.05f);

		Time.timeScale = 0;
		Vector3 paused = Camera.main.transform.position;
		Host.Run(0.5f);
		Assert.Equal(paused, Camera.main.transform.position);
		Time.timeScale = 1;
		Host.Run(0.5f);
		Assert.False(shake.enabled);
	}
}
