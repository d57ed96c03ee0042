/*
 * Boost challenge HUD: each update reads the racer's DamageControlBehaviour, fills the interval
 * progress bar and countdown, shows the current and best stage, and triggers a gain or loss sound
 * when the stage moves. Child objects are found by name in Start, and the behaviour is cached on
 * activation and dropped on deactivation.
 */
using UnityEngine;

public class DamageControlGuiController : AbstractRacerGuiController
{
	public GameObject countdownSlider;
	public GameObject currBoostCount;
	public GameObject maxBoostCount;
	public GameObject countdownTime;
	public GameObject audioGetBuff;
	public GameObject audioLoseBuff;

	private DamageControlBehaviour behaviour;
	private int oldBoostStage;

	protected override void OnActivation() {
		if (Player != null && Player.Racer != null && Player.Racer.UnityObject != null)
		{
			behaviour = Player.Racer.UnityObject.GetComponent<DamageControlBehaviour>();
		}
		if (behaviour != null) {
			// Seeding the last seen stage stops the first update from playing a sound for a stage
			// the racer already had.
			oldBoostStage = behaviour.boostStage;
		}
	}

	protected override void OnDeactivation() {
		behaviour = null;
	}

	protected override void OnUpdate() {
		if (behaviour != null) {
			var hasLimit = behaviour.boostInterval > 0f;
			// E.g. a 10 s interval with 2.5 s elapsed fills the bar to 0.25, and the countdown
			// below shows the remaining 7.5 s.
			float timeRelative = hasLimit ? behaviour.TimeSinceLastBoostCheck / behaviour.boostInterval : 0f;
			SetSlider(countdownSlider, timeRelative);
			
			var boostStage = behaviour.boostStage;
			// play score sound
			if (boostStage > oldBoostStage) {
				SendObjectMessage(audioGetBuff, "Trigger");
			}
			// play courrupt beep
			if (boostStage < oldBoostStage) {
				SendObjectMessage(audioLoseBuff, "Trigger");
			}
			oldBoostStage = boostStage;
			
			SetText(currBoostCount, boostStage.ToString());
			SetText(maxBoostCount, behaviour.MaxBoostStage.ToString());
			
			string countdownStr = hasLimit ? TimeStringFromSeconds(behaviour.boostInterval - behaviour.TimeSinceLastBoostCheck) : "--:--:--";
			SetText(countdownTime, countdownStr);
		}
	}

	private void Start() {
		// refs to GUI prefab children
		countdownSlider = FindChildRecursively("Progress Bar");
		currBoostCount = FindChildRecursively("VAR_Damage_Controll_Current");
		maxBoostCount = FindChildRecursively("VAR_Damage_Controll_Safe");
		countdownTime = FindChildRecursively("VAR_Time");
		audioGetBuff = FindChildRecursively("GetBuffAudio");
		audioLoseBuff = FindChildRecursively("LoseBuffAudio");
	}
}
