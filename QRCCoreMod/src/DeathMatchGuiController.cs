/*
 * Death match HUD: each update shows time progress and remaining time from the DeathMatchRace, and
 * the racer's kills and deaths from its CountingRacerDeathRespawnBehaviour. Each part is skipped
 * while its source is null, e.g. when Match is not a DeathMatchRace.
 */
using UnityEngine;

public class DeathMatchGuiController : AbstractRacerGuiController
{
	public GameObject countdownSlider;
	public GameObject countdownTime;
	public GameObject killCount;
	public GameObject deathCount;

	private CountingRacerDeathRespawnBehaviour behaviour;
	private DeathMatchRace myRace;

	protected override void OnActivation() {
		myRace = Match as DeathMatchRace;
		if (Player != null && Player.Racer != null && Player.Racer.UnityObject != null)
			behaviour = Player.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
	}

	protected override void OnDeactivation() {
		myRace = null;
		behaviour = null;
	}

	protected override void OnUpdate() {
		if (myRace != null) {
			var hasLimit = myRace.Duration > 0f;
			// E.g. Duration 300 s and RaceTime 120 s give a 0.4 bar and 180 s remaining; a
			// Duration of zero or less counts as no limit and shows dashes.
			float timeRelative = hasLimit ? myRace.RaceTime / myRace.Duration : 0f;
			SetSlider(countdownSlider, timeRelative);

			string countdownStr = hasLimit ? TimeStringFromSeconds(myRace.Duration - myRace.RaceTime) : "--:--:--";
			SetText(countdownTime, countdownStr);
		}
		if (behaviour != null) {
			SetText(killCount, behaviour.Kills.ToString());
			SetText(deathCount, behaviour.Deaths.ToString());
		}
	}

	private void Start() {
		// refs to GUI prefab children
		countdownSlider = FindChildRecursively("Progress Bar");
		countdownTime = FindChildRecursively("VAR_Time");
		killCount = FindChildRecursively("VAR_Death_Match_Kills");
		deathCount = FindChildRecursively("VAR_Death_Match_Deaths");
	}
}
