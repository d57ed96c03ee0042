namespace LORVOLIA.GameIndependent.Shared.StateMachine
{
	// State machine monitor
	//
	public interface IStateMachineEventHandler
	{
		//This will be called by the StateMachine System when a state has requested to leave
		void OnStateRequestedLeave(AbstractFiniteStateMachineState State, string transitionReason, System.Collections.Hashtable Details);
	}
}
