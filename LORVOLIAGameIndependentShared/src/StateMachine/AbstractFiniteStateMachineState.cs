using System.Collections;
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.StateMachine
{
	// Base of a state of a FiniteStateMachineSystem. A state knows its transitions: named ones
	// (a reason leads to a state) and unnamed ones (the state may be jumped to directly).
	//
	public abstract class AbstractFiniteStateMachineState : UnityEngine.Object
	{
		private string id;
		private bool isActive;
		private FiniteStateMachineSystem stateMachine;
		private Dictionary<string, AbstractFiniteStateMachineState> transitions = new Dictionary<string, AbstractFiniteStateMachineState>();
		private List<AbstractFiniteStateMachineState> unnamedTransitions = new List<AbstractFiniteStateMachineState>();

		public AbstractFiniteStateMachineState(string id)
		{
			this.id = id;
		}

		public string ID { get { return id; } }

		// True between OnActivate and OnDeactivate
		public bool IsActive { get { return isActive; } }

		// Lv name shown for this state in a bread crumb trail
		public virtual string BreadCrumbLV { get { return id; } }

		public void AddTransition(string transitionReason, AbstractFiniteStateMachineState state)
		{
			transitions[transitionReason] = state;
		}

		public void AddTransition(AbstractFiniteStateMachineState state)
		{
			unnamedTransitions.Add(state);
		}

		public bool HasTransition(string transitionReason)
		{
			return transitionReason != null && transitions.ContainsKey(transitionReason);
		}

		internal AbstractFiniteStateMachineState GetTransition(string transitionReason)
		{
			return HasTransition(transitionReason) ? transitions[transitionReason] : null;
		}

		internal bool HasTransitionTo(AbstractFiniteStateMachineState state)
		{
			return unnamedTransitions.Contains(state) || transitions.ContainsValue(state);
		}

		internal FiniteStateMachineSystem StateMachine { set { stateMachine = value; } }

		// Asks the state machine to leave this state for the given reason (null: back one crumb)
		protected void RequestLeave(string transitionReason)
		{
			RequestLeave(transitionReason, null);
		}

		protected void RequestLeave(string transitionReason, Hashtable details)
		{
			stateMachine.StateRequestedLeave(this, transitionReason, details);
		}

		// Called with the details of the transition when the machine moves into this state
		protected virtual void OnEnter(Hashtable details) { }

		// Called when the machine moves out of this state
		protected virtual void OnLeave() { }

		// Called when this state becomes the running state of an active machine
		protected virtual void OnActivate() { }

		// Called when this state stops running (machine deactivated or state left)
		protected virtual void OnDeactivate() { }

		// Called on every Update of the machine while this state is active
		protected virtual void DoDuringState() { }

		// Handles outside input while the state is current
		public virtual void React(Hashtable args) { }

		internal void Enter(Hashtable details) { OnEnter(details); }

		internal void Leave() { OnLeave(); }

		internal void Activate()
		{
			isActive = true;
			OnActivate();
		}

		internal void Deactivate()
		{
			isActive = false;
			OnDeactivate();
		}

		internal void Update()
		{
			if (isActive)
				DoDuringState();
		}
	}
}
