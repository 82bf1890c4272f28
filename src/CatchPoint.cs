/*
 * Handles one end of the player's beam. Throw raycasts from the guy, rejects hits beyond range or
 * on excluded tags, spawns a catch point at the hit and docks it there. Each physics step,
 * CheckBreake periodically raycasts along the line to re-anchor the point on whatever crosses it
 * or to drop the point. Snap then pulls the guy back like a rope of length m_distance, tints the
 * line as it stretches, and asks the guy to remove the point when the line stays too short or is
 * stretched too far. LateUpdate draws the line from the hand and grows it in over time.
 */
using UnityEngine;

public class CatchPoint : MonoBehaviour
{
	public static readonly float SHOW_TIME_SPEED = 6.5f;
	public static readonly float TIME_UPDATE_BREAK = 0.1f;
	public static readonly float COLLID_R = 0.15f;
	
	public static readonly float TO_LONG_RAY = 1.5f;
	
	public static readonly Color COLOR = new Color(1.0f, 0, 0, 1.0f);
	
	public GameObject fx_sharks;
	public GameObject fx_lineBroken;
	
	private GameObject m_yellowConnect;
	
	private Dock m_dock;
	
	private GuyHands m_hand;
	
	private GameObject m_gobject;
	private Transform m_tme;
	private Transform m_tobject;
	private Rigidbody m_robject;
	/// <summary>
	/// Rope length: the distance at attach time multiplied by a scale, never less than 2.5.
	/// </summary>
	private float m_distance;
	
	/// <summary>
	/// Maximum beam range, taken from Throw; it also sets the overstretch and tint limits in Snap.
	/// </summary>
	private float m_beamDistance = 10.0f;
	
	private float m_tikCheckBreake;
	
	/// <summary>
	/// Time spent with the guy closer than 1.5 to the point; it resets as soon as the guy moves
	/// out.
	/// </summary>
	private float m_beamSmollDistanceTime;
	
	private LineRenderer m_lineR;
	/// <summary>
	/// Line endpoints as last drawn, reused by ShowDestroyLine for the broken-line effect.
	/// </summary>
	private Vector3 m_lineRPointA;
	private Vector3 m_lineRPointB;
	
	/// <summary>
	/// Fraction from 0 to 1 of the line drawn so far, measured from the hand.
	/// </summary>
	private float m_showLineTime;
	private GameObject m_showSharks;
	
	public void Start()
	{
		m_showLineTime = 0.0f;
		m_showSharks = null;
	}
	
	public void OnDestroy()
	{
		if(m_showSharks != null) {
			Destroy(m_showSharks);
		}
		
		if(m_hand != null) {
			m_hand.beam = null;
		}
	}
	
	public void FixedUpdate()
	{
		if(m_gobject == null) {
			return;
		}
		
		CheckBreake();
		Snap();
	}
	
	public void LateUpdate()
	{
		DrawElectricalPath();
	}
	
	private void YellowDisconnect() 
	{
		if(m_yellowConnect != null) {
			m_yellowConnect.SendMessage ("Disconnect", this);
			m_yellowConnect = null;
		}
	}
	
	private void SetYellowConnect(RaycastHit hit)
	{
		if(hit.collider.tag == Tags.yello_wall) {
			m_yellowConnect = hit.collider.gameObject;
			hit.collider.GetComponent<ShortGripWallRoot>().Connect(hit.point, this);
		}
	}
	
	public float Distance {
		set {
			if(m_tobject == null || m_tme == null) {
				return;
			}
			
			// Works the same way as CalculateDistance, with value as the scale.
			m_distance = (m_tobject.position - m_tme.position).magnitude * value;
			
			if(m_distance < 2.5f) {
				m_distance = 2.5f;
			}
		}
	}
	
