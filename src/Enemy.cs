/*
 * Handles an enemy that hurts the guy on contact and can be worn down by catch points. HitMe
 * queues the catch point, flashes the fx child if one exists, and 0.2 s later HitDestroy dequeues
 * it. HitDestroy then asks the guy to remove that point and counts hitCount down, exploding and
 * destroying the enemy when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
	public GameObject explode;
	public int hitCount = 0;
	
	public GameObject sparks;
	
	public float fxTime = 2.0f;
	
	/// <summary>
	/// The queue keeps hits in order, so each delayed HitDestroy releases the point from its
	/// matching HitMe.
	/// </summary>
	private Queue<CatchPoint> m_cp = new Queue<CatchPoint>();
	private GameObject m_fx;
	
	public void HitMe(CatchPoint c)
	{
		m_cp.Enqueue(c);
		if(m_fx) {
			StartCoroutine(StartFx());
		}
		
		Invoke ("HitDestroy", 0.2f);
	}
	
	public void Start()
	{
		Transform tr = transform.FindChild ("fx");
		if(tr != null) {
			m_fx = tr.gameObject;
		}
	}
	
	public void OnTriggerEnter(Collider c)
	{
		if(c.tag == Tags.guy) {
			// On contact, the guy is knocked directly away with a velocity change of 10, loses 1
			// energy, and sparks appear halfway between the two for 2 s.
			c.rigidbody.AddForce((c.transform.position - transform.position).normalized * 10.0f, ForceMode.VelocityChange);
			
			c.GetComponent<GuyHits>().TakeEnery(1);
			
			if(sparks != null) {
				GameObject sp = Instantiate(sparks, Vector3.Lerp(transform.position, c.transform.position, 0.5f), Quaternion.identity) as GameObject;
				sp.SetActive(true);
				Destroy(sp, 2.0f);
			}
		}
	}
	
	private void HitDestroy()
	{
		CatchPoint cp = m_cp.Dequeue();
		GameObject guy = GameObject.FindWithTag (Tags.guy);
		if(guy != null) {
			guy.SendMessage("RemoveCathPoint", cp);
		}
		
		hitCount--;
		// For example, hitCount 2 survives the first hit and is destroyed on the second.
		if(hitCount == 0) {
			if(explode != null) {
				GameObject burn = Instantiate(explode, transform.position, Quaternion.identity) as GameObject;
				burn.SetActive(true);
				Destroy(burn, 2.0f);
			}
			
			Destroy (gameObject);
		}
	}
	
	private IEnumerator StartFx()
	{
		// The fx child shows for fxTime seconds, then hides again.
		m_fx.SetActive(true);
		yield return new WaitForSeconds(fxTime);
		m_fx.SetActive(false);
	}
}
