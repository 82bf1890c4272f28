/*
 * Screen-transition overlay: it draws two rotated textures while enabled, plays the ain or aout
 * clip, and on FadeOut loads the next level named by GuyConfigGUI. Start fades in and keeps the
 * pause object locked for LOCK_PAUSE_TIME. Update only counts currentTime down and then disables
 * the component, which also stops its OnGUI drawing.
 */
using UnityEngine;

public class FadeInOut : GuiRoot
{	
	public static readonly float WAIT_TIME = 1.0F;
	public static readonly float LOCK_PAUSE_TIME = 1.0F;
	
	public Texture2D img1;
	public Texture2D img2;
	public Rect rc1;
	public Rect rc2;
	public float time;
	public float rot1, rot2;
	public AnimationClip ain, aout;

	public float soundsVolume = 1.0F;
	
	float currentTime;

	

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.15f);
	}

	void OnGUI()
	{
		float ratio = Screen.width / 800.0F;
		
		GUI.depth = 10;
		GUI.matrix = Matrix4x4.Scale(new Vector3(ratio,ratio,1.0F));

		
		Matrix4x4 bak = GUI.matrix;
		// RotateAroundPivot takes a screen-space pivot while rc1 is in 800-wide layout units, so
		// the center is scaled by ratio: on a 1600-pixel screen ratio is 2, and a center at (100,
		// 50) pivots at (200, 100).
		GUIUtility.RotateAroundPivot(rot1, new Vector2((rc1.xMin + rc1.width * 0.5F)*ratio, (rc1.yMin + rc1.height * 0.5F)*ratio));
		GUI.DrawTexture(rc1, img1);
		GUI.matrix = bak;
		
		GUIUtility.RotateAroundPivot(rot2, new Vector2((rc2.xMin + rc2.width * 0.5F)*ratio, (rc2.yMin + rc2.height * 0.5F)*ratio));
		GUI.DrawTexture(rc2, img2);
	}
	
	void Start()
	{
		FadeIn();
		GameObject goPause = GameObject.FindWithTag(Tags.pause);
		if (goPause != null)
		{
			goPause.SendMessage("LockPause");
		}
		Invoke("FadeInUnlockPause", LOCK_PAUSE_TIME);
	}

	void Update()
	{
		if (currentTime > 0)
		{
			currentTime -= Time.deltaTime;
		}	
		else 
		{
			enabled = false;
		}
	}
	
	public void FadeOut()
	{
		enabled = true;
		currentTime = WAIT_TIME * 1.5F;

		if (animation)
		{
			animation.clip = aout;
			animation.Play();
		}

		// The level load fires at 1.3 seconds, before the 1.5-second timer ends, so the overlay
		// stays drawn until the scene changes.
		Invoke("LoadLevel", WAIT_TIME * 1.3F);
	}
	
	public void FadeIn()
	{
		enabled = true;
		currentTime = WAIT_TIME;
		if (animation)
		{
			animation.clip = ain;
			animation.Play();
		}
	}

	void FadeInUnlockPause()
	{
		GameObject goPause = GameObject.FindWithTag(Tags.pause);
		if (goPause != null)
		{
			goPause.SendMessage("UnlockPause");
		}
	}
	
	void LoadLevel()
	{
		Application.LoadLevel(GameObject.FindWithTag(Tags.guy_config).GetComponent<GuyConfigGUI>().nextLevelName);
	}
}
