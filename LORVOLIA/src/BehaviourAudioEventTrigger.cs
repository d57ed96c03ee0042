using Fabric;
using UnityEngine;

/// <summary>
/// Behaviour Audio event trigger.
/// Extends the EventTrigger to trigger events from the fabric behaviour object.
/// </summary>
[AddComponentMenu("Fabric/Event Triggers/Behaviour Audio Event Trigger")]
public class BehaviourAudioEventTrigger : Fabric.EventTrigger
{
	#region Public types

	/// <summary>
	/// Event condition Trigger type.
	/// </summary>
	public enum TriggerCondition : int
	{
		START,
		DESTROY,
		ENABLE,
		DISABLE,
		TRIGGER_MESSAGE
	}

	#endregion Public types

	#region UI Set members
	/// <summary>
	/// Event trigger condition.
	/// </summary>
	public TriggerCondition inspTrigger;
	#endregion UI Set members

	#region Unity interface
	// Use this for initialization
	private void Start()
	{
		// Set at start so Fabric treats this trigger as component driven.
		_eventTriggerType = Fabric.EventTriggerType.COMPONENT;
		if (inspTrigger == TriggerCondition.START)
		{
			DoTheAction();
		}
	}

	private void OnDestroy()
	{
		if (inspTrigger == TriggerCondition.DESTROY)
		{
			DoTheAction();
		}
	}

	private void OnEnable()
	{
		if (inspTrigger == TriggerCondition.ENABLE)
		{
			DoTheAction();
		}
	}

	private void OnDisable()
	{
		if (inspTrigger == TriggerCondition.DISABLE)
		{
			DoTheAction();
		}
	}
	
	/// <summary>
	/// Called by name through a Unity "Trigger" message, not directly.
	/// </summary>
	private void Trigger()
	{
		if (inspTrigger == TriggerCondition.TRIGGER_MESSAGE)
		{
			DoTheAction();
		}
	}

	#endregion  Unity interface

	private void DoTheAction()
	{
		// Posts nothing when Fabric is absent, for example on the server.
		if (FabricManager.Instance != null)
		{
			PostEvent();
			
		}
	}
}
