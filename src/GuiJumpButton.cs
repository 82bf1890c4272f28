/*
 * Draws a zoom button laid out for a width of 800 units and scaled to the screen, and toggles the
 * camera zoom when pressed. Presses are ignored while the pause GUI is visible. Each zoom blocks
 * further presses for 0.5 seconds and then swaps the button image.
 */
using UnityEngine;
using System.Collections;

public class GuiJumpButton : GuiRoot
{
	static readonly float FIELD_VIEW_SMOLL_MAGNITUDE = 0.05f;
	static readonly float TIME_TO_SLEEP = 0.05f;
	static readonly float MAGNITUDE_MULTIPLY = 2.5f;

	public GUISkin skin;
	public Rect positionButton;
	public Texture2D imageButtonIn;
	public Texture2D imageButtonOut;
	
	public float fieldViewIn = 5.0f;
	public float fieldViewOut = 6.8f;

	Texture2D m_currImageButton;
	camera_perspective_view m_camera;
	bool m_isCoroutine;
	PauseGUI m_pauseGui;

	public override Rect OccupiedArea
	{
		get
		{
			// For example, a 1600 pixel screen gives k = 2, so a button at (10, 20, 50, 50) covers
			// (20, 40, 100, 100) pixels, matching the GUI.matrix scaling in OnGUI.
			float k = Screen.width / 800.0f;
			Rect r = positionButton;
			r.Set(r.x * k, r.y * k, r.width * k, r.height * k);
			return r;
		}
	}

	IEnumerator StZoomIn()
	{
		m_isCoroutine = true;
		m_camera.ZoomIn();
		yield return new WaitForSeconds(0.5f);
		m_currImageButton = imageButtonOut;
		m_isCoroutine = false;
	}

	IEnumerator StZoomOut()
	{
		m_isCoroutine = true;
		m_camera.ZoomOut();
		yield return new WaitForSeconds(0.5f);
		m_currImageButton = imageButtonIn;
		m_isCoroutine = false;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawSphere(transform.position, 0.15f);
	}

	public void Start()
	{
		m_camera = FindObjectOfType(typeof(camera_perspective_view)) as camera_perspective_view;
		m_pauseGui = GameObject.FindWithTag(Tags.pause).GetComponent<PauseGUI>();
		// Shows the "in" image when the camera's next move is a zoom in.
		m_currImageButton = m_camera.NextZoomDirection == camera_perspective_view.ZoomDirection.zoomIn ? imageButtonIn : imageButtonOut;
	}
	
	public void OnGUI()
	{
		float k = Screen.width / 800.0f;
		GUI.skin = skin;
		GUI.depth = 14;
		GUI.matrix = Matrix4x4.Scale(new Vector3(k, k, 1));
		if(m_pauseGui.IsVisible)
			return;
		// RepeatButton reports true on every frame it is held; m_isCoroutine keeps one zoom
		// running at a time.
		if(GUI.RepeatButton(positionButton, m_currImageButton))
		{
			if(!m_isCoroutine)
			{
				switch(m_camera.NextZoomDirection)
				{
				case camera_perspective_view.ZoomDirection.zoomOut:
					StartCoroutine(StZoomOut());
					break;
				case camera_perspective_view.ZoomDirection.zoomIn:
					StartCoroutine(StZoomIn());
					break;
				}
			}
		}
	}
}
