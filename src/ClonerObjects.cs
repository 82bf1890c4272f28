/*
 * Spawns an active copy of cloneObj at this transform every repeatTime seconds and destroys each
 * copy after liveTime. Re-enabling the component restarts the loop.
 */
using UnityEngine;
using System.Collections;

public class ClonerObjects : MonoBehaviour
{
	public GameObject cloneObj;
	public float repeatTime = 3.0f;
	public float liveTime = 1.0f;
	
	public void OnEnable()
	{
		// Stopping old coroutines keeps a disable-then-enable from leaving two spawn loops
		// running.
		StopAllCoroutines();
		StartCoroutine (Clone());
	}
	
	IEnumerator Clone()
	{
		do {
			GameObject clone = Instantiate(cloneObj, transform.position, transform.rotation) as GameObject;
			clone.SetActive(true);
			Destroy(clone, liveTime);
			yield return new WaitForSeconds(repeatTime);
		} while (enabled);
	}
}
