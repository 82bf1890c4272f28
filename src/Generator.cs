/*
 * Acts as a switch that is triggered through a catch point. It swaps its "on" and "off" child
 * views and applies on or off effects to each configured ActiveObject. TurnOn picks the target
 * state: always on, or a flip of the last completed change when switcher is set. SetState records
 * that state and starts a coroutine that calls MakeOn or MakeOff 0.15 seconds later. Both of
 * those, unless the last change was a DontCut state, send RemoveCathPoint to the object tagged as
 * the guy to release the stored catch point. Start must run first, because the views are looked up
 * there.
 */
using UnityEngine;
using System.Collections;

public class Generator : MonoBehaviour
{
	public enum ActiveState
	{
		turnOn = 0,
		turnOff,
		turnOnDontCut,
		turnOffDontCut
	}

	public enum ActionType
	{
		script = 0,
		gameObject,
		animation,
		audio
	}

	[System.Serializable]
	public class ActiveObject
	{
		public GameObject thing;
		public ActionType aciton;
		/// <summary>
		/// Value applied when switching on (enabled, active, playing); switching off applies its
		/// negation.
		/// </summary>
		public bool isOFF = true;
		public ActiveObject(GameObject t, ActionType a)
		{
			thing = t;
			aciton = a;
		}
	}

	public ActiveObject[] actives;
	public bool switcher;

	protected GameObject m_viewOn;
	protected GameObject m_viewOff;
	protected GameObject m_guy;
	protected CatchPoint m_cp;
	/// <summary>
	/// Starts as turnOff, so a first request to turn off is dropped by SetState.
	/// </summary>
	protected ActiveState m_state = ActiveState.turnOff;
	/// <summary>
	/// Set only when MakeOn or MakeOff runs, so a second TurnOn within the 0.15 second delay still
	/// sees the old value.
	/// </summary>
	protected bool m_currSwitch;
	protected bool m_dontCut;
	
	virtual public void TurnOn(CatchPoint c)
	{
		if(!enabled)
			return;

		m_cp = c;
		if(!switcher)
			SetState(ActiveState.turnOn);
		else if(m_currSwitch)
			SetState(ActiveState.turnOff);
		else
			SetState(ActiveState.turnOn);
	}

	public void OnActive()
	{
	}

	public void OnUnactive()
	{
		// Unlike DestroyCatchPoint, this releases the catch point even when m_dontCut is set.
		ViewShow = false;
		if((m_cp != null) && (m_guy != null))
		{
			m_guy.SendMessage("RemoveCathPoint", m_cp);
			m_cp = null;
		}
	}

	protected IEnumerator StateTurnOn()
	{
		yield return new WaitForSeconds(0.15f);
		MakeOn();
	}

	protected IEnumerator StateTurnOff()
	{
		yield return new WaitForSeconds(0.15f);
		MakeOff();
	}

	public void Start()
	{
		m_viewOn = transform.FindChild("on").gameObject;
		m_viewOff = transform.FindChild("off").gameObject;
		m_guy = GameObject.FindWithTag(Tags.guy);
	}

	protected void SetState(ActiveState newState)
	{
		// A request for the state already recorded is dropped, so repeated calls do not queue
		// extra coroutines.
		if(newState == m_state)
			return;

		// Cleared on every change; only the two DontCut states set it again, and DestroyCatchPoint
		// reads it after the delay.
		m_dontCut = false;
		switch(newState)
		{
		case ActiveState.turnOn:
			m_state = newState;
			StartCoroutine(StateTurnOn());
			break;
		case ActiveState.turnOff:
			m_state = newState;
			StartCoroutine(StateTurnOff());
			break;
		case ActiveState.turnOnDontCut:
			m_state = newState;
			m_dontCut = true;
			StartCoroutine(StateTurnOn());
			break;
		case ActiveState.turnOffDontCut:
			m_state = newState;
			m_dontCut = true;
			StartCoroutine(StateTurnOff());
			break;
		}
	}

	void MakeOn()
	{
		ViewShow = true;
		m_currSwitch = true; 
		DestroyCatchPoint();
		foreach(ActiveObject ao in actives)
		{
			switch(ao.aciton)
			{
			case ActionType.script:
				// With isOFF true, switching on enables a MonoBehaviour on the target and sends it
				// OnUnactive; MakeOff does the reverse and sends OnActive.
				ao.thing.GetComponent<MonoBehaviour>().enabled = ao.isOFF;
				ao.thing.SendMessage("OnUnactive", SendMessageOptions.DontRequireReceiver);
				break;
			case ActionType.gameObject:
				ao.thing.SetActive(ao.isOFF);
				break;
			case ActionType.animation:
				if(ao.isOFF)
					ao.thing.animation.Play();
				else
					ao.thing.animation.Stop();
				break;
			case ActionType.audio:
				if(ao.isOFF)
					ao.thing.audio.Play();
				else
					ao.thing.audio.Stop();
				break;
			}
		}
	}

	void MakeOff()
	{
		ViewShow = false;
		m_currSwitch = false;
		DestroyCatchPoint();
		foreach(ActiveObject ao in actives)
		{
			switch(ao.aciton)
			{
			case ActionType.script:
				ao.thing.GetComponent<MonoBehaviour>().enabled = !ao.isOFF;
				ao.thing.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
				break;
			case ActionType.gameObject:
				ao.thing.SetActive(!ao.isOFF);
				break;
			case ActionType.animation:
				if(!ao.isOFF)
					ao.thing.animation.Play();
				else
					ao.thing.animation.Stop(); 
				break;
			case ActionType.audio:
				if(!ao.isOFF)
					ao.thing.audio.Play();
				else
					ao.thing.audio.Stop();
				break;
			}
		}
	}

	void DestroyCatchPoint()
	{
		if(m_dontCut)
			return;

		if((m_cp != null) && (m_guy != null))
		{
			m_guy.SendMessage("RemoveCathPoint", m_cp);
			m_cp = null;
		}
	}

	/// <summary>
	/// Write-only switch that shows exactly one of the two views: true shows "on" and hides "off".
	/// </summary>
	bool ViewShow
	{
		set
		{
			m_viewOn.SetActive(value);
			m_viewOff.SetActive(!value);
		}
	}
}
