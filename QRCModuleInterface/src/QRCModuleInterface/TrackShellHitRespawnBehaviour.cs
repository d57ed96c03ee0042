/*
 * Puts a racer back at its current checkpoint's respawn point whenever it reports a track-shell
 * hit. Init subscribes to the racer's TRACKSHELL_HIT event and stores the race direction used to
 * turn respawns, and OnDestroy unsubscribes. The handler respawns the sending racer with no
 * invulnerability, then raises OnRespawn.
 */
using QRCModuleInterface.Racer;
using UnityEngine;

namespace QRCModuleInterface
{
    public class TrackShellHitRespawnBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Raised after the racer hitting the track edge has been respawned at its current
        /// checkpoint.
        /// </summary>
        public event System.Action OnRespawn;

        private IRacerBase myRacer = null;
        private TrackDirection direction;

        public void Init(IRacerBase racer, TrackDirection direction)
        {
            myRacer = racer;
            // The racer is used without a null check, so Init needs a non-null racer.
            myRacer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.TRACKSHELL_HIT, HandleTrackShellCollision);
            this.direction = direction;
        }

        protected void OnDestroy()
        {
            if (myRacer != null)
            {
                myRacer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.TRACKSHELL_HIT, HandleTrackShellCollision);
                myRacer = null;
            }
        }

        private void HandleTrackShellCollision(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs data)
        {
            // The sender must be the racer itself; other senders are only logged.
            IRacerBase racer = sender as IRacerBase;
            if (racer != null)
            {
                ICheckpoint mine = racer.CheckpointRecorder.CurrentCheckpoint;
                Vector3 respawnPoint = mine.RespawnPoint;
                // Faces the checkpoint's forward for the stored direction, with the respawn normal
                // as up.
                Quaternion respawnRotation = Quaternion.LookRotation(mine.GetForward(direction), mine.RespawnNormal);

                racer.Respawn(respawnPoint, respawnRotation, false, 0f);

                // Raised only after Respawn returns, so listeners see the racer already moved.
                if (OnRespawn != null)
                {
                    OnRespawn();
                }
            }
            else
            {
                Debug.Log("Not a racer. Found a " + sender.GetType().ToString());
            }
        }
    }
}
