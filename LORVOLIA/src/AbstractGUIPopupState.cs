/*
 * Base class for popup states, adding a public state reference and a Hashtable payload that
 * subclasses read, as the confirm popup reads Data.
 */
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public abstract class AbstractGUIPopupState : AbstractWindowLoadingGUIState {
	public AbstractFiniteStateMachineState PreviousState;
	public Hashtable Data;
	
	public AbstractGUIPopupState (string stateId) : base(stateId)
	{
		
	}
}
