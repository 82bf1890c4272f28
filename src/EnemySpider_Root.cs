/*
 * Turns an object half a circle around the world up axis over one second, then snaps it to an
 * exact yaw and reports the end of the turn through a callback. TurnMeLeft or TurnMeRight sets the
 * timer, direction and callback and enables the component. Update rotates the object each frame
 * and, once the timer runs out, disables itself before calling back.
 */
using UnityEngine;

public class EnemySpider_Root : MonoBehaviour
{
	public delegate void TurnStopEvent();

	public static readonly float TURN_STEP_LEFT = -180F;
	public static readonly float TURN_STEP_RIGHT = 180F;
	public static readonly float TURN_TIME = 1F;

	float m_currRotation;
	float m_currTime;
	Transform m_tme;
	Transform m_speederMesh;
	
	TurnStopEvent m_evt;
	
	public void Awake()
	{
		m_tme = transform;
		m_currTime = 0.0F;
		m_currRotation = 0.0F;
	}
	
	public void Update()
	{
		float deltaTime = Time.deltaTime;
		m_currTime -= deltaTime;
		// Right after Awake the timer is zero, so the first frame with positive deltaTime ends
		// here: with no turn requested it snaps to yaw 0 and disables itself.
		if (m_currTime < 0)
		{
			enabled = false;
			if (m_evt != null)
				m_evt();
			
			if (m_currRotation == TURN_STEP_LEFT)
			{
				MakeTurnLeft();
			}
			else 
			{
				MakeTurnRight();
			}
		}
		else 
		{
			// At 180 degrees per second over a TURN_TIME of one second, the frames add up to about
			// 180 degrees; the snap at the end removes the per-frame rounding.
			m_tme.Rotate(Vector3.up, m_currRotation * deltaTime, Space.World);
		}
	}

	public void TurnMeLeft(TurnStopEvent evt)
	{
		m_currTime = TURN_TIME;
		m_currRotation = TURN_STEP_LEFT;
		m_evt = evt;
		enabled = true;
	}

	public void TurnMeRight(TurnStopEvent evt)
	{
		m_currTime = TURN_TIME;
		m_currRotation = TURN_STEP_RIGHT;
		m_evt = evt;
		enabled = true;
	}

	public void MakeTurnLeft() { m_tme.localRotation = Quaternion.Euler(0, TURN_STEP_LEFT, 0); }
	public void MakeTurnRight() { m_tme.localRotation = Quaternion.Euler(0, 0, 0); }
}
