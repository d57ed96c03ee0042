/*
 * Holds a racer in an inert state. On entry, its rigidbody is fully frozen, thruster particles are
 * hidden, its modifiers are cleared, and every script and collider on its root object is disabled.
 * On leaving, colliders and every script except RacerInputs are turned back on, LateAwake is sent
 * to the object, only rotation stays frozen, and the thrusters are shown again. If the racer's
 * object is replaced while inert, React deactivates the new object too.
 */
using UnityEngine;
using System.Collections;

using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.StateMachine;
public class RacerInertState : AbstractFiniteStateMachineState {

	Racer racer;



	public RacerInertState(Racer racer) : base("Inert") {
		this.racer = racer;
	}

	protected override void OnEnter(System.Collections.Hashtable details) {
		DebugLog.Debug("InertState :: Entering inert state");

		racer.RacerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		DeactivateRacer(racer.RacerGameObject);
	}

	protected override void OnLeave() {
		foreach (MonoBehaviour script in racer.RacerGameObject.GetComponents<MonoBehaviour>()) {
			// RacerInputs stays disabled after leaving, so it has to be enabled somewhere else.
			if (script.GetType() == typeof(RacerInputs)) {
				continue;
			}

			script.enabled = true;
		}

		foreach (Collider collider in racer.RacerGameObject.GetComponents<Collider>()) {
			collider.enabled = true;
		}

		racer.RacerGameObject.SendMessage("LateAwake", SendMessageOptions.DontRequireReceiver);

		// Reset any rigidbody constraints
		racer.RacerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		
		RacerVisualEffects racerVisualEffects = racer.RacerGameObject.GetComponentsInChildren<RacerVisualEffects>(true)[0];
		if(racerVisualEffects != null)
			racerVisualEffects.SetThrusterParticleDisplay(true);
	}

	public override void React(System.Collections.Hashtable args) {
		if (args.ContainsKey("NewGameObject")) {
			DeactivateRacer((GameObject)args["NewGameObject"]);
		}
	}

	void DeactivateRacer(GameObject racerObj) {
		RacerVisualEffects racerVisualEffects = racerObj.GetComponentsInChildren<RacerVisualEffects>(true)[0];
		if(racerVisualEffects != null)
			racerVisualEffects.SetThrusterParticleDisplay(false);

		RacerBase racerBase = racerObj.GetComponentsInChildren<RacerBase>(true)[0];
		if(racerBase != null)
			racerBase.Modifiers.Clear();

		// GetComponents looks only at the object itself, so scripts and colliders on child objects
		// keep running.
		foreach (MonoBehaviour script in racerObj.GetComponents<MonoBehaviour>()) {
			script.enabled = false;
		}
		foreach (Collider collider in racerObj.GetComponents<Collider>()) {
			collider.enabled = false;
		}
	}
}
