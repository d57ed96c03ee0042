/*
 * Finite-state-machine state with no behaviour beyond its id.
 */
using LORVOLIA.GameIndependent.Shared.StateMachine;

public class GUIInactiveState : AbstractFiniteStateMachineState
{
	public GUIInactiveState () : base ("GUIInactiveState")
	{
	}
}
