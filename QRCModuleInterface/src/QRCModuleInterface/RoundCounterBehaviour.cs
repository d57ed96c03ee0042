using UnityEngine;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface
{
    /// <summary>
    /// Attaches itself to the racer and raises FinishedAllLaps when the
    /// racer has done more rounds than the specified amount.
    /// </summary>
    public class RoundCounterBehaviour : MonoBehaviour
    {
        public delegate void FinalLapEventHandler(MonoBehaviour sender, IRacerBase racer);
        public event FinalLapEventHandler FinishedAllLaps;

        /// <summary>
        /// Call this after having attached it to a GameObject.
        /// </summary>
        /// <param name="player">The racer whose RacerTimer provides the round information.</param>
        /// <param name="maxRounds">How many rounds do we have to do until we're done?</param>
        public void Init(IRacerBase player, int maxRounds)
        {
            // No unsubscribe happens when this component is destroyed, and a missing RacerTimer
            // throws here.
            RacerTimer timer = player.UnityObject.GetComponent<RacerTimer>();
            timer.LapChanged += this.HandleLapChange;
            this.maxRounds = maxRounds;
        }

        private void HandleLapChange(IRacerBase sender, int newLap, bool hasFinished)
        {
            currentRound = newLap;
            // Raised for every lap change past maxRounds, e.g. maxRounds 3 fires on lap 4 and any
            // later laps.
            if (currentRound > maxRounds && FinishedAllLaps != null)
            {
                FinishedAllLaps(this, sender);
            }
        }

        private int maxRounds;
        private int currentRound;
    }
}
