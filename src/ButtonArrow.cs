/*
 * Left and right arrows step a zone strip between evenly spaced stops. Start reads the two arrow
 * children, their renderers, and the spacing between the mover's first two children, then builds
 * one target per child going left from the mover's position. A click moves the zone index and
 * hands the clamped target to MoveObject2, arrows hide at the ends, and the pressed arrow is
 * tinted until the mover reports it has stopped. GoToPositionWait lets callers jump to a zone
 * before Start has built the targets.
 */
using UnityEngine;
using System.Collections;

public class ButtonArrow : MonoBehaviour {
	
	public Color activeArrow = Color.red;
	public GameObject zoneMover;
	
	private GameObject m_arrowLeft;
	private GameObject m_arrowRight;
	private MeshRenderer m_mrLeft;
	private MeshRenderer m_mrRight;
	private bool m_changeMaterial;
	private Color m_oldColorLeft;
	private Color m_oldColorRight;
	private float m_distanceBetweenZones;
	private int m_countZones;
	private int m_currentZone;
	private MoveObject2 m_zoneMoverCom;
	private Vector3[] m_zonePositions;
	private bool m_isZonePosWait; // Это когда позиции еще не загруженны, но есть вывид для перехода куда-то
	
	// Public
	// Инструмент для создания таймера
	public void GoToPositionWait(int zonePosition){
		StartCoroutine(WaitToGo(zonePosition));
	}
	
	// Инициализирует
	public void Start(){
		m_arrowLeft = transform.GetChild(0).gameObject;
		m_arrowRight = transform.GetChild(1).gameObject;
		// Each arrow's renderer sits on its first child's first child; the starting colors are
		// kept for reset.
		m_mrLeft = m_arrowLeft.transform.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>();
		m_mrRight = m_arrowRight.transform.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>();
		m_oldColorLeft = m_mrLeft.material.color;
		m_oldColorRight = m_mrRight.material.color;
		Transform moverTrans = zoneMover.transform;
		m_countZones = moverTrans.GetChildCount(); // Collect count zones
		// Needs at least two zone children; the spacing is the distance between the first two.
		m_distanceBetweenZones = (moverTrans.GetChild(1).position - moverTrans.GetChild(0).position).magnitude;
		m_currentZone = 0; //Current position
		m_zoneMoverCom = zoneMover.GetComponent<MoveObject2>(); // get move component
		m_zonePositions = new Vector3[m_countZones]; // make array
		for (int i=0; i < m_countZones; i++){
			// E.g. mover at x=0 with spacing 10: zone 2 targets x=-20, so moving right through the
			// zones shifts the strip left.
			m_zonePositions[i] = zoneMover.transform.position + 
				Vector3.left * (m_distanceBetweenZones * i); // set awesome position			
		}
		
		m_isZonePosWait = true;
	}
	
	// For mouse input
	public void Update(){
		if ( Input.GetMouseButtonDown(0)){
			Camera caCom = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			Ray r = caCom.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r.origin, r.direction, out hit, ButtonSimple.RAY_DISTANCE)) {
				Collider col = hit.collider;
				// Clicks are ignored while the mover is still travelling.
				if (m_zoneMoverCom.IsStop && (col == m_arrowLeft.collider)){
					m_currentZone--;
					GoToPosition = m_currentZone;
					
					// With 4 zones, stepping left from 3 to 2 brings the right arrow back.
					if (m_currentZone == m_countZones-2){
						m_arrowRight.SetActive(true);
					}
					if (m_currentZone <= 0){
						m_arrowLeft.SetActive(false);
					}
					
					// Сделать надпись красной, а когда будет в позиции, выйти
					m_mrLeft.material.color = activeArrow;
					m_changeMaterial = true;
					
					// Add sound
					if (audio && SoundCheck.Enabled){
						audio.volume = SoundCheck.Volume;
						audio.Play();
					}
				}
				if (m_zoneMoverCom.IsStop && (col == m_arrowRight.collider)){
					m_currentZone++;
					GoToPosition = m_currentZone;
					
					if (m_currentZone == 1){
						m_arrowLeft.SetActive(true);
					}
					if (m_currentZone >= m_countZones-1){
						m_arrowRight.SetActive(false);
					}
					
					// Сделать надпись красной, а когда будет в позиции, выйти
					m_mrRight.material.color = activeArrow;
					m_changeMaterial = true;
					
					// Add sound
					if (audio && SoundCheck.Enabled){
						audio.volume = SoundCheck.Volume;
						audio.Play();
					}
				}
			}
		}
		// Colors are restored on any frame the mover is stopped after a press.
		if (m_changeMaterial && m_zoneMoverCom.IsStop){ // have flip
			m_mrLeft.material.color = m_oldColorLeft;
			m_mrRight.material.color = m_oldColorRight;
		}
	}
	
	private int GoToPosition{
		set{
			// Clamps to 0 through length-1, so an out-of-range index goes to the nearest end.
			if (value < 0){
				value = 0;
			}else if (value >= m_zonePositions.Length){
				value = m_zonePositions.Length-1;
			}
			
			m_zoneMoverCom.TargetPos = m_zonePositions[value];
		}
	}
	
	private IEnumerator WaitToGo(int zonePosition){
		// Polls twice a second until Start has filled the targets.
		while(!m_isZonePosWait){
			yield return new WaitForSeconds(0.5f);
		}
		GoToPosition = m_currentZone = zonePosition;
		
		if (m_currentZone >= 1){
			m_arrowLeft.SetActive(true);
		}
		if (m_currentZone >= m_countZones-1){
			m_arrowRight.SetActive(false);
		}
	}
}
