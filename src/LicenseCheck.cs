/*
 * Has empty Start and Update, so it does nothing at runtime.
 */
using UnityEngine;

public class LicenseCheck : MonoBehaviour {

	public void Start () {
				
	}
	
	public void Update () {
		
	}
}
