/*
 * Controls the player character's beams. ThrowBean asks CatchPoint.Throw for a new catch point
 * within m_beamDistance. On success it appends the point to m_catchPoints, attaches it to a free
 * hand and raises eventThrowLine; on failure it shows the no-beam effect. Other objects release
 * points by sending RemoveCathPoint, and CutPoint cuts lines along a stroke. Hands are looked up
 * lazily, so TakeBeamToHand works even before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guy : MonoBehaviour
{
	public delegate void DelThrowLine();
	public delegate void DelCutLine();

	public event DelThrowLine eventThrowLine;
	public event DelCutLine eventCutLine;

	GuyHands m_handLeft;
	GuyHands m_handRight;
	public CatchPoint catchPoint;
	LinkedList<CatchPoint> m_catchPoints = new LinkedList<CatchPoint>();
	bool m_stopThrowLines;
	float m_beamDistance = 10.0f;
	GameObject m_beamArea;

	GuyJumper m_jumper;
	Collider m_jumpJoyCollider;

	public float BeamDistance
	{
		set
		{
			m_beamDistance = value;
			// The area effect has scale 1 at distance 12.5, so BeamDistance = 25 sets x and y
			// scale to 2.
			value = value / 12.5f;
			transform.FindChild("fx_beam_area").localScale = new Vector3(value, value, 0);
		}
	}

	public void ActiveThrowsLine()
	{
		m_stopThrowLines = false;
	}

	public void StopThrowsLine()
	{
		m_stopThrowLines = true;
	}

	public LinkedList<CatchPoint> GetCatchPoints()
	{
		return m_catchPoints;
	}

	public void TakeBeamToHand(Transform t)
	{
		if(m_handLeft == null)
			m_handLeft = transform.FindChild("hand_1").GetComponent<GuyHands>();
		if(m_handRight == null)
			m_handRight = transform.FindChild("hand_2").GetComponent<GuyHands>();
	
		// The left hand is filled first. If both hands already hold beams, the transform is
		// attached to neither, although ThrowBean still keeps the point in the list.
		if(m_handLeft.beam == null)
		{
			m_handLeft.beam = t;
			t.SendMessage("TakeHand", m_handLeft);
		}
		else if(m_handRight.beam == null)
		{
			m_handRight.beam = t;
			t.SendMessage("TakeHand", m_handRight);
		}
	}

	public void ThrowBean(Vector3 thrDir)
	{
		// Flattens the direction so the throw stays in the z = 0 plane.
		thrDir.z = 0;
		GameObject go = CatchPoint.Throw(thrDir, this, catchPoint.gameObject, m_beamDistance);
		if(go != null)
		{
			m_catchPoints.AddLast(go.GetComponent<CatchPoint>());
			TakeBeamToHand(go.transform);
			if(eventThrowLine != null)
				eventThrowLine();
		}
		else
		{
			ShowNoBeamArea();
		}
	}

	public void DestroyCathPoints()
	{
		// An object tagged as finger_controller must exist, or FindWithTag returns null here.
		GameObject.FindWithTag(Tags.finger_controller).SendMessage("DestroyCutLine");
		foreach(CatchPoint i in m_catchPoints)
		{
			// Skips points already destroyed elsewhere, which compare equal to null.
			if(i == null)
				continue;
			i.SendMessage("ShowDestroyLine");
			GameObject.Destroy(i.gameObject);
		}
		m_catchPoints.Clear();
	}

	public void DestroyMe()
	{
		DestroyCathPoints();
		GameObject.Destroy(gameObject);
	}

	public void CutPoint(Vector3 startPoint, Vector3 endPoint)
	{
		bool isCut = false;
		bool repeat;
		// After each successful cut the scan restarts from the first point. It stops only when a
		// full pass cuts nothing, so one stroke can cut several lines.
		do
		{
			repeat = false;
			foreach(CatchPoint i in m_catchPoints)
			{
				if(i.Cut(startPoint, endPoint))
				{
					isCut = true;
					repeat = true;
					if(eventCutLine != null)
						eventCutLine();
					break;
				}
			}
		}
		while(repeat);
		
		// After any cut, every remaining point gets Distance 0.95.
		if(isCut)
		{
			foreach(CatchPoint i in m_catchPoints)
				i.Distance = 0.95f;
		}
	}

	public LinkedList<CatchPoint> CatchPoints
	{
		get
		{
			return m_catchPoints;
		}
	}

	public void RemoveCathPoint(CatchPoint c)
	{
		if(c == null)
			return;

		c.SendMessage("ShowDestroyLine", SendMessageOptions.DontRequireReceiver);
		m_catchPoints.Remove(c);
		GameObject.Destroy(c.gameObject);
	}

	public bool ShowSparks()
	{
		// While throwing is stopped, empty hands show sparks unless sparks are still showing, and
		// the call returns true.
		if(m_stopThrowLines)
		{
			if(m_handLeft != null && m_handLeft.beam == null && !m_handLeft.IsStillSparks)
				m_handLeft.ShowSparks();
			if(m_handRight != null && m_handRight.beam == null && !m_handRight.IsStillSparks)
				m_handRight.ShowSparks();
			return true;
		}
		else if(m_catchPoints.Count >= 2)
		{
			// && binds tighter than ||, so this tests whether either hand exists and is free. In
			// that case dead points at the list's ends are trimmed and false is returned.
			if(m_handLeft != null && m_handLeft.beam == null || m_handRight != null && m_handRight.beam == null)
			{
				if(m_catchPoints.First.Value == null)
					m_catchPoints.RemoveFirst();
				if(m_catchPoints.Last.Value == null)
					m_catchPoints.RemoveLast();
			}
			else
			{
				return true;
			}
		}
		return false;
	}

	public bool MakeJump(Collider c)
	{
		if(c == m_jumpJoyCollider)
		{
			m_jumper.MakeJump();
			return true;
		}
		return false;
	}

	public void Awake()
	{
		// The tag is set in Awake so that other components' FindWithTag(Tags.guy) calls in Start
		// can find this object.
		tag = Tags.guy;
	}

	public void Start()
	{
		m_stopThrowLines = false;
		if(m_handLeft == null)
			m_handLeft = transform.FindChild("hand_1").GetComponent<GuyHands>();
		if(m_handRight == null)
			m_handRight = transform.FindChild("hand_2").GetComponent<GuyHands>();
		m_jumper = transform.FindChild("guy_jumper").GetComponent<GuyJumper>();
		m_jumpJoyCollider = transform.FindChild("jump joy").collider;
	}

	void ShowNoBeamArea()
	{
		if(m_beamArea == null)
			m_beamArea = transform.FindChild("fx_beam_area").gameObject;
		m_beamArea.SendMessage("ShowNoBeam");
	}
}
