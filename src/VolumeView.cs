/*
 * Lights a leading share of viewElements in proportion to a value, all of them once it reaches 1.
 */
using UnityEngine;

public class VolumeView : MonoBehaviour {
    
    public GameObject[] viewElements;
    

    /// <summary>
    /// Rounds up: with 4 elements, 0.5 lights 2, 0.6 lights 3 and 0 lights none.
    /// </summary>
    public void SetViews(float val) {
        float segScale = 1f / viewElements.Length;
        float sc = 0;
        int indx = 0;
        while (sc < val && indx < viewElements.Length)
        {
            viewElements[indx].SetActive(true);
            sc += segScale;
            indx ++;
        }

        for(;indx < viewElements.Length; indx ++)
            viewElements[indx].SetActive(false);

    }
}
