/*
 * Turns mouse presses into actions on the Guy found by tag. A press first offers the hit collider
 * to MakeJump; a press on the canvas instead starts a MousePress and a LineRenderer cut line that
 * follows the drag. On release over the canvas, a long enough drag that ends unlocked cuts between
 * the press and release points; otherwise it shows sparks or throws a bean. Screen rectangles
 * taken from GUI elements stop presses from starting.
 */
using UnityEngine;
using System;

public class FingerController : MonoBehaviour
{
	public static readonly float MOUSE_PRESS_TIME = 0.001F;
	public static readonly float MOUSE_PRESS_CUT_DISTANCE = 2;

	Rect[] m_excludedAreas;	
	public Material cutLineMaterial;
	private GameObject m_cuteLineRender;
	private MousePress m_mousePress;
	private Guy m_guy;
	private PressDirection m_pressDirection = new PressDirection();

	void Start() 
	{
		m_guy = GameObject.FindWithTag(Tags.guy).GetComponent<Guy>();
	}

	/// <summary>
	/// Copies each element's OccupiedArea at assignment; Rect is a struct, so later changes to the
	/// elements are not seen here.
	/// </summary>
	public GuiRoot[] ExcludedAreas {
		set { 
			m_excludedAreas = new Rect[value.Length];
			for (int i = 0, c = value.Length; i < c; i ++) {
				m_excludedAreas[i] = value[i].OccupiedArea;
			}
		}
	}
	
	bool IsExcludedArea(Vector3 actionPosition)
	{
		// Mouse y counts from the bottom and GUI rectangles from the top, so y is flipped: on a
		// 600-pixel screen a mouse y of 100 becomes 500.
		actionPosition.y = Screen.height - actionPosition.y;
		for (int i = 0, c = m_excludedAreas.Length; i < c; i ++) {
			if (m_excludedAreas[i].Contains(actionPosition))
				return true;
		}
		
		return false;
	}

	public void DestroyCutLine() { if( m_cuteLineRender != null )	Destroy(m_cuteLineRender); }

	void MakeCutLine(RaycastHit hit)
	{
		DestroyCutLine();
		
		// Both ends start at the hit point, so the line has no length until a drag moves its end.
		m_cuteLineRender = new GameObject("cut line [instance]", new Type[] {typeof(LineRenderer)} );
		m_cuteLineRender.transform.position = hit.point ;
		LineRenderer lineRenderer = m_cuteLineRender.GetComponent<LineRenderer>();
		lineRenderer.SetPosition(0, hit.point );
		lineRenderer.SetPosition(1, hit.point );
		lineRenderer.material = cutLineMaterial;
		lineRenderer.SetWidth(0.45f, 0.45f);
	}
	
	void Update()
	{
		// нажимает
		if (Input.GetMouseButtonDown(0))
		{
			if (IsExcludedArea(Input.mousePosition))
				return;
			
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				// A collider that MakeJump accepts ends press handling for this frame without
				// starting a cut.
				if (m_guy.MakeJump(hit.collider)) return;
				
				if (hit.collider.tag == Tags.canvas)
				{
					m_mousePress = new MousePress(Time.time, hit, Camera.main.transform.position);
					ControllDown(hit);
				}
			}
		}
		
