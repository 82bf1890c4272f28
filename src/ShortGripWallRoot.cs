using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The yellow wall: a beam anchored on it is held for gripTime, then the guy drops it. Disconnect
/// ends the hold of a beam that left the wall.
/// </summary>
public class ShortGripWallRoot : MonoBehaviour
{
	public float gripTime = 1.0f;

	private List<CatchPoint> m_held = new List<CatchPoint>();

	public void Connect(Vector3 point, CatchPoint catchPoint)
	{
		m_held.Add(catchPoint);
		StartCoroutine(Grip(catchPoint));
	}

	public void Disconnect(CatchPoint catchPoint)
	{
		m_held.Remove(catchPoint);
	}

	IEnumerator Grip(CatchPoint catchPoint)
	{
		yield return new WaitForSeconds(gripTime);
		if (!m_held.Remove(catchPoint))
			yield break;

		GameObject guy = GameObject.FindWithTag(Tags.guy);
		if (guy != null)
			guy.SendMessage("RemoveCathPoint", catchPoint);
	}
}
