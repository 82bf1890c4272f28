/*
 * A pickup that glides toward the object tagged as the guy once it is within ray units of it. On
 * touching the guy it sends addEnergy with energyCount, optionally spawns a copy of showThing at
 * its spot for three seconds, and removes itself.
 */
using UnityEngine;

public class EnergyUp : MonoBehaviour
{
	public static readonly float SPEED_MOVE = 7.0F;

	public GameObject showThing;
	public int energyCount = 1;
	public float ray = 3F;

	private Transform tme;
	private Transform tguy;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, ray);
	}

	void Start()
	{
		tme = transform;
		tguy = GameObject.FindWithTag(Tags.guy).transform;
	}

	void Update()
	{
		if (tguy != null)
		{
			Vector3 posMe = tme.position;
			Vector3 posGuy = tguy.position;
			Vector3 toDir = posGuy - posMe;
			float dist = toDir.magnitude;

			// Moves SPEED_MOVE units per second straight at the guy; at 60 frames per second that
			// is about 0.12 units a frame.
			if (dist < ray)
			{
				Vector3 move = toDir.normalized * (Time.deltaTime * SPEED_MOVE);
				tme.Translate(move, Space.World);
			}
		}
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.tag == Tags.guy)
		{
			tguy.SendMessage("addEnergy", energyCount);

			if (showThing != null)
			{
				GameObject o = (GameObject)Instantiate(showThing, transform.position, Quaternion.identity);
				o.SetActive(true);
				Destroy(gameObject);
				Destroy(o, 3);
			}

			Destroy(gameObject);
		}
	}
}
