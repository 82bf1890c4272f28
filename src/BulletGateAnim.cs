/*
 * AnimationStop forwards a Throw message to the parent, starting that gate's delayed bullet.
 */
using UnityEngine;

public class BulletGateAnim : MonoBehaviour {
	
	public void AnimationStop(){
		if (transform.parent != null){
			transform.parent.SendMessage("Throw");
		}
	}
}
