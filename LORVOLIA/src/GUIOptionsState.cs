/*
 * Hosts an inner state machine built from the option states passed to SetupWith, with the first of
 * them as the base state. Activation and deactivation switch the inner machine's active flag, and
 * each update also runs the inner machine. Inner leave requests are routed: "backClicked" from the
 * base state leaves this popup, and any other reason becomes an inner transition. Activating with
 * no inner state leaves at once.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.StateMachine;

public class GUIOptionsState : AbstractGUIPopupState, IStateMachineEventHandler {
	private LORVOLIA.GameIndependent.Shared.StateMachine.FiniteStateMachineSystem internalStateMachine;
	private AbstractWindowLoadingGUIState baseState;
	
	public GUIOptionsState () : base("GUIOptionsState")
	{
		internalStateMachine = new LORVOLIA.GameIndependent.Shared.StateMachine.FiniteStateMachineSystem(this, false);
	}
	
	#region AbstractGUIState implementation
	
	protected override void OnActivate ()
	{
		if(internalStateMachine.CurrentState != null) {
			internalStateMachine.IsActive = true;		
		} else {
			// Without a current inner state there is nothing to show, so the popup leaves
			// immediately.
			RequestLeave("backClicked", null);
		}
	}
	
	protected override void OnDeactivate ()
	{
		if(internalStateMachine.CurrentState != null) {
			internalStateMachine.IsActive = false;
		}
	}
	#endregion
	#region AbstractWindowLoadingGUIState implementation
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
	}
	
	public override void WindowLoaded (int assetKey, AbstractGUIWindow window)
	{
	}
	#endregion
	
	#region IStateMachineEventHandler implementation
	
	public void OnStateRequestedLeave (LORVOLIA.GameIndependent.Shared.StateMachine.AbstractFiniteStateMachineState State, string transitionReason, Hashtable Details)
	{
		// Back from a sub-state returns to the base; back from the base exits the popup with the
		// same details.
		if(transitionReason == "backClicked" && internalStateMachine.CurrentState == baseState) {
			RequestLeave(transitionReason, Details);
		} else {
			internalStateMachine.PerformTransition(transitionReason, Details);
		}
	}
	
	#endregion
	
	public void SetupWith (List<AbstractWindowLoadingGUIState> optionStates)
	{
		baseState = null;
		// Earlier states are cleared before the new list is added, and baseState ends up as the
		// first element.
		internalStateMachine.ResetStateMachine();
		foreach(AbstractWindowLoadingGUIState st in optionStates) {
			internalStateMachine.AddState(st);
			if(baseState == null) {
				baseState = st;
			}
		}
	}
	
	protected override void DoDuringState ()
	{
		base.DoDuringState ();
		// The inner machine updates after this state's own per-frame work.
		internalStateMachine.Update();
	}
}
