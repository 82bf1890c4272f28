/*
 * Provides an empty collision callback, so contacts with this object trigger no behaviour.
 */
using UnityEngine;

public class LineCollisions : MonoBehaviour {
	
	public void OnCollisionEnter(Collision c) {
	}
}
