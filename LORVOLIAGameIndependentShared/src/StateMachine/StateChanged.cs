namespace LORVOLIA.GameIndependent.Shared.StateMachine
{
	// State machine change delegate
	//
	public delegate void StateChanged(FiniteStateMachineSystem fsm);
}
