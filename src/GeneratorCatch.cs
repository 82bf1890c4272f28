/*
 * Stays on only while the given catch point remains a child of this object, checking every 0.1
 * seconds. If the point disappears, it turns off normally. If the point moves to another parent,
 * it turns off without releasing the point.
 */
using UnityEngine;
using System.Collections;

public class GeneratorCatch : Generator
{
	bool m_active;

	public override void TurnOn(CatchPoint c)
	{
		// m_active ignores new catch points while a connection is being watched.
		if(!enabled || m_active)
			return;
	
		m_cp = c;
		StartCoroutine(StCheckConnect());
	}

	IEnumerator StCheckConnect()
	{
		SetState(ActiveState.turnOnDontCut);
		m_active = true;
		bool dontCut = false;

		while(true)
		{
			if(m_cp == null)
				break;

			if(transform != m_cp.transform.parent)
			{
				dontCut = true;
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}

		m_active = false;

		if(dontCut)
			SetState(ActiveState.turnOffDontCut);
		else
			SetState(ActiveState.turnOff);
	}
}
