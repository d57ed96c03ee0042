/*
 * Each update, the VAR_Countdown child shows the bomb target match's lowest countdown, rounded up
 * to whole seconds. It shows "--" when that countdown is negative and "??" when the active match
 * is not a BombTarget.
 */
using UnityEngine;

class BTBombCountdownGuiController : AbstractRacerGuiController {
    public GameObject countdownText;

    BombTarget race;

    protected override void OnActivation() {
        race = Match as BombTarget;
    }

    protected override void OnDeactivation() {
        race = null;
    }

    protected override void OnUpdate() {
        if (race != null) {
            float countdown = race.LowestCountdown;
            if (countdown < 0) {
                SetText(countdownText, "--");
            } else {
                // CeilToInt rounds up, so 0.2 seconds left shows as 1 and exactly 0 shows as 0.
                string text = Mathf.CeilToInt(countdown).ToString();
                SetText(countdownText, text);
            }
        } else {
            SetText(countdownText, "??");
        }
    }

    void Start() {
        countdownText = FindChildRecursively("VAR_Countdown");
    }
}