	public static GameObject Throw(Vector3 direction, Guy guy, GameObject catchPointInst, float valBeamDistance)
	{
		RaycastHit hit;
		Ray ray = new Ray(guy.transform.position, direction);
		
		if(Physics.Raycast(ray, out hit))
		{
			// The range is checked against the actual hit, so a surface beyond valBeamDistance
			// yields no point at all.
			if((hit.point - guy.transform.position).magnitude > valBeamDistance) {
			    return null;
			}
			
			string tag = hit.collider.tag;
			if(tag == Tags.saw || tag == Tags.finish_level 
			 || tag == Tags.bullet
			 || tag == Tags.no_connect_wall || tag == Tags.fan || tag == Tags.not_shoot_wall) {
				return null;
			}
			
			GameObject nCatchPoint = Instantiate(catchPointInst, hit.point, Quaternion.identity) as GameObject;
			CatchPoint cp = nCatchPoint.GetComponent<CatchPoint>();
			// The new point already knows its guy, range and dock before it is passed to the
			// generator, yellow-wall and enemy receivers below.
			cp.SetConnectToBody(guy.gameObject, valBeamDistance, new Dock(hit.transform, hit.point, nCatchPoint.transform));
			
			if(tag == Tags.generator) {
				hit.collider.SendMessage ("TurnOn", cp);
			}
			
			if(tag == Tags.yello_wall) {
				cp.m_yellowConnect = hit.collider.gameObject;
				hit.collider.GetComponent<ShortGripWallRoot>().Connect(hit.point, cp);
			}
			
			if(tag == Tags.enemy_friendly || tag == Tags.enemy || tag == Tags.enemy_spider || tag == Tags.enemy_disc) {
				hit.collider.SendMessage("HitMe", cp);
			}
			
			return nCatchPoint;
		}
		
		return null;
	}
	
	public void TakeHand(GuyHands g)
	{
		m_hand = g;
	}
	
	public void CalculateDistance(float scale)
	{
		if(m_tobject == null || m_tme == null) {
			return;
		}
			
		m_distance = (m_tobject.position - m_tme.position).magnitude * scale;
			
		if(m_distance < 2.5f) {
			m_distance = 2.5f;
		}
	}
	
	private void Snap()
	{
		Vector3 moveVec = Vector3.zero;
		
		Vector3 toVector = m_tobject.position - m_tme.position;
		float distIn = toVector.magnitude;
		
		Transform parent = m_tme.parent;
		
		// For example, if the guy stays within 1.5 of the point for more than 1.15 s in a row, the
		// guy is asked to remove this point.
		if(distIn < 1.5f) {
			m_beamSmollDistanceTime += Time.deltaTime;
			
			if(m_beamSmollDistanceTime > 1.15f) {
				GameObject.FindWithTag (Tags.guy).SendMessage ("RemoveCathPoint", this);
				return;
			}
		}
		else {
			m_beamSmollDistanceTime = 0.0f;
		}
		
		// With m_beamDistance 10, the point is dropped once the guy is more than 11.5 away.
		if(distIn - m_beamDistance > TO_LONG_RAY) {
			GameObject.FindWithTag (Tags.guy).SendMessage ("RemoveCathPoint", this);
			return;
		}
		
		// Tint ramp: with m_beamDistance 10, tinting starts beyond 8. At 10 the factor is 2*1.2/4
		// = 0.6, and full red is reached at about 11.33, since Lerp clamps above 1.
		if(distIn > m_beamDistance - 2.0f) {
			float val = m_beamDistance - 2.0f;
			float sc = distIn - val;
			Color lerpColor = Color.Lerp(Color.white, COLOR, sc * 1.2f / (m_beamDistance + 2.0f - val));
			
			if(m_lineR != null) {
				m_lineR.SetColors(lerpColor, lerpColor);
			}
		}
		else if(m_lineR != null) {
			m_lineR.SetColors(Color.white, Color.white);
		}
		
		// Past the rope length, this applies a velocity change toward the point of 2 per unit of
		// overshoot, plus a change removing 15% of the velocity along the line. For example, 1
		// unit of overshoot with no velocity gives a change of 2.
		if(distIn > m_distance) {
			float dfs = (m_distance - distIn) * 2.0f;
			
			Vector3 vp = Vector3.Project(m_robject.velocity, toVector.normalized) * -0.15f;
			
			moveVec = vp + toVector.normalized * dfs;
			m_robject.AddForce(moveVec, ForceMode.VelocityChange);
		}
		
		// When the point is parented to a body with a rigidbody, that body gets a constant force
		// of 6 along the direction from the point to the body's origin.
		if(parent != null) {
			Rigidbody rigid = parent.rigidbody;
			if(rigid != null) {
				rigid.AddForce((parent.position - m_tme.position).normalized * 6.0f);
			}
		}
		
		// For a welded dock, once the line passes 80% of the rope length, the joined body is
		// pulled toward the guy with force 35, applied at the point.
		if(m_dock != null && m_dock.fJoint != null) {
			Vector3 vect = (m_tobject.position - m_tme.position).normalized * 35.0f;
			
			if(distIn > m_distance * 0.8f) {
				m_dock.fJoint.connectedBody.AddForceAtPosition(vect, m_tme.position, ForceMode.Force);
			}
		}
	}
	
