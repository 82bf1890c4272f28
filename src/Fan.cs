/*
 * Box-shaped trigger that pushes rigidbodies along the object's local up axis on every physics
 * step they stay inside, skipping the no_fan, bullet and enemy tags; the gizmo draws that axis and
 * the collider box.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Fan : MonoBehaviour
{
	public float force;
	
	private Transform tme;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawRay(transform.position, transform.rotation * Vector3.up * 1.5f);
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(transform.position, 0.15f);
		
		BoxCollider b = collider as BoxCollider;
		Gizmos.color = new Color(0.4f, 0.2f, 0.2f, 0.4f);
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(b.center, b.size);
	}
	
	void Start() { tme = transform; }
	
	void OnTriggerStay(Collider c)
	{
		// Trigger messages still reach a disabled component, so this check is what switches the
		// fan off.
		if (enabled == false) return;
		
		string tag = c.tag;
		if (tag == Tags.no_fan || tag == Tags.bullet || tag == Tags.enemy) return;

		Rigidbody rb = c.rigidbody;
		// Force is scaled by 270: a force of 2 gives 540 in ForceMode.Force.
		float f_force =  force * 270;
		if (rb != null)
		{
			if (rb.IsSleeping())
				rb.WakeUp();
			rb.AddForce(tme.rotation * Vector3.up * f_force, ForceMode.Force);
		}
	}
}
