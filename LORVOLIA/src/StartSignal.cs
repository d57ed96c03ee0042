/*
 * Runs a client-side countdown toward a given start time, raising game events for each count and
 * calling the Ready and Go delegates near the end. SetupCountdownFor works back from the start
 * time to one time per step. FixedUpdate advances the step whenever the clock reaches the next
 * time, and ThrowStepEvents sends that step's events. Green jumps straight to the final step.
 */
using UnityEngine;
using System.Collections;

public class StartSignal : MonoBehaviour {
	public float[] countdownDelays;
	public float safeTime;
	private double[] stepStartTimes = null;
	private bool isSilent = false;

	public event SignalDelegate Ready;
	public event SignalDelegate Go;

    public delegate void SignalDelegate();

	/// <summary>
	/// The sum of countdownDelays, which is the number of seconds from the first step to the start.
	/// </summary>
	public float WaitTime {
		get {
			float result = 0.0f;
			for(int i = 0; i < countdownDelays.Length; i++) {
				result += countdownDelays[i];
			}

			return result;
		}
	}

	/// <summary>
	/// Is -1 before the first step; step i fires at stepStartTimes[i].
	/// </summary>
	private int step = -1;
	private double nextStepTime = -1.0;
	
	private void FixedUpdate() {
		if(stepStartTimes == null) {
			return;
		}

		// Once the last step has fired, the component turns itself off.
		if(step >= countdownDelays.Length) {
			enabled = false;
			return;
		}

		double currTime = -1.0;
		// Clients read the network clock; other peers use local game time.
		if(Network.isClient) {
			currTime = UnityNetworkTimer.time;
		} else {
			currTime = Time.time;
		}

		if((currTime - nextStepTime) >= 0.0) {
			step++;

			if(step < (stepStartTimes.Length - 1)) {
				nextStepTime = stepStartTimes[step+1];
			}

			ThrowStepEvents(this, step);
		}
	}
	
	public void SetupCountdownFor(double startTime, bool silent) {
		if(Game.Instance.IsServer) {
			//Server has no need for a countdown
			return;
		}

		//We are a client!
		stepStartTimes = new double[countdownDelays.Length + 1];
		// Times are built backward from startTime: delays {1, 1, 1} with a start of 10 give 7, 8,
		// 9, 10.
		stepStartTimes[countdownDelays.Length] = startTime;
		isSilent = silent;

		for(int i = countdownDelays.Length; i > 0; i--) {
			stepStartTimes[i - 1] = stepStartTimes[i] - countdownDelays[i-1];
		}

		step = -1;
		nextStepTime = stepStartTimes[0];

		enabled = true;
	}

	public void Green() {
		// Handlers are dropped first, so Ready and Go do not fire here, but the final step's
		// events still go out unless silent.
		Ready = null;
		Go = null;

		if(step < countdownDelays.Length) {
			step = countdownDelays.Length;
			ThrowStepEvents(this, step);
		}
	}
	
	private void ThrowStepEvents(object sender, int step) {

		if(step == 0 && !isSilent) {
			Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.COUNTDOWN_STARTED, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs());
		}

		if(!isSilent) {
			System.Collections.Hashtable data = new System.Collections.Hashtable();
			// Counts down to 0: with three delays, steps 0 to 3 send 3, 2, 1, 0.
			data.Add("Count", countdownDelays.Length - step);	

			Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.COUNTDOWN_STEP, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));
		}

		// Ready fires with the last count, one delay before Go; each handler is cleared after its
		// single call.
		if(step >= countdownDelays.Length - 1) {
			if(Ready != null) {
				Ready();
				Ready = null;
			}
		}

		if(step >= countdownDelays.Length) {
			if(Go != null) {
				Go();
				Go = null;
			}

			if(!isSilent) {
				Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.COUNTDOWN_ENDED, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs());
			}
		}
	}
}
