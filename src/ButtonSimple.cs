/*
 * Base click button: on a left click it casts a ray from the main camera and, if the ray hits this
 * collider, plays its sound and runs Blink, which raises eventAction for the handlers subclasses
 * add.
 */
using UnityEngine;
using System.Collections;

public class ButtonSimple : MonoBehaviour {
	
	public static readonly float RAY_DISTANCE = 40f;
	
	public delegate void EventAction();
	
	private bool m_buttonLocked;
	public event EventAction eventAction;
	
	// For mouse input
	public void Update(){
		// The lock stops a second click from starting another Blink before the first finishes.
		if ( Input.GetMouseButtonDown(0) && !m_buttonLocked) {
			Camera caCom = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			Ray r = caCom.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r.origin, r.direction, out hit, RAY_DISTANCE)) {
				if (hit.collider == collider){
					StartCoroutine(Blink());
					
					// Add sound
					if (audio && SoundCheck.Enabled){
						audio.volume = SoundCheck.Volume;
						audio.Play();
					}
				}
			}
		}
	}
	
	protected bool ButtonLocked { get { return m_buttonLocked; } set { m_buttonLocked = value; } }

    protected virtual IEnumerator Blink ()
    {
		ButtonLocked = true;
		// Waits one frame before acting.
		yield return 0;
		Action();
		ButtonLocked = false;
	}
	
	protected virtual void Action (){
		if (eventAction != null){
			eventAction.Invoke();
		}
	}
}
