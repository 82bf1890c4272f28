/*
 * While enabled, gravity points up with gravityStrong magnitude; disabling points it down with the
 * same magnitude. Every rigidbody is woken so sleeping ones respond to the change.
 */
using UnityEngine;

public class GravityChange : MonoBehaviour
{
	public float gravityStrong = 18.0f;

	public void OnEnable()
	{
		Physics.gravity = Vector3.up * gravityStrong;
		Rigidbody[] rbs = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
		for(int i = 0; i < rbs.Length; i ++)
			rbs[i].WakeUp();
	}

	public void OnDisable()
	{
		Physics.gravity = Vector3.down * gravityStrong;
		Rigidbody[] rbs = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
		for(int i = 0; i < rbs.Length; i ++)
			rbs[i].WakeUp();
	}
}
