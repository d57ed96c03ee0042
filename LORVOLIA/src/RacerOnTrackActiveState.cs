/*
 * Finite-state-machine state for a racer driving on the track. Activating and deactivating the
 * state switch the racer's RacerInputs component on and off. Entering it marks the main player's
 * racer, resets every repulsor's hover forces and, on clients, leaves the rigidbody free to move
 * with only its rotation frozen.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

public class RacerOnTrackActiveState : AbstractFiniteStateMachineState
{
	private Racer racer;

	public RacerOnTrackActiveState(Racer racer) : base("OnTrackActive")
	{
		this.racer = racer;
	}

	protected override void OnActivate()
	{
		// Workaround: for AI control
		if (racer != null && racer.RacerGameObject != null)
		{
			RacerInputs input = racer.RacerGameObject.GetComponent<RacerInputs>();
			if (input != null)
			{
				input.enabled = true;
			}
		}
	}

	protected override void OnDeactivate()
	{
		// Workaround: for AI control
		if (racer != null && racer.RacerGameObject != null)
		{
			RacerInputs input = racer.RacerGameObject.GetComponent<RacerInputs>();
			if (input != null)
			{
				input.enabled = false;
			}
		}
	}

	protected override void OnEnter(Hashtable details)
	{
		if (racer != null && racer.RacerGameObject != null && racer.Base != null)
		{
			// IsMainPlayer is only set to true here, never cleared.
			if (racer.Owner == Game.Instance.MainPlayer)
			{
				racer.Base.IsMainPlayer = true;
			}

			foreach (var repulsor in this.racer.Base.GravitationMechanics.Repulsors)
			{
				repulsor.ResetHoverForces();
			}
		}
		if (Game.Instance.IsClient)
		{
			this.racer.RacerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}
}
