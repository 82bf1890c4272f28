/*
 * Scales its object smoothly toward zero to hide it, or back to the scale saved on the first hide
 * to show it. Update is enabled only while scaling. ShowNoBeam flashes the noray_far child for 0.4
 * seconds and is ignored while that child is already visible.
 */
using UnityEngine;
using System.Collections;

public class GuyBeam : MonoBehaviour
{
	GameObject m_norayFar;
	Vector3 m_endScale;
	Vector3 m_backupScale = Vector3.zero;

	public void HideBeam()
	{
		// The scale is saved only while the backup is zero, so hiding again mid-shrink does not
		// save a shrunken scale.
		if(m_backupScale == Vector3.zero)
			m_backupScale = transform.localScale;
		m_endScale = Vector3.zero;
		enabled = true;
	}

	public void ShowBeam()
	{
		// A ShowBeam before any HideBeam targets zero scale, because the backup is still zero.
		m_endScale = m_backupScale;
		enabled = true;
	}

	public void ShowNoBeam()
	{
		if(m_norayFar.activeSelf)
			return;
		StartCoroutine(NoBeam());
	}

	public void Awake()
	{
		m_norayFar = transform.FindChild("noray_far").gameObject;
		enabled = false;
	}

	public void Update()
	{
		// Eases by a fixed fraction each frame: at 60 fps about 11.7 percent of the remaining gap
		// is covered. It stops within 0.01 of the target.
		transform.localScale = Vector3.Lerp(transform.localScale, m_endScale, Time.deltaTime * 7.0f);
		if((transform.localScale - m_endScale).magnitude <= 0.01)
			enabled = false;
	}

	IEnumerator NoBeam()
	{
		m_norayFar.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		m_norayFar.SetActive(false);
	}
}