	private void SetConnectToBody(GameObject val, float distance, Dock dock)
	{
		m_gobject = val;
		m_tobject = m_gobject.transform;
		m_robject = m_gobject.rigidbody;
		
		m_beamDistance = distance;
		
		m_dock = dock;
		// m_tme must be set before CalculateDistance, which returns early while either transform
		// is null.
		m_tme = transform;
		
		CalculateDistance(1.0f);
	}
	
	/// <summary>
	/// Returns true and removes this point when the segment from the guy to the point crosses the
	/// segment from p1 to p2 in the XY plane.
	/// </summary>
	public bool Cut(Vector3 p1, Vector3 p2)
	{
		if(m_tobject == null || m_tme == null) {
			return false;
		}
		
		Vector3 vStart = m_tobject.position;
		Vector3 vEnd = m_tme.position;
		if(FasterLineSegmentIntersection(vStart, vEnd, p1, p2)) {
			m_gobject.SendMessage("RemoveCathPoint", this);
			Destroy (gameObject);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Converting to Vector2 drops z. Alpha and beta are the fractions along each segment, and each
	/// must lie in 0..1; this is checked against the denominator's sign to avoid dividing. A zero
	/// denominator, meaning parallel segments, counts as no crossing. For example, (0,0)-(2,2)
	/// against (0,2)-(2,0) gives -4/-8 for both, which is 0.5, so they cross.
	/// </summary>
	public static bool FasterLineSegmentIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
		Vector2 a = p2 - p1;
		Vector2 b = p3 - p4;
		Vector2 c = p1 - p3;
		
		float alphaNumerator = b.y * c.x - b.x * c.y;
		float alphaDenominator = a.y * b.x - a.x * b.y;
		float betaNumerator = a.x * c.y - a.y * c.x;
		float betaDenominator = a.y * b.x - a.x * b.y;
		
		bool doIntersect = true;
	
		if (alphaDenominator == 0 || betaDenominator == 0) {
			doIntersect = false;
		} 
		else {
			if (alphaDenominator > 0) {
				if (alphaNumerator < 0 || alphaNumerator > alphaDenominator) {
					doIntersect = false;
				}
			} 
			else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator) {
				doIntersect = false;
			}
	
			if (doIntersect && betaDenominator > 0) {
				if (betaNumerator < 0 || betaNumerator > betaDenominator) {
					doIntersect = false;
				}
			} 
			else if (betaNumerator > 0 || betaNumerator < betaDenominator) {
		    	doIntersect = false;
		  	}
		}
		
		return doIntersect;
	}
	
	/// <summary>
	/// Every 0.1 s it casts from the guy toward the point. Only if nothing is hit within range does
	/// it cast back from the point toward the guy.
	/// </summary>
	private void CheckBreake()
	{
		m_tikCheckBreake += Time.deltaTime;
		if(m_tikCheckBreake >= TIME_UPDATE_BREAK) {
			m_tikCheckBreake = 0.0f;
			
			if(!CheckBreak (m_tobject.position, m_tme.position)) {
				CheckBreak(m_tme.position, m_tobject.position);
			}
		}
	}
	
	private bool CheckBreak(Vector3 vMe, Vector3 vTo, bool part = false)
	{
		Vector3 vRay = (vTo - vMe).normalized;
		
		RaycastHit hit;
		// part defaults to false, so the ray reaches 0.9 of the rope length.
		if(Physics.Raycast(vMe, vRay, out hit, m_distance * (part ? 0.8f : 0.9f))) {
			string tag = hit.collider.tag;
			// The line passes these tags unchanged.
			if(tag == Tags.guy || tag == Tags.catch_point
				|| tag == Tags.bullet || tag == Tags.fan || tag == Tags.finish_level) {
				return true;
			}
			
			// These tags cut the line: the guy is asked to remove the point and the broken-line
			// effect is shown.
			if(tag == Tags.saw || tag == Tags.not_shoot_wall || tag == Tags.no_connect_wall || tag == Tags.enemy) {
				m_gobject.SendMessage("RemoveCathPoint", this);
				ShowDestroyLine();
				return true;
			}
			
			if(tag == Tags.enemy_friendly || tag == Tags.enemy_spider || tag == Tags.enemy_disc) {
				hit.collider.SendMessage("HitMe", this);
			}
			
			// Re-anchors the point 0.1 back along the ray from the hit so it sits just off the
			// surface. The rope is set to 0.95 of the new distance, any weld is dropped, and the
			// point is docked to the hit object.
			vRay *= -0.1f;
			SetNewPosition(hit.point + vRay);
			
			DestroyJoint();
			
			m_dock = new Dock(hit.transform, hit.point + vRay, transform);
			
			if(tag == Tags.generator) {
				hit.collider.SendMessage ("TurnOn", this);
			}
			
			// The yellow-wall link is switched only when the new hit is a different object from
			// the current one.
			if(hit.collider.gameObject != m_yellowConnect) {
				YellowDisconnect();
				SetYellowConnect(hit);
			}
			
			return true;
		}
		
		return false;
	}
	
