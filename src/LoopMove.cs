/*
 * Moves moveObject back and forth between posStart and posEnd, optionally gliding to posStart
 * first. Any EnemyDiscEngine on the object is disabled while this component is enabled.
 */
using UnityEngine;

public class LoopMove : MonoBehaviour {
	
	public Transform moveObject;
	public Vector3 posStart;
	public Vector3 posEnd;
	public float degrePerSecond = 10;
	public States state = States.looper;
	public float speed = 2;
	
	private float m_degre;
	private float m_moveTime;
	private Vector3 m_startPos;
	
	public enum States { gotoStart, looper }
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		
		Gizmos.DrawLine(posStart, posEnd);
		Gizmos.DrawSphere(posStart, 0.15f);
		Gizmos.DrawSphere(posEnd, 0.15f);
	}
	
	public void OnEnable()
	{
		EnemyDiscEngine ede = moveObject.GetComponent<EnemyDiscEngine>();
		if (ede != null) {
			ede.enabled = false;
		}
		
		// At 180 degrees the factor (cos + 1) / 2 is 0, so the loop starts at posStart and reaches
		// posEnd at 360. A full cycle takes 360 / degrePerSecond seconds, 36 at the default.
		m_degre = 180;
		
		m_moveTime = 0;
		m_startPos = moveObject.position;
		
	}
	
	public void OnDisable()
	{
		EnemyDiscEngine ede = moveObject.GetComponent<EnemyDiscEngine>();
		if (ede != null) {
			ede.enabled = true;
		}
	}
	
	public void Update()
	{
		if (state == States.gotoStart) {
			m_moveTime += speed * Time.deltaTime;
			// Reaches posStart after 1 / speed seconds, 0.5 at the default.
			moveObject.position = Vector3.Lerp(m_startPos, posStart, m_moveTime);
			
			if (m_moveTime >= 1.0f) {
				state = States.looper;
			}
			
		} else {
		
			m_degre += degrePerSecond * Time.deltaTime;
			m_degre = m_degre % 360;
			float factor = ( Mathf.Cos(m_degre * Mathf.Deg2Rad) + 1) / 2;
			moveObject.position = Vector3.Lerp(posStart, posEnd, factor);
		}
	}
}
