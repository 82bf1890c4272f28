// A stand-in for the Unity engine: raycasts against box colliders and plain rigidbody motion.
// There is no collision detection; the host sends trigger and collision messages itself.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotation = 112
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		Vector3 m_velocity;
		bool m_sleeping;
		public float mass = 1;
		public float drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; m_sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force = force / mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force = force * Time.fixedDeltaTime;
			velocity = m_velocity + force;
		}
		/// <summary>
		/// The position is ignored here, so no torque is applied, unlike Unity, which also turns
		/// the body when the force is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
		/// <summary>Falls off linearly to nothing at radius.</summary>
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
		{
			Vector3 d = position - explosionPosition;
			if (d.magnitude < radius) AddForce(d.normalized * (force * (1 - d.magnitude / radius)));
		}
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion q) { rotation = q; }
		public void Sleep() { m_velocity = Vector3.zero; m_sleeping = true; }
		public void WakeUp() { m_sleeping = false; }
		public bool IsSleeping() { return m_sleeping; }

		internal void Step(float dt)
		{
			if (isKinematic || m_sleeping) return;
			Vector3 v = (m_velocity + Physics.gravity * dt) * Mathf.Clamp01(1 - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			m_velocity = v;
			position = position + v * dt;
		}
	}

	/// <summary>Keeps its body at the offset from the connected body that it had when joined.</summary>
	[RequireComponent(typeof(Rigidbody))]
	public class FixedJoint : Component
	{
		Rigidbody m_connected;
		Vector3 m_offset;
		public Rigidbody connectedBody
		{
			get { return m_connected; }
			set { m_connected = value; if (value) m_offset = transform.position - value.position; }
		}
		/// <summary>
		/// Only the position follows the connected body here, while Unity's fixed joint also holds
		/// the relative rotation.
		/// </summary>
		internal void Step() { if (m_connected) transform.position = m_connected.position + m_offset; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.rigidbody; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
	}

	/// <summary>Made by the host when it reports a contact, as the engine would.</summary>
	public class Collision
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.PositiveInfinity); }

		/// <summary>The nearest active box collider along the ray; one holding the origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			direction = direction.normalized;
			bool found = false;
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>())
			{
				Matrix4x4 toLocal = box.transform.localToWorldMatrix.inverse;
				Vector3 o = toLocal.MultiplyPoint(origin);
				Vector3 d = toLocal.MultiplyPoint(origin + direction) - o;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float ci = i == 0 ? box.center.x : i == 1 ? box.center.y : box.center.z;
					float hs = Math.Abs(i == 0 ? box.size.x : i == 1 ? box.size.y : box.size.z) * 0.5f;
					if (Math.Abs(di) < 1e-9f) { miss = oi < ci - hs || oi > ci + hs; continue; }
					float t1 = (ci - hs - oi) / di, t2 = (ci + hs - oi) / di;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
				}
				if (miss || axis < 0 || enter > exit || enter < 0 || enter > maxDistance || (found && enter >= hit.distance)) continue;
				Vector3 n = Vector3.zero;
				float dAxis = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				if (axis == 0) n.x = -Math.Sign(dAxis); else if (axis == 1) n.y = -Math.Sign(dAxis); else n.z = -Math.Sign(dAxis);
				found = true;
				hit = new RaycastHit { point = origin + direction * enter, normal = (box.transform.rotation * n).normalized, distance = enter, collider = box };
			}
			return found;
		}
	}
}
