using UnityEngine;

/// <summary>
/// Moves its object smoothly to TargetPos; IsStop is false from the moment a target is set until
/// the object arrives.
/// </summary>
public class MoveObject2 : MonoBehaviour
{
	public float speed = 3.0f;

	private Vector3 m_targetPos;
	private bool m_isStop = true;

	public Vector3 TargetPos
	{
		set
		{
			m_targetPos = value;
			m_isStop = false;
		}
	}

	public bool IsStop
	{
		get { return m_isStop; }
	}

	public void Update()
	{
		if (m_isStop)
			return;

		transform.position = Vector3.Lerp(transform.position, m_targetPos, Time.deltaTime * speed);
		if ((transform.position - m_targetPos).magnitude < 0.01f)
		{
			transform.position = m_targetPos;
			m_isStop = true;
		}
	}
}
