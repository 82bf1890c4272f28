using UnityEngine;

public class ListenerToGuy : MonoBehaviour {
	private Transform tme;
	private Transform tguy;
	private GameObject gguy;
	
	// Use this for initialization
	public void Start () {
		tme = transform;
		gguy = GameObject.FindWithTag(Tags.guy);
		tguy = gguy.transform;
		
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		// Stops following once the guy is destroyed. The guy must exist at Start.
		if (gguy != null) {
			tme.position = tguy.position;
		}
	}
}
