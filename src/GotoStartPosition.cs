/*
 * Moves the disc engine's transform in a straight line to position at speed units per second, with
 * the engine disabled. On arrival it snaps to position, disables itself and enables the looper.
 */
using UnityEngine;

public class GotoStartPosition : MonoBehaviour
{
	public float speed = 2.0f;
	public Vector3 position;
	public LoopMove looper;
	public EnemyDiscEngine discEngine;

	Transform m_transform;
	Vector3 m_direction;

	public void OnEnable()
	{
		discEngine.enabled = false;
		m_transform = discEngine.transform;
		// The direction is fixed when the component is enabled. If the transform is already at
		// position, the direction is zero, the dot product is 0, and the move ends on the first
		// Update.
		m_direction = (position - m_transform.position).normalized;
	}

	public void Start()
	{
	}

	public void Update()
	{
		m_transform.Translate(m_direction * speed * Time.deltaTime, Space.World);
		// Stops once a step reaches or passes position, and lands on it.
		if(Vector3.Dot(position - m_transform.position, m_direction) < 0.01f)
		{
			m_transform.position = position;
			enabled = false;
			looper.enabled = true;
		}
	}
}
