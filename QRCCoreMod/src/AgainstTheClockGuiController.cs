/*
 * Updates the race's countdown HUD each frame from the AgainstTheClock match. It drives a progress
 * bar and a time text that count down to the next kickout. It also turns on a warning audio object
 * while the user is in last place.
 */
using QRCModuleInterface;
using UnityEngine;

class AgainstTheClockGuiController : AbstractRacerGuiController
{
    public GameObject countdownSlider;
    public GameObject countdownTime;
    public GameObject audioWarning;

    private AgainstTheClock myRace;

    protected override void OnActivation()
    {
        myRace = Match as AgainstTheClock;
        SetObjectActive(audioWarning, false);
    }

    protected override void OnDeactivation()
    {
        SetObjectActive(audioWarning, false);
        myRace = null;
    }

    protected override void OnUpdate()
    {
        if (myRace != null)
        {
            var timeUntilKickout = myRace.NextKickoutTime - Time.time;
            var isUpdated = myRace.KickoutInterval > 0 && timeUntilKickout >= 0;
            // The bar fills from 0 to 1 as the kickout nears; example: interval 30 with 12 seconds
            // left gives 1 - 12/30 = 0.6. A negative remaining time, as when NextKickoutTime is
            // -1, shows an empty bar and dashes.
            var sliderPos = isUpdated ? (1.0f - timeUntilKickout / myRace.KickoutInterval) : 0f;
            SetSlider(this.countdownSlider, sliderPos);

            string timeText = isUpdated ? TimeStringFromSeconds(timeUntilKickout) : "--:--:--";
            SetText(this.countdownTime, timeText);

            var placements = myRace.GetPlayerPlacements();
            int playerCount = placements.Count;
            int placement = placements.IndexOf(this.Player) + 1;
            // IndexOf gives -1 when the player is absent, so placement 0 keeps the warning off, as
            // does being the only racer.
            SetObjectActive(audioWarning, placement > 1 && placement == playerCount);
        }
    }

    private void Start()
    {
        // The widgets are looked up by the names of child objects.
        this.countdownSlider = FindChildRecursively("Progress Bar");
        this.countdownTime = FindChildRecursively("VAR_Against_The_Clock_Time");
        this.audioWarning = FindChildRecursively("WarningAudio");
    }
}
