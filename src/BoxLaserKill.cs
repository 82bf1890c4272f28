/*
 * Destroys this box, optionally leaving an explosion for 7 s, once takeAllEnery has been called
 * for timeToKill seconds with no gap of a full second.
 */
using UnityEngine;

public class BoxLaserKill : MonoBehaviour {
	
	// Взрывается...
	public GameObject explodeObject;
	public float timeToKill = 2f;
	// Текущее время до поражения
	private float m_currentKillTime;
	
	public void Start(){
		BeginningKillTime();
	}
	
	// Вызывается когда збирает энергию
	public void takeAllEnery(){
		CancelInvoke("BeginningKillTime");
		// Вычитает время и если таймер стал 0 убивает
		if ((m_currentKillTime -= Time.deltaTime) <= 0){
			if (explodeObject != null){ // если есть взрыв, то взорвать его.
				GameObject explosion = Instantiate(explodeObject, transform.position, transform.rotation) as GameObject;
				explosion.SetActive(true);
        		Destroy(explosion,7);
			}
			Destroy(gameObject);
		}else{
			// Each call cancels the pending refill, so this fires and restores the timer only if
			// calls stop for a second.
			Invoke("BeginningKillTime", 1); // если проходит 1 сек, то таймер отстанал
		}
	}
	
	private void BeginningKillTime(){
		m_currentKillTime = timeToKill;
	}
}
