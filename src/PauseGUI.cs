using UnityEngine;

/// <summary>
/// Pause button drawn in an 800-wide virtual space scaled to the screen; a click shows the pause
/// screen and stops time, its resume button hides it again. LockPause makes clicks do nothing.
/// </summary>
public class PauseGUI : GuiRoot
{
	public GUISkin skin;
	public Rect positionButton;
	public Texture2D imageButton;
	public Rect positionScreen;
	public Texture2D imageScreen;
	public Rect positionResume;
	public Texture2D imageResume;

	bool m_isVisible;
	bool m_lock;

	public bool IsVisible
	{
		get { return m_isVisible; }
	}

	public override Rect OccupiedArea
	{
		get
		{
			float k = Screen.width / 800.0f;
			Rect r = positionButton;
			r.Set(r.x * k, r.y * k, r.width * k, r.height * k);
			return r;
		}
	}

	public void LockPause()
	{
		m_lock = true;
	}

	public void UnlockPause()
	{
		m_lock = false;
	}

	public void OnGUI()
	{
		float k = Screen.width / 800.0f;
		GUI.skin = skin;
		GUI.depth = 13;
		GUI.matrix = Matrix4x4.Scale(new Vector3(k, k, 1));
		if(m_isVisible)
		{
			GUI.DrawTexture(positionScreen, imageScreen);
			if(GUI.Button(positionResume, imageResume))
			{
				m_isVisible = false;
				Time.timeScale = 1.0f;
			}
		}
		else if(GUI.Button(positionButton, imageButton) && !m_lock)
		{
			m_isVisible = true;
			Time.timeScale = 0.0f;
		}
	}
}