		// держит
		if (m_mousePress != null)
		{
			// This also runs on the press frame and every later frame until release; a miss or a
			// non-canvas hit leaves the line end where it was.
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.tag == Tags.canvas)
				{
					ControllMove(hit, Camera.main.transform.position);
				}
			}
		}
		
		// отпускает
		if (m_mousePress != null && Input.GetMouseButtonUp(0))
		{
			Destroy(m_cuteLineRender);
			
			// The press ends on release; only a release over the canvas acts on it.
			if (Time.time - m_mousePress.pressTime > MOUSE_PRESS_TIME)
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					if (hit.collider.tag == Tags.canvas)
					{
						ControllUp(m_mousePress.hit.point, hit.point);
					}
				}
			}
			// Cleared whether or not the release acted, so the next press starts fresh.
			m_mousePress = null;
		}
	}

	void ControllDown(RaycastHit hit)
	{
		MakeCutLine(hit);
	}

	void ControllMove(RaycastHit hit, Vector3 currCamPosition)
	{
		// Subtracting the camera's own movement since the press keeps a moving camera from
		// counting as a drag: camera 1 along x and touch point 2.5 along x leave 1.5, under
		// MOUSE_PRESS_CUT_DISTANCE, so the cut stays locked.
		Vector3 camDelta = currCamPosition - m_mousePress.cammeraTouchPosition;
		Vector3 touchDelta = hit.point - m_mousePress.hit.point;
		// lockCut is decided again on every call, so only the latest frame counts: a drag that
		// passes the distance and then comes back near the start is locked again.
		m_mousePress.lockCut = true;
		
		if (m_cuteLineRender != null)
		{
			if ((touchDelta - camDelta).magnitude > MOUSE_PRESS_CUT_DISTANCE)
			{
				m_cuteLineRender.GetComponent<LineRenderer>().SetPosition(1, hit.point);
				m_mousePress.lockCut = false;
			}
		}
	}

	/// <summary>
	/// Same test as the other ControllMove, but it reads the camera position itself and updates the
	/// given press instead of m_mousePress.
	/// </summary>
	void ControllMove(RaycastHit hit, MousePress currPress)
	{
		Vector3 camDelta = Camera.main.transform.position - currPress.cammeraTouchPosition;
		Vector3 touchDelta = hit.point - currPress.hit.point;
		currPress.lockCut = true;
		
		if (m_cuteLineRender != null)
		{
			if ((touchDelta - camDelta).magnitude > MOUSE_PRESS_CUT_DISTANCE)
			{
				currPress.lockCut = false;
				m_cuteLineRender.GetComponent<LineRenderer>().SetPosition(1, hit.point);
			}
		}
	}

	void ControllUp(Vector3 oldPosition, Vector3 newPosition)
	{
		if (m_guy == null) return;
		
		// This distance uses the raw hit points with no camera correction, while lockCut carries
		// the corrected test from the last move.
		if ((oldPosition - newPosition).magnitude > MOUSE_PRESS_CUT_DISTANCE && !m_mousePress.lockCut)
		{
			m_guy.CutPoint(oldPosition, newPosition);
		}
		else
		{
			// The bean is thrown only when ShowSparks returns false, along the unit vector from
			// the guy's rigidbody to the release point.
			if (!m_guy.ShowSparks())
				m_guy.ThrowBean((newPosition - m_guy.rigidbody.position).normalized);
		}
	}

	/// <summary>
	/// Same decision as the two-point ControllUp, but it reads lockCut from the given press.
	/// </summary>
	void ControllUp(Vector3 oldPosition, Vector3 newPosition, MousePress currPress)
	{
		if (m_guy == null) return;
		
		if ((oldPosition - newPosition).magnitude > MOUSE_PRESS_CUT_DISTANCE && !currPress.lockCut)
		{
			m_guy.CutPoint(oldPosition, newPosition);
		}
		else
		{
			if (!m_guy.ShowSparks())
				m_guy.ThrowBean((newPosition - m_guy.rigidbody.position).normalized);
		}
	}
}

/// <summary>
/// Record of one press: when it began, what the ray hit and where the camera stood, plus lockCut as
/// set by ControllMove.
/// </summary>
class MousePress
{
	/// <summary>
	/// Stays -1 for presses made through the three-argument constructor, which sets no touch id.
	/// </summary>
	public int touchId = -1;
	public float pressTime;
	public RaycastHit hit;
	public Vector3 cammeraTouchPosition;
	public bool lockCut;

	public MousePress(float time, RaycastHit rayHit, Vector3 ctp)
	{
		pressTime = time;
		hit = rayHit;
		cammeraTouchPosition = ctp;
	}
	
	public MousePress(int tId, float time, RaycastHit rayHit, Vector3 ctp)
	{
		touchId = tId;
		pressTime = time;
		hit = rayHit;
		cammeraTouchPosition = ctp;
	}
}

/// <summary>
/// Holds up to two presses, filling m_left before m_right.
/// </summary>
class PressDirection
{
	MousePress m_left;
	MousePress m_right;

	public bool IsCannPress { get { return m_left == null || m_right == null; } }

	/// <summary>
	/// Returns null without storing anything when both slots are taken.
	/// </summary>
	public MousePress Add(int fingerId, float time, RaycastHit rayHit, Vector3 camTPos)
	{
		MousePress press = new MousePress(fingerId, time, rayHit, camTPos);
		if (m_left == null) {
			m_left = press;
			return press;
		} else if (m_right == null) {
			m_right = press;
			return press;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Matches by touchId with m_left checked first, so if two presses share an id only m_left is
	/// found; Remove by id behaves the same way.
	/// </summary>
	public MousePress Get(int id)
	{
		if (m_left != null && m_left.touchId == id)
			return m_left;
		if (m_right != null && m_right.touchId == id)
			return m_right;

		return null;
	}

	public bool Remove(int id)
	{
		if (m_left != null && m_left.touchId == id) {
			m_left = null;
			return true;
		}
		if (m_right != null && m_right.touchId == id) {
			m_right = null;
			return true;
		}
		return false;
	}

	public bool Remove(MousePress curr)
	{
		if (m_left == curr) {
			m_left = null;
			return true;
		}
		if (m_right == curr) {
			m_right = null;
			return true;
		}
		return false;
	}
}
