using System.Collections;
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.StateMachine
{
	// State machine: the first state added is the current one and is entered when the machine
	// becomes active. A state's leave request goes to the event handler (or, without one, straight
	// to PerformTransition). With a crumb trail, the path of states is kept, a transition to a state
	// on the trail goes back to it, and a null reason goes back one crumb.
	//
	public class FiniteStateMachineSystem
	{
		public class Crumb
		{
			public AbstractFiniteStateMachineState State;
			public string transitionReason;

			public Crumb(AbstractFiniteStateMachineState state, string transitionReason)
			{
				State = state;
				this.transitionReason = transitionReason;
			}
		}

		public event StateChanged Changed;

		private IStateMachineEventHandler eventHandler;
		private bool keepCrumbTrail;
		private bool isActive;
		private bool currentEntered;
		private AbstractFiniteStateMachineState currentState;
		private List<AbstractFiniteStateMachineState> states = new List<AbstractFiniteStateMachineState>();
		private List<Crumb> crumbTrail = new List<Crumb>();

		public FiniteStateMachineSystem() : this(null, false)
		{
		}

		public FiniteStateMachineSystem(IStateMachineEventHandler eventHandler, bool keepCrumbTrail)
		{
			this.eventHandler = eventHandler;
			this.keepCrumbTrail = keepCrumbTrail;
		}

		public AbstractFiniteStateMachineState CurrentState { get { return currentState; } }

		public List<Crumb> CrumbTrail { get { return crumbTrail; } }

		public bool IsActive
		{
			get { return isActive; }
			set
			{
				if (isActive == value)
					return;

				isActive = value;
				if (currentState == null)
					return;

				if (!isActive)
				{
					if (currentState.IsActive)
						currentState.Deactivate();
				}
				else if (!currentEntered)
					// the first state starts with an empty details table that its screens fill in, and its
					// crumb with an empty reason (the trail is saved as strings); the machine starting is no
					// change of state, so Changed is not raised (listeners save the state they were left in)
					EnterState(currentState, string.Empty, new Hashtable(), false);
				else
					currentState.Activate();
			}
		}

		public void AddState(AbstractFiniteStateMachineState state)
		{
			state.StateMachine = this;
			states.Add(state);

			if (currentState == null)
			{
				currentState = state;
				// the trail starts with the first state, so it is shown before the machine runs
				if (keepCrumbTrail)
					crumbTrail.Add(new Crumb(state, string.Empty));
			}
		}

		public void Update()
		{
			if (isActive && currentState != null)
				currentState.Update();
		}

		// Leaves the current state and forgets all states and crumbs
		public void ResetStateMachine()
		{
			if (currentState != null && currentEntered)
			{
				if (currentState.IsActive)
					currentState.Deactivate();
				currentState.Leave();
			}

			isActive = false;
			currentEntered = false;
			currentState = null;
			states.Clear();
			crumbTrail.Clear();
		}

		public void PerformTransition(string transitionReason)
		{
			PerformTransition(transitionReason, null);
		}

		public void PerformTransition(string transitionReason, Hashtable details)
		{
			AbstractFiniteStateMachineState target;
			if (transitionReason == null && crumbTrail.Count > 1)
				target = crumbTrail[crumbTrail.Count - 2].State;
			else
				target = currentState == null ? null : currentState.GetTransition(transitionReason);

			if (target == null)
			{
				DebugLog.DebugLog.Warn("State " + (currentState == null ? "(none)" : currentState.ID) + " has no transition " + transitionReason);
				return;
			}

			ChangeState(target, transitionReason, details);
		}

		public void PerformTransition(AbstractFiniteStateMachineState state)
		{
			PerformTransition(state, null);
		}

		public void PerformTransition(AbstractFiniteStateMachineState state, Hashtable details)
		{
			if (currentState == null || !(currentState.HasTransitionTo(state) || crumbTrail.Exists(c => c.State == state)))
			{
				DebugLog.DebugLog.Warn("No transition to state " + state.ID);
				return;
			}

			ChangeState(state, null, details);
		}

		internal void StateRequestedLeave(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details)
		{
			if ((transitionReason == null && crumbTrail.Count > 1) || eventHandler == null)
				PerformTransition(transitionReason, details);
			else
				eventHandler.OnStateRequestedLeave(state, transitionReason, details);
		}

		private void ChangeState(AbstractFiniteStateMachineState target, string transitionReason, Hashtable details)
		{
			if (currentEntered)
			{
				if (currentState.IsActive)
					currentState.Deactivate();
				currentState.Leave();
			}

			EnterState(target, transitionReason, details);
		}

		private void EnterState(AbstractFiniteStateMachineState state, string transitionReason, Hashtable details, bool raiseChanged = true)
		{
			currentState = state;
			currentEntered = true;

			if (keepCrumbTrail)
			{
				int index = crumbTrail.FindIndex(c => c.State == state);
				if (index >= 0)
					crumbTrail.RemoveRange(index + 1, crumbTrail.Count - index - 1);
				else
					crumbTrail.Add(new Crumb(state, transitionReason));
			}

			state.Enter(details);

			// OnEnter or OnActivate may already have moved the machine on to another state
			if (currentState == state && isActive)
				state.Activate();

			if (raiseChanged && currentState == state && Changed != null)
				Changed(this);
		}
	}
}
