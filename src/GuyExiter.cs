/*
 * Animates the exit effect spawned when a level is finished. Each physics step it pulls the object
 * toward the finish point, shrinks and spins it, and drops sparks about every 0.06 seconds until
 * it is destroyed; the clear screen is shown after half a second.
 */
using UnityEngine;

public class GuyExiter : MonoBehaviour {

	public GameObject sparks;

	private Vector3 finishLevelPos;
	private Rigidbody rme;
	private Transform tme;
	
	
	float time;
	
	void Start () {
		Invoke("ShowFadeOut", 0.5f);
		
		finishLevelPos = GameObject.FindWithTag(Tags.finish_level).transform.position;	
		
		rme = rigidbody;
		tme = transform;
		
		time = 0;
	}
	
	void FixedUpdate () {
		rme.AddForce(finishLevelPos - tme.position , ForceMode.VelocityChange);
		// Shrinking by 3% per step, a unit scale falls below 0.05 after 99 steps.
		tme.localScale = tme.localScale * 0.97f;
		tme.Rotate(Vector3.back * 5f);
		
		if (tme.localScale.x < 0.05f) {
			enabled = false;
			Destroy (gameObject);
			return;
		}
		
		time+= Time.deltaTime;
		
		if (time > 0.06f) {
			time = 0;
			
			GameObject spark = Instantiate(sparks, tme.position, Quaternion.identity) as GameObject;
			spark.SetActive(true);
			Destroy (spark, 1);
		}
	}
	
	
	void ShowFadeOut() {
		GameObject.FindWithTag(Tags.clear).SendMessage("Show");	
	}
}
