/*
 * Moves a racer back to its last valid checkpoint whenever its RacerTimer reports an invalid
 * checkpoint. Init subscribes OnInvalidCp to that timer's InvalidCheckpointPassed event; the timer
 * is either passed in or looked up on the racer's object. The handler reads LastValidCheckpoint
 * and RaceDirection from the same timer to place and turn the racer.
 */
using UnityEngine;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface
{
    public class RacerWrongCpRespawnBehaviour : MonoBehaviour
    {
        public void Init(IRacerBase racerBase, RacerTimer racerTimer)
        {
            rBase = racerBase;
            rt = racerTimer;
            // With no timer nothing is subscribed, so the component never respawns anything.
            if (rt != null)
            {
                rt.InvalidCheckpointPassed += OnInvalidCp;
            }
        }

        public void Init(IRacerBase racerBase)
        {
            // A null racer gives a null timer, which leaves the component idle.
            RacerTimer rt = (racerBase != null) ? racerBase.UnityObject.GetComponent<RacerTimer>() : null;
            Init(racerBase, rt);
        }

        /// <summary>
        /// Sends the racer back to its last valid checkpoint, unless the invalid checkpoint is that
        /// same one.
        /// </summary>
        protected virtual void OnInvalidCp(object sender, ICheckpoint cp)
        {
            if (rBase != null && rt != null)
            {
                ICheckpoint lastValid = rt.LastValidCheckpoint;
                if (lastValid != null && cp != null && cp.ID != lastValid.ID)
                {
                    Vector3 respawnPoint = lastValid.RespawnPoint;
                    // Faces the checkpoint's forward for the timer's race direction, with the
                    // respawn normal as up.
                    Quaternion respawnRotation = Quaternion.LookRotation(lastValid.GetForward(rt.RaceDirection), lastValid.RespawnNormal);

                    // Unlike a death respawn, no invulnerability is granted.
                    rBase.Respawn(respawnPoint, respawnRotation, false, 0f);
                }
            }
        }

        private RacerTimer rt;
        private IRacerBase rBase;
    }
}