	private void SetNewPosition(Vector3 val)
	{
		m_tme.position = val;
		CalculateDistance(0.95f);
	}
	
	/// <summary>
	/// Only welded docks are affected. The joint is detached, the docked object's fx child is
	/// hidden, and the joint and this object's rigidbody are removed at once, before the new Dock
	/// is built.
	/// </summary>
	private void DestroyJoint()
	{
		if(m_dock != null && m_dock.fJoint != null) {
			Transform tr = m_dock.thing.FindChild ("fx");
			m_dock.fJoint.connectedBody = null;
			if(tr != null) {
				tr.gameObject.SetActive(false);
			}
			DestroyImmediate(m_dock.fJoint);
			DestroyImmediate (rigidbody);
		}
	}
	
	public void ShowDestroyLine()
	{
		// Spawns the broken-line effect along the endpoints last drawn and ends any yellow-wall
		// link.
		if(fx_lineBroken != null && this != null && gameObject != null) {
			GameObject burn = Instantiate(fx_lineBroken, transform.position, Quaternion.identity) as GameObject;
			burn.SetActive(true);
			LineBroken lb = burn.GetComponent<LineBroken>();
			lb.beginPosition = m_lineRPointA;
			lb.endPosition = m_lineRPointB;
				
			LineRenderer lr = burn.GetComponent<LineRenderer>();
			lr.SetPosition(0, m_lineRPointA);
			lr.SetPosition(1, m_lineRPointB);
				
			YellowDisconnect();
		}
	}
	
	private void DrawElectricalPath()
	{
		if(m_lineR == null) {
			m_lineR = GetComponent<LineRenderer>();
		}
		
		if(m_tme != null && m_tobject != null && m_hand != null) {
			// At SHOW_TIME_SPEED 6.5, the line reaches full length after about 0.15 s. After that,
			// the sparks effect is spawned once and parented to this point.
			if(m_showLineTime < 1.0f) {
				m_showLineTime += Time.deltaTime * SHOW_TIME_SPEED;
			}
			else if(m_showSharks == null && fx_sharks != null) {
				m_showSharks = Instantiate(fx_sharks, m_tme.position, Quaternion.identity) as GameObject;
				m_showSharks.transform.parent = transform;
				m_showSharks.SetActive(true);
			}
			
			Vector3 a = m_hand.GetPosition;
			
			// Point A slides from the hand toward the catch point as m_showLineTime grows; Lerp
			// clamps any overshoot past 1.
			m_lineR.SetPosition(0, m_lineRPointA = Vector3.Lerp(a, m_tme.position, m_showLineTime));
			m_lineR.SetPosition(1, m_lineRPointB = a);
		}
	}
}

/// <summary>
/// Anchors a catch point to a hit transform. A hit on any object not tagged moving_physic_obj makes
/// the point a child of it, so it moves with that object. A hit on a moving_physic_obj welds the
/// point with a FixedJoint, limits the point's rigidbody to XY movement and Z rotation, and shows
/// the object's fx child.
/// </summary>
class Dock
{
	public Transform thing;
	public Vector3 dPosition;
	public FixedJoint fJoint;
	
	public Dock(Transform t, Vector3 v, Transform me)
	{
		thing = t;
		// Offset from the hit object's origin to the hit point.
		dPosition = v - t.position;
		
		if(t.tag != Tags.moving_physic_obj) {
			me.parent = t;
		}
		else {
			fJoint = me.gameObject.AddComponent (typeof(FixedJoint)) as FixedJoint;
			fJoint.connectedBody = t.rigidbody;
			
			if(me.rigidbody) {
				me.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ
											| RigidbodyConstraints.FreezeRotationX
											| RigidbodyConstraints.FreezeRotationY;
			}
			
			Transform tr = t.FindChild ("fx");
			if(tr != null) {
				tr.gameObject.SetActive(true);
			}
		}
	}
}
