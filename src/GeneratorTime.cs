/*
 * Turns on for TIME_TO_SWICH_OFF seconds and then off. A TurnOn that arrives during that time is
 * stored and replayed 0.5 seconds after the off change starts.
 */
using UnityEngine;
using System.Collections;

public class GeneratorTime : Generator
{
	public float TIME_TO_SWICH_OFF = 5.0f;
	bool m_lock;
	CatchPoint m_cathWhenLock;

	public override void TurnOn(CatchPoint c)
	{
		if(!enabled)
			return;

		if(m_lock)
		{
			m_cathWhenLock = c;
			return;
		}

		m_cp = c;
		StartCoroutine(StateSwichTime());
	}

	IEnumerator StateSwichTime()
	{
		m_lock = true;
		SetState(ActiveState.turnOn);

		// Plays the "on" view's animation only when it has one.
		if(m_viewOn.animation)
			m_viewOn.animation.Play();

		yield return new WaitForSeconds(TIME_TO_SWICH_OFF);
		if(m_cathWhenLock != null)
			Invoke("TurnOnAgan", 0.5f);

		m_lock = false;
		SetState(ActiveState.turnOff);
	}

	void TurnOnAgan()
	{
		TurnOn(m_cathWhenLock);
		m_cathWhenLock = null;
	}
}
