using UnityEngine;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface
{
    /// <summary>
    /// Attaches itself to the racer and fires off a message to the ARace when the
    /// racer has finished its final lap.
    /// </summary>
    public class EndMatchByRoundsBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Call this after having attached it to a GameObject.
        /// </summary>
        /// <param name="race">The race to notify if the player has completed all the rounds.</param>
        /// <param name="player">The player whose RacerTimer provides the round information.</param>
        public void Init(ARace race, IPlayer player)
        {
            this.race = race;
            this.player = player;

            // The racer must already carry a RacerTimer; without one, laps are never watched.
            RacerTimer timer = player.Racer.UnityObject.GetComponent<RacerTimer>();

            if (timer == null)
            {
                Debug.LogError("Race Condition in EndMatchByRoundsBehaviour. Requires RacerTimer to be present on IRacerBase but it isn't!");
            }
            else
            {
                timer.LapChanged += this.HandleLapChange;
                this.timer = timer;
            }
        }

        protected void OnDestroy()
        {
            race = null;
            player = null;
            if (this.timer != null)
            {
                this.timer.LapChanged -= this.HandleLapChange;
                this.timer = null;
            }
        }

        private void HandleLapChange(IRacerBase sender, int newLap, bool finalLap)
        {
            // Only the final-lap flag ends the race; the lap number is ignored.
            if (finalLap)
            {
                Debug.Log("Player did all laps");
                race.RaceFinishedByPlayer(player, false);
            }
        }

        private ARace race = null;
        private IPlayer player = null;
        private RacerTimer timer = null;
    }
}
