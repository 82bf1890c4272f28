/*
 * Scrolls one material's texture by uvAnimationRate units per second, applied in LateUpdate.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour {

    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate() 
    {
        // The offset grows even while the renderer is hidden; e.g. rate (1,0) over 2.5 s gives
        // offset (2.5,0).
        uvOffset += ( uvAnimationRate * Time.deltaTime );
        if(renderer.enabled)
        {
            renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
        }
    }
}
