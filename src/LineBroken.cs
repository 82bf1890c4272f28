/*
 * Plays a cut-line effect: spawns spark effects along the segment from beginPosition to
 * endPosition, each lasting 2 seconds, and destroys itself after 3 seconds.
 */
using UnityEngine;

public class LineBroken : MonoBehaviour {
	public GameObject fx_particleLineCut;
	public float density = 0.5f;
	
	public Vector3 beginPosition;
	public Vector3 endPosition;
	
	private Vector3 direction;
	private int countSparks;
	
	private float timeToDestroy;

	
	
	public void Start () {
		
		Vector3 a = endPosition - beginPosition;
		
		direction = a.normalized * density;
		// The count is truncated, so a 2-unit segment with density 0.5 gets 4 sparks at 0, 0.5, 1
		// and 1.5 units, and the end point gets none.
		countSparks = (int)(a.magnitude / density);
		GameObject inst = null;
		
		for(int i = 0; i < countSparks; i++) {
			inst = Instantiate(fx_particleLineCut,beginPosition + direction * i, Quaternion.identity) as GameObject;
			inst.SetActive(true);
			inst.transform.parent = transform;
			Destroy(inst, 2);
		}
		
		
		
		timeToDestroy = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		timeToDestroy += Time.deltaTime;
		if (timeToDestroy > 3) {
			Destroy(gameObject);
		}
	}
}
