/*
 * Keeps its rigidbody jittering around the start position and knocks back any rigidbody that
 * enters its trigger, also asking that body to lose one energy.
 */
using UnityEngine;

public class ExploSphere : MonoBehaviour
{
	Vector3 tpos;
	public float force = 150;

	void Start()
	{
		tpos = rigidbody.position;
	}

	void FixedUpdate()
	{
		// Random.value times Vector3.one moves all three axes by the same amount, so the jitter
		// runs along one diagonal, up to 0.02 per axis.
		rigidbody.position = tpos + (Vector3.one * (Random.value * 0.02F));
	}
	
	void OnTriggerEnter(Collider c)
	{
		Rigidbody rb = c.rigidbody;
		if (rb != null)
		{
			// направление отталкивания
			rb.AddForceAtPosition(
				(c.transform.position - (transform.position + Vector3.down * 0.2F)).normalized * force, 
				transform.position + Vector3.down * 0.2F,
				ForceMode.Impulse);
			
			// отнять одну энергию
			rb.SendMessage("TakeEnery", 1, SendMessageOptions.DontRequireReceiver);
		}
	}
}
