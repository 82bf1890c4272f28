/*
 * Moves a physics ball that trails its parent Guy. A spring force holds it at its starting
 * distance from the guy, and a repulsion pushes it away from nextBoll.
 */
using UnityEngine;

public class GuyBolls : MonoBehaviour
{
	Transform tme;
	Rigidbody rme;
	Guy guy;
	Transform tguy;
	float distance;
	public Transform nextBoll;

	public void Start()
	{
		tme =  transform;
		rme = rigidbody;
		guy = tme.parent.GetComponent<Guy>();
		tguy = guy.transform;

		distance = (tguy.position - tme.position).magnitude; 
		// The drag damps the spring so the ball settles instead of oscillating.
		rme.drag = 6f;
	}

	public void FixedUpdate()
	{
		Vector3 depend = tguy.position - tme.position;
		float magnitude = depend.magnitude;

		// For example, with a start distance of 1 and a current distance of 1.5, a force of 50
		// pulls toward the guy; a distance below 1 pushes away.
		depend = depend.normalized * (magnitude - distance) * 100;

		Vector3 independ = tme.position - nextBoll.position;
		float mg = independ.magnitude;
		// The repulsion magnitude is 4 / distance, so it is 8 at 0.5. When the balls coincide the
		// direction normalizes to zero and a random impulse of 100 separates them.
		float ag = mg != 0 ? 2f / mg : 200;
		independ = independ.normalized * (2f * ag);

		if(independ == Vector3.zero)
			rme.AddForce(Random.rotation * Vector3.right * 100, ForceMode.Impulse);

		rme.AddForce(depend + independ, ForceMode.Force);
	}
}
