/*
 * Drives a shot each physics step along its stored rotation at speed: straight bullets keep
 * rotation frozen, missiles turn toward the object tagged guy, and bounce shots reflect off
 * surfaces until liveTime ends. When a shot ends it sends "Shot" to its throwGate, so the gate
 * fires again.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	
	public enum Type{
		missle, bullet, bounce
	}
	
	public GameObject throwGate; // gate that throuing me
	public Type type = Type.bullet;
	
	public float speed = 2f;
	public float speedRot = 1.2f;
	public float liveTime = 5f;
	public GameObject explode;
	public GameObject hitParticle;
	
	private Transform m_tme; // me, is transform me
	private Rigidbody m_rme; // me, is rigidbody me
	private Transform m_guy;
	private float m_noCollideTime;
	private float m_noAttackTime;
	private bool m_isDestroy;
	private Quaternion m_currentRotation;
	
	public void OnDrawGizmos(){
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, 0.15f);
	}
	
	public void Start(){
		m_tme = transform;
		m_rme = rigidbody;
		m_currentRotation = m_tme.rotation;
		// For 0.35 s the shot ignores hits other than the guy, and for 0.2 s a missile doesn't
		// steer.
		m_noCollideTime = 0.35f;
		m_noAttackTime = 0.2f;
		
		GameObject guyGo = GameObject.FindWithTag(Tags.guy);
		if (guyGo != null){
			m_guy = guyGo.transform;
		}
		
		if (type == Type.bullet){
			m_rme.constraints = m_rme.constraints | RigidbodyConstraints.FreezeRotation;
		}
	}
	
	public void FixedUpdate(){
		if (m_noCollideTime > 0){ // Если не касается никого, то снижает
			m_noCollideTime -= Time.deltaTime;
		}
		if (m_noAttackTime > 0){ // Если не касается никого, то снижает
			m_noAttackTime -= Time.deltaTime;
		}
		if ((type == Type.missle) &&  (m_noAttackTime <= 0)){
			if (m_guy != null){
				m_currentRotation = m_tme.rotation;
				// Each step covers the fraction deltaTime*speedRot*2 of the turn toward pointing
				// its right axis at the guy; velocity uses the heading read before this turn.
				m_tme.rotation = Quaternion.Lerp(
					m_currentRotation, Quaternion.FromToRotation(
						Vector3.right, m_guy.position - m_tme.position), Time.deltaTime * speedRot * 2);
			}else{
				m_rme.constraints = m_rme.constraints | RigidbodyConstraints.FreezeRotation;
			}
		}
		
		if (type == Type.bounce){
			liveTime -= Time.deltaTime;
			if (liveTime <= 0){
				DestroyMe();
				return;
			}
		}
		// Velocity is reset every step, so physics can't change its speed or direction for longer
		// than one step.
		Vector3 velocity = m_currentRotation * Vector3.right * speed; 
		m_rme.velocity = velocity; // Move Me
	}
	
	public void OnCollisionEnter(Collision c){
		if (m_isDestroy) return; // If object destroy
		string colliderTag = c.gameObject.tag;
		// && binds before ||: during the grace time only the guy counts, and guy_parts never
		// count.
		if ((m_noCollideTime > 0) && (colliderTag != Tags.guy) ||  // If touch not guy
				colliderTag == Tags.guy_parts){ // or touch guy parts
			return; // Not collide
		}
		
		// Bask offset
		if (type == Type.bounce){
			ContactPoint[] contacts = c.contacts;
			// Averages the first and last contact normals; the tangent is normal x forward, and
			// reflecting across it flips the motion, e.g. relative velocity (-1,1,0) on normal
			// (0,1,0) gives tangent (1,0,0) and heading (1,1,0).
			Vector3 concLerp = Vector3.Lerp(contacts[0].normal,contacts[contacts.Length-1].normal , 0.5f);
			Vector3 velocityIn = c.relativeVelocity.normalized;
			Vector3 right = Vector3.Cross(concLerp, Vector3.forward).normalized;
			Vector3 newVeloc = Vector3.Reflect(velocityIn,right).normalized;
			
			string ctag = c.gameObject.tag;
			
			m_rme.Sleep();
			m_currentRotation = Quaternion.FromToRotation(Vector3.right, newVeloc);
			m_rme.rotation = m_currentRotation;
			
			// Keeps the same surface from counting again right after the bounce.
			m_noCollideTime = 0.15f;
			
			if ((ctag == Tags.guy) || (ctag == Tags.enemy_friendly) || (ctag == Tags.box_laser_kill)){
				DestroyMe();
			}else if (hitParticle != null){ // le particle
				GameObject particle = Instantiate(hitParticle, m_tme.position, Quaternion.identity) 
					as GameObject;
				particle.SetActive(true);
				Destroy(particle, 2);
			}
			
		}else{
			if ((m_tme != null) && (c.gameObject.tag == Tags.guy)){
				// Pushes the guy along the direction from bullet to guy with force 2.
				c.gameObject.GetComponent<GuyHits>().HitForce((c.transform.position-m_tme.position).normalized, 2);
			}
			DestroyMe();
		}
	}
	
	private void DestroyMe(){
		// Several collisions can arrive before removal; the flag stops a second Shot message to
		// the gate.
		if (m_isDestroy) return; // If already destroy
		
		throwGate.SendMessage("Shot");
		
		if ((explode != null) && (m_tme != null)){
			GameObject explosion = Instantiate(explode, m_tme.position, Quaternion.identity) as GameObject;
			explosion.SetActive(true);
			Destroy(explosion,2);
		}
		
		m_isDestroy = true;
        Destroy(gameObject);
	}
}
