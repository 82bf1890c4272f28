/*
 * Draws the in-game HUD: an unscaled full-screen background, then, scaled to an 800-wide layout,
 * the counter frame, a rotated two-digit beam count from guyConfig, a fading counterHide overlay,
 * and a rotated row with one point per unit of GuyHits.energy. ShowCounter and HideCounter restart
 * a one-second fade that Update drives.
 */
using System;
using UnityEngine;

public class GameGui : GuiRoot
{
	public GUISkin skin;
	public Texture bgImage;
	public Texture licznik;
	public Texture energyPoint;
	public Rect licznikRect;
	public Rect energyPointRect;
	public Rect beamsRect;
	public float energyPointDirection;
	public float beamsDirection;
	public Rect energy;
	
	public Texture counterHide;
	public Rect counterHideRect;
	
	Color counterColorActive = new Color(1,1,1,1);
	Color counterColorHide = new Color(1,1,1,0);
	Color counterColorBegin = new Color(1,1,1,0);
	/// <summary>
	/// Begin and end both start transparent, so the overlay stays hidden until ShowCounter is
	/// called.
	/// </summary>
	Color counterColorEnd = new Color(1,1,1,0);
	Color counterColorCurent = new Color(1,1,1,0);

	
	public GuyConfigGUI guyConfig;
	
	GuyHits hguy;
	float counterTime = 0.0f;
	
	public void OnGUI()
	{	
		float ratio = Screen.width / 800.0F;	
		
		GUI.skin = skin;
		GUI.depth = 20;
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), bgImage);

		
		GUI.matrix = Matrix4x4.Scale(new Vector3(ratio,ratio,1.0F));
		GUI.DrawTexture(licznikRect, licznik);
		
		Matrix4x4 bak = GUI.matrix;
		GUIUtility.RotateAroundPivot(beamsDirection, new Vector2((beamsRect.xMin + beamsRect.width * 0.5F)*ratio, (beamsRect.yMin + beamsRect.height * 0.5F)*ratio));
		// The {0:00} format pads to two digits, so 7 shows as 07.
		GUI.Label(beamsRect, String.Format("{0:00}", guyConfig.maxLinesCount));
		GUI.matrix = bak;
		
		GUI.color = counterColorCurent;
		GUI.DrawTexture(counterHideRect, counterHide);
		
		GUI.depth = 15;
		GUI.color = Color.white;
		bak = GUI.matrix;
		GUIUtility.RotateAroundPivot(energyPointDirection, new Vector2((energyPointRect.xMin + energyPointRect.width * 0.5F)*ratio, (energyPointRect.yMin + energyPointRect.height * 0.5F)*ratio));
		GUI.BeginGroup(energyPointRect);
		Rect cw = energy;
		// cw.x is advanced before each draw, so the first point already sits one step in and
		// neighbours overlap by 6: with energy.x 0 and width 20, three points land at x 14, 28 and
		// 42.
		for (int i = 0, c = hguy.energy; i < c; i ++)
		{
			cw.x += (cw.width - 6);
			GUI.DrawTexture(cw, energyPoint);
		}
		GUI.EndGroup();
		GUI.matrix = bak;
	}
	
	void Start() { hguy = GameObject.FindWithTag(Tags.guy).GetComponent<GuyHits>(); }
	
	public void Update()
	{
		// Stops once counterTime passes one second; Color.Lerp clamps at the end colour, so the
		// last frame lands on it.
		if (counterTime > 1) return;
		
		counterTime += Time.deltaTime;
		counterColorCurent = Color.Lerp(counterColorBegin, counterColorEnd, counterTime);
	}
	
	public void ShowCounter()
	{
		counterTime = 0;
		counterColorBegin = counterColorHide;
		counterColorEnd = counterColorActive;
	}

	public void HideCounter()
	{
		counterTime = 0;
		counterColorBegin = counterColorActive;
		counterColorEnd = counterColorHide;
	}
}
