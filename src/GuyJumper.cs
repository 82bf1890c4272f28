/*
 * Lets the character jump off nearby surfaces when the right mouse button is released, at most
 * once every 0.35 seconds. MakeJump casts short rays all around and jumps from the midpoint of the
 * first and last usable hits, along their averaged normal, for one energy. It also pushes back on
 * any friendly enemies and moving physics objects the rays hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuyJumper : MonoBehaviour {
	public GameObject jumpView;
	public static readonly float FORCE_POWER = 55;
	
	private float m_lockTime;
	
	public void Start () {
		m_lockTime = 0;
	}
	
	public void Update () {
		if (m_lockTime > 0) {
			m_lockTime -= Time.deltaTime;
			return;	
		}
		if (Input.GetMouseButtonUp(1))  {
			MakeJump();
		}
	}
	
	public void MakeJump() {
		if (m_lockTime > 0) return;
		m_lockTime = 0.35f;


		LinkedList<RaycastHit> arrayHit = new LinkedList<RaycastHit>();
		

		Vector3 orient = Vector3.left;
		RaycastHit hit;
		// Eighteen rays, 20 degrees apart around the Z axis, starting to the left, each one unit
		// long.
		for(int i = 0; i <=340; i+=20) {
			if (Physics.Raycast(transform.position, orient, out hit, 1.0f)) {

				string targetTag = hit.collider.tag;
				bool isTrigger = hit.collider.isTrigger;
				// Trigger colliders that are untagged or tagged not_shoot_wall are ignored; solid
				// colliders with those tags still count.
				if (!((targetTag == Tags.not_shoot_wall || targetTag == "Untagged") && isTrigger))
					arrayHit.AddFirst(hit);
			}
			orient = Quaternion.AngleAxis(20, Vector3.forward) * orient;
		}
		
		if (arrayHit.Count > 0) {
			// AddFirst reverses the ray order, so First is the last hit found and Last the first.
			// With only one hit, both are the same point.
			Vector3 jumpPoint = Vector3.Lerp(arrayHit.First.Value.point, arrayHit.Last.Value.point, 0.5f);
			Vector3 normal = Vector3.Lerp(arrayHit.First.Value.normal, arrayHit.Last.Value.normal, 0.5f);
			Jump(jumpPoint, normal);
			ReactionForce(arrayHit);
		}
	}
	
	private void Jump(Vector3 point, Vector3 normal) {
		Transform guy = transform.parent;
		
		if (guy != null) {
			// The impulse acts at the contact point on the parent's rigidbody, so an off-centre
			// point also spins it.
			guy.rigidbody.AddForceAtPosition(normal*FORCE_POWER, point, ForceMode.Impulse);
			guy.SendMessage("TakeEnery",1, SendMessageOptions.DontRequireReceiver);
		}
		
		GameObject jump = Instantiate(jumpView, transform.position, Quaternion.identity) as GameObject;
		jump.SetActive(true);
		Destroy(jump, 2);
	}
	
	
	private void ReactionForce(LinkedList<RaycastHit> hitList) {
		string tmpTag;
		foreach(RaycastHit h in hitList) {
			tmpTag = h.collider.tag;
			if (tmpTag == Tags.enemy_friendly || tmpTag == Tags.moving_physic_obj) {
				// Pushes opposite the surface normal at a tenth of the jump force, 5.5.
				h.rigidbody.AddForceAtPosition(h.normal * -(FORCE_POWER * 0.1f ), h.point, ForceMode.Impulse);
			}
		}
	}
}
