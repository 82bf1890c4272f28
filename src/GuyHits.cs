	/*
	 * Tracks the character's energy and reacts to hits. Yellow walls and spider enemies cost one
	 * energy and knock the body back, saws empty it, and ray_kill triggers take all of it;
	 * SparkHit and HitForce spend it as well. When energy runs out, DestroyGuy replaces the body
	 * with an explosion and a GuyParts holder. The finish trigger instead ends the level through
	 * the guy_config and time_stat objects.
	 */
	using UnityEngine;

public class GuyHits : MonoBehaviour {

	public GameObject explose;
	public GameObject explodeParts;
	public GameObject sparks;
	
	public CameraShake cShake;
	
	public int energy = MAX_ENERGY;
	
	public static readonly int MAX_ENERGY = 4;

	/// <summary>
	/// Picks the axis closest to the hit direction and returns its opposite, which pushes away from
	/// the contact. For relative (-1, 0.2, 0) the left angle is about 11 degrees, so it returns
	/// right. Ties fall through to up.
	/// </summary>
	public static Vector3 FindForceDirection(Vector3 relative) {
		float a = Vector3.Angle (relative, Vector3.up);

		float b = Vector3.Angle (relative, Vector3.left);

		float c = Vector3.Angle (relative, Vector3.right);
		float d = Vector3.Angle (relative, Vector3.down );
		if (b < a && b < c && b < d) {
			return Vector3.right;
		} else if (c < b && c < a && c < d)
		{
			return Vector3.left;
		}
		else if (a < b && a < c && a < d)
		{
			return Vector3.down;
		}
		return Vector3.up;
	}

	public void addEnergy(int i)
	{
		energy +=i;
		if (energy > MAX_ENERGY) {
			energy = MAX_ENERGY;	
		}
	}
	
	public void SparkHit()
	{
		TakeEnery(1);
	}
	
	public void takeAllEnery()
	{
		TakeEnery(energy);
	}

	public void HitForce(Vector3 v, int energy)
	{
			rigidbody.AddForce(v*10f, ForceMode.VelocityChange);
			GameObject spark = Instantiate(sparks, transform.position, Quaternion.identity) as GameObject;
			spark.SetActive (true);
			Destroy(spark, 2);
		TakeEnery(energy);
	}

	public void TakeEnery(int val = 1) {
		// Returns early only when energy is already below zero.
		if (energy < 0) return;
		energy-=val;
		if (energy <= 0 && gameObject != null) {
			DestroyGuy(transform.position, Vector3.up);
		}
	}

	public void OnCollisionEnter(Collision c) {
		string s = c.gameObject.tag;
		bool e = false;
		if (s == Tags.guy_hand || s == Tags.bullet)  { 
			return;
		}
		if (s == Tags.saw) {
			// The saw zeroes energy, so the check below destroys the guy with a zero direction,
			// which puts the parts' explosion centre at the contact point.
			energy = 0;
		}
		Vector3 relative = Vector3.zero;
		Vector3 dir = Vector3.zero;
		if (s == Tags.yello_wall || s == Tags.enemy_spider) {
			relative = (c.contacts[0].point - transform.position).normalized;
			dir = FindForceDirection(relative);
			--energy;
			e = true;
		}

		

		// While energy is at or below zero, any collision that is not ignored destroys the guy,
		// not only damaging ones.
		if (energy <=0 && gameObject != null) {
			DestroyGuy(c.contacts[0].point, relative);
		} else if (e){
			rigidbody.AddForce(dir*10f, ForceMode.VelocityChange);
			GameObject spark = Instantiate(sparks, c.contacts[0].point, Quaternion.identity) as GameObject;
			spark.SetActive (true);
			Destroy(spark, 2);
		}
	}
	
	public void OnTriggerEnter(Collider c) {
		if (c.tag == Tags.finish_level) {

			// Catch points are removed before the guy is destroyed, and GoNextLevel spawns the
			// exiter at this position.
			SendMessage("DestroyCathPoints");
			Destroy(gameObject);
			GameObject.FindWithTag(Tags.guy_config).SendMessage("GoNextLevel", transform.position);
			
			GameObject ts = GameObject.FindWithTag(Tags.time_stat);
			if (ts != null) {
				ts.SendMessage("StopCount");
			}
			GameObject.FindWithTag(Tags.pause).SendMessage("LockPause");
		}
		else if (c.tag == Tags.ray_kill) {
			takeAllEnery();
		}
	}
	
	
	
	private void DestroyGuy(Vector3 p, Vector3 direction) {
		SendMessage("DestroyCathPoints");
		GameObject.FindWithTag(Tags.pause).SendMessage("LockPause");
		
		GameObject explosion = Instantiate(explose, transform.position + Vector3.back, transform.rotation ) as GameObject;
		explosion.SetActive(true);
		Destroy(explosion, 2);
		
		GameObject partsHolder = new GameObject("parts [instance]", typeof(GuyParts));
		partsHolder.transform.position = transform.position;
		partsHolder.transform.rotation = transform.rotation;
		
		GuyParts parts = partsHolder.GetComponent<GuyParts>();
		
		// Moves the explosion centre half a unit back from the hit point along the hit direction,
		// so the parts fly away from the contact.
		parts.positionOfExplodeParts = p - direction * 0.5f;
		parts.explodeParts = explodeParts;
		
		
		// GuyParts runs its explosion at 0.25 s and its fade at 2 s, both before this 3-second
		// destroy.
		Destroy(partsHolder, 3);
		Destroy(gameObject);
		
		
		if (cShake != null) {
			cShake.Shake();	
		}
	}
}
