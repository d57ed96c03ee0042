/*
 * State for a racer on the track that is not being driven. On clients, entering it leaves only
 * rotation frozen on the racer's rigidbody and turns on thruster particles for the first
 * RacerVisualEffects found, inactive children included.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

public class RacerOnTrackInactiveState : AbstractFiniteStateMachineState
{
	private Racer racer;

	public RacerOnTrackInactiveState(Racer racer) : base("OnTrackInactive")
	{
		this.racer = racer;
	}

	protected override void OnEnter(Hashtable details)
	{
		if (Game.Instance.IsClient)
		{
			racer.RacerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

			var vfx = racer.RacerGameObject.GetComponentsInChildren<RacerVisualEffects>(true)[0];
			if (vfx != null)
			{
				vfx.SetThrusterParticleDisplay(true);
			}
		}
	}
}
