using UnityEngine;

/// <summary>
/// The disc enemy's own motion: toward the guy at speed in the XY plane, still while there is no
/// guy. LoopMove and GotoStartPosition switch it off while they drive the disc.
/// </summary>
public class EnemyDiscEngine : MonoBehaviour
{
	public float speed = 1.0f;

	private Transform m_guy;

	public void Update()
	{
		if (m_guy == null)
		{
			GameObject guy = GameObject.FindWithTag(Tags.guy);
			if (guy == null)
				return;
			m_guy = guy.transform;
		}

		Vector3 toGuy = m_guy.position - transform.position;
		toGuy.z = 0;
		float step = speed * Time.deltaTime;
		// The last step lands on the guy instead of passing him.
		transform.position += toGuy.magnitude > step ? toGuy.normalized * step : toGuy;
	}
}
