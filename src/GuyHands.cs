/*
 * Turns one hand of the character. While its beam transform is active the hand points at it; once
 * the beam is deactivated the hand reports the catch point to its parent and eases back toward
 * tboll. ShowSparks turns the noray_out child on for 0.85 seconds, and IsStillSparks reports
 * whether it is still on.
 */
using UnityEngine;
using System.Collections;

public class GuyHands : MonoBehaviour {
	public enum HandSide { left, right }
	public HandSide side;
	public Transform tboll;
	public Transform beam;
	
	private Transform m_tme;
	private Transform m_filPlane;
	
	private float m_stepToBoll;
	private Quaternion m_lastDir;
	private GameObject m_sparks;
	
	public static readonly float WAIT_FOR_SPARKS = 0.85f;
	
	public Vector3 GetPosition { get { return m_filPlane.position; } }
	public bool IsStillSparks { get { return m_sparks.activeSelf; } }
	public void ShowSparks() {
		StartCoroutine(Sparks());
	}
	
	
	public void Start () {
		m_tme = transform;
		m_filPlane = transform.FindChild("fill_plane");
		m_stepToBoll = 0;
		m_lastDir = m_tme.rotation;
		m_sparks = transform.FindChild("noray_out").gameObject;
	}

	public void FixedUpdate () {
		if (beam != null) {
			if (beam.gameObject.activeInHierarchy) {
				Vector3 relat = beam.position - m_tme.position;
				// The hand's local left axis is treated as its pointing direction.
				m_tme.rotation = Quaternion.FromToRotation(Vector3.left , relat);
				m_lastDir = m_tme.rotation;				
				// Reset so the return swing starts from this last beam direction.
				m_stepToBoll = 0;
			} else {
				transform.parent.SendMessage("RemoveCathPoint", beam.GetComponent<CatchPoint>());
				beam = null;	
			}
		}
		else {
			Vector3 relat = tboll.position - m_tme.position;
			m_tme.rotation = Quaternion.Lerp(m_lastDir , Quaternion.FromToRotation(Vector3.left , relat), m_stepToBoll);
			
			if (m_stepToBoll < 1) {
				// Grows by 2 per second, so the Lerp reaches the rest direction after 0.5 seconds.
				m_stepToBoll += Time.deltaTime * 2;
			}
		}
		
		
	}
	
	
	
	IEnumerator Sparks() {
		m_sparks.SetActive(true);
		yield return new WaitForSeconds(WAIT_FOR_SPARKS);
		m_sparks.SetActive(false);
	}
}
