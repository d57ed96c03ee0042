/*
 * Drives the PrecisionSlam time-limit display. On activation it keeps the match as a
 * PrecisionSlam; each update fills the progress bar with elapsed race time divided by Duration and
 * shows the remaining time. When Duration is not above zero, the bar is empty and the text reads
 * "--:--:--".
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;

using UnityEngine;

public class PrecisionSlamGui : AbstractRacerGuiController
{
    public GameObject countdownSlider;
    public GameObject countdownTime;

    private PrecisionSlam myRace;

    protected override void OnActivation()
    {
        // The as cast yields null for any other match type, and OnUpdate then does nothing.
        this.myRace = (this.Match as PrecisionSlam);
    }

    protected override void OnDeactivation()
    {
        this.myRace = null;
    }

    protected override void OnUpdate()
    {
        if (this.myRace != null)
        {
            bool isSet = this.myRace.Duration > 0;
            float progress = isSet ? (this.myRace.RaceTime / this.myRace.Duration) : 0;
            SetSlider(this.countdownSlider, progress);
            string countdown = isSet ? TimeStringFromSeconds(this.myRace.Duration - this.myRace.RaceTime) : "--:--:--";
            SetText(this.countdownTime, countdown);
        }
    }

    void Start()
    {
        this.countdownSlider = this.FindChildRecursively("Progress Bar");
        this.countdownTime = this.FindChildRecursively("VAR_Time");
    }
}
