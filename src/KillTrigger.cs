/*
 * Kills the guy once when it enters this trigger: spawns particles at it, sends DestroyMe, and
 * fades out the game 2.5 seconds later. Nothing happens if particles is unassigned.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour {
	public GameObject particles;
	private bool m_killMe;
	
	
	public void OnTriggerEnter(Collider c) {
		if (c.tag == Tags.guy && !m_killMe) {
			if (particles != null && c.gameObject != null) {
				GameObject effect = Instantiate(particles, c.transform.position, Quaternion.identity) as GameObject;
				effect.SetActive(true);
				Destroy(effect, 7);
				m_killMe = true;
				
				c.gameObject.SendMessage("DestroyMe");
				Invoke("killMe", 2.5f);
			}
		}
		
	}
	
	public void killMe() {
		GuyParts.ShowFadeOutGame();
	}
}
