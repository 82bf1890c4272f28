/*
 * Applies the body texture whose index is saved under PREF_GUY_USED_TEXTURE (0 if none is saved)
 * to the shared material.
 */
using UnityEngine;

public class GuyTexture : MonoBehaviour {
	public Texture2D[] textures;
	public Material mat;
	public static readonly string PREF_GUY_USED_TEXTURE = "pref_guy_used_texture";
	
	// Use this for initialization
	public void Start () {
		int tex = PlayerPrefs.GetInt(PREF_GUY_USED_TEXTURE, 0);
		mat.mainTexture = textures[tex];
	}
}
