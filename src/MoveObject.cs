/*
 * Moves target toward endPosition each time this object is enabled, then deactivates its own
 * object after 1 / speed seconds.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {
	public GameObject target;
	public Transform endPosition;
	public float speed = 1.2f;
	
	private float currentTime;

	
	public void Start() {
		
	}
	
	public void OnEnable() {
		currentTime = 0;
	}
	
	public void Update() {
		if (currentTime >= 1) {
			gameObject.SetActive(false);
			return;
		}
		
		// Lerping from the current position with a growing fraction makes the motion speed up
		// toward the end.
		target.transform.position = Vector3.Lerp(target.transform.position, endPosition.position, currentTime);
		currentTime += Time.deltaTime * speed;
	}
	
	public void OnDrawGizmos() {
		Gizmos.color = Color.white;
		Gizmos.DrawCube(transform.position, Vector3.one * 0.15f);
	}
}
