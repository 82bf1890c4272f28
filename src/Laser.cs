/*
 * Each LateUpdate casts an unlimited ray from the point_finder child, pointing away from the
 * laser's own position. It draws a line to whatever the ray hits and moves the laser_beam child
 * there. Characters, discs, laser-kill boxes and spiders in the beam are sent takeAllEnery.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
	public static readonly float FRAME_FLIP = 0.01f;
	
	private LineRenderer m_line;
	private Transform m_tme;
	
	private Transform m_laserPoint;
	private Transform m_pointFinder;
	
	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position , Vector3.one);
		Vector3 finder = transform.FindChild("point_finder").position;
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(transform.position, finder);
		Gizmos.DrawSphere(finder, 0.1f);
	}
	
	public void Start () {
		m_tme = transform;
		m_laserPoint = m_tme.FindChild("laser_beam");
		m_pointFinder = m_tme.FindChild("point_finder");
		
		m_line = GetComponent<LineRenderer>();
		
		// Parks the beam end at (1000, 0, 0), far from play, while nothing is hit.
		m_laserPoint.position = Vector3.left * -1000;
		m_line.enabled = false;
	}
	
	 // Update is called once per frame
	public void LateUpdate () {
		Vector3 from = m_pointFinder.position;
		
		RaycastHit info;
		if (Physics.Raycast(from, (from - m_tme.position).normalized, out info)) {
			m_laserPoint.position = info.point;
			
			
			m_line.SetPosition(0, from);
			m_line.SetPosition(1, info.point);
			m_line.enabled = true;
			
			string tag = info.collider.tag;
			if ( tag == Tags.guy ||
				tag == Tags.enemy_disc ||
				tag == Tags.box_laser_kill ||
				tag == Tags.enemy_spider) {
				// Sent every frame for as long as the target stays in the beam.
				info.transform.SendMessage("takeAllEnery");
			}
		} else {
			m_laserPoint.position = Vector3.left * -1000;
			m_line.enabled = false;
		}
	}
}
