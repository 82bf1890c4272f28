/*
 * Pushes rigidbodies in its trigger straight away from its center, skipping the no_fan, bullet and
 * enemy_disc tags.
 */
using UnityEngine;

public class FanSphere : MonoBehaviour
{
	public float force;
	
	private Transform tme;
	
	void Start() { tme = transform; }

	void OnTriggerStay(Collider c)
	{
		if (enabled == false) return;
		
		string tag = c.tag;
		if (tag == Tags.no_fan || tag == Tags.bullet || tag == Tags.enemy_disc) return;
		
		Rigidbody rb = c.rigidbody;
		float f_force =  force * 270;
		if (rb != null)
		{
			if (rb.IsSleeping())
				rb.WakeUp();
			// The offset is not normalized, so the push grows with distance: with force 1, a body
			// 2 units out gets 540.
			rb.AddForce((c.transform.position - tme.position) * f_force, ForceMode.Force);
		}
	}
}
