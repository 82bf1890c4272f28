/*
 * Works like a pressure plate. Objects carrying any of five tags that stay in the trigger are
 * gathered each physics step, and LateUpdate compares that set with the plate's current state. It
 * applies Generator's on/off action mapping to its actives at once, with no delay. With isSwitcher
 * false it never turns off once it is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneratorTrigger : MonoBehaviour
{
	public bool isSwitcher;
	public Generator.ActiveObject[] actives;
	
	GameObject showOn;
	GameObject showOff;

	bool somethingInside;
	/// <summary>
	/// OnTriggerStay resets this to 0.2 seconds whenever the list is non-empty, so the plate turns
	/// off only after 0.2 seconds of empty frames.
	/// </summary>
	float insideTimerCount;
	LinkedList <GameObject> insideObjects = new LinkedList <GameObject> ();

	public void Start()
	{
		showOn = transform.FindChild("on").gameObject;
		showOff = transform.FindChild("off").gameObject;
		somethingInside = false;

		insideTimerCount = 0.0f;
		insideObjects.Clear();
	}

	public void LateUpdate()
	{
		int c = insideObjects.Count;
		if(!somethingInside && c > 0)
			swichOn();
		else if(somethingInside && c <= 0 && isSwitcher)
		{
			if((insideTimerCount -= Time.deltaTime) <= 0)
				swichOff();
		}

		// The list is rebuilt each frame: it is cleared here and refilled by OnTriggerStay. A
		// frame with no physics step sees an empty list, and the timer keeps the plate on through
		// such frames.
		insideObjects.Clear();
	}

	public void OnTriggerStay(Collider c)
	{
		if(c.tag == Tags.guy 
		   || c.tag == Tags.enemy_friendly 
		   || c.tag == Tags.moving_physic_obj
		   || c.tag == Tags.enemy 
		   || c.tag == Tags.box_laser_kill)
		{
			// Each game object is kept once, even if several of its colliders report.
			if(insideObjects.Find(c.gameObject) == null)
				insideObjects.AddFirst(c.gameObject);
		}

		// The timer resets whenever the list is non-empty, even when the reporting collider has
		// none of the listed tags.
		if(insideObjects.Count > 0)
			insideTimerCount = 0.2f;
	}

	void swichOn()
	{
		showOn.SetActive(true);
		showOff.SetActive(false);
		somethingInside = true;
		foreach(Generator.ActiveObject ao in actives)
		{	
			switch(ao.aciton)
			{
			case Generator.ActionType.script:
				ao.thing.GetComponent<MonoBehaviour>().enabled = ao.isOFF;
				ao.thing.SendMessage("OnUnactive", SendMessageOptions.DontRequireReceiver);
				break;
			case Generator.ActionType.gameObject:
				ao.thing.SetActive(ao.isOFF);
				break;
			case Generator.ActionType.animation:
				if(ao.isOFF)
					ao.thing.animation.Play();
				else
					ao.thing.animation.Stop();
				break;
			case Generator.ActionType.audio:
				if(ao.isOFF)
					ao.thing.audio.Play();
				else
					ao.thing.audio.Stop();
				break;
			}
		}
	}

	void swichOff()
	{
		showOn.SetActive(false);
		showOff.SetActive(true);
		somethingInside = false;
		foreach(Generator.ActiveObject ao in actives)
		{	
			switch(ao.aciton)
			{
			case Generator.ActionType.script:
				ao.thing.GetComponent<MonoBehaviour>().enabled = !ao.isOFF;
				ao.thing.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
				break;
			case Generator.ActionType.gameObject:
				ao.thing.SetActive(!ao.isOFF);
				break;
			case Generator.ActionType.animation:
				if(!ao.isOFF)
					ao.thing.animation.Play();
				else
					ao.thing.animation.Stop();
				break;
			case Generator.ActionType.audio:
				if(!ao.isOFF)
					ao.thing.audio.Play();
				else
					ao.thing.audio.Stop();
				break;
			}
		}
	}
}
