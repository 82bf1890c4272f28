/*
 * Fires a bullet prefab in a loop: Start calls Shot after 2 s, Shot waits timeBetween, plays the
 * child animations and spawns a bullet timeToShot later, and the bullet's end sends Shot back
 * here.
 */
using UnityEngine;
using System.Collections;

public class BulletGate : MonoBehaviour {

	public GameObject bullet;
	public float timeBetween;
	public float timeToShot = 2f;

    public void Shot(){
		if (timeBetween <= 0){
			Shoter();
		}else{
			Invoke("Shoter", timeBetween);
		}
	}
	
	public void OnDrawGizmos(){
		Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 0.5f);
		Gizmos.DrawRay(Vector3.right * 0.25f, Vector3.right * 0.35f);
	}
	
	public void Start(){
		Invoke("Shot", 2f);
	}
	
	/// <summary>
	/// Entry point that BulletGateAnim reaches by message; spawns a bullet after timeToShot without
	/// playing animations.
	/// </summary>
	public void Throw(){
		StartCoroutine(ThrowBullet());
	}
	
	private void Shoter(){
		foreach(Transform tr in transform){
			if (tr.animation != null){
				tr.animation.Play();
			}
		}
		StartCoroutine(ThrowBullet());
	}
	
	private IEnumerator ThrowBullet(){
		yield return new WaitForSeconds(timeToShot);
		GameObject go = Instantiate(bullet, transform.position, transform.rotation) as GameObject;
		Bullet goBullet = go.GetComponent<Bullet>();
		// The spawned Bullet is enabled and given this gate so it can send Shot back.
		goBullet.enabled = true;
		goBullet.throwGate = gameObject;
	}
}
