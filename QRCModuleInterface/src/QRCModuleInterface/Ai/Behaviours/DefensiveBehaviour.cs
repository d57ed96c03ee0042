/*
 * Tells the AI when to evade, and to which side, after it takes damage from another racer. The
 * constructor subscribes DamageReceived to the racer's armor damage event through Activate, and
 * Deactivate removes it. Each qualifying hit restarts both timers. If EvadeOnHit is set, GetEvade
 * reports true until EvasionTime has passed since the last hit. GetEvadeLeft alternates the side
 * once per interval of the 1.0 direction timer.
 */
using System.Linq;
using QRCModuleInterface.Ai.Paths;
using QRCModuleInterface.Racer;
using UnityEngine;

namespace QRCModuleInterface.Ai.Behaviours
{
    public class DefensiveBehaviour : AFuzzyPilotBehaviour
    {
        IRacerBase racer;
        private AFuzzyPilot.Timer timer;
        private AFuzzyPilot.Timer evasionDirectionTimer;
        private bool evadeLeft;

        public DefensiveBehaviour(AFuzzyPilot pilot, IRacerBase racer)
            : base(pilot)
        {
            this.racer = racer;
            timer = new AFuzzyPilot.Timer();
            evasionDirectionTimer = new AFuzzyPilot.Timer(1.0f);
            // Subscribes at construction, so every instance reacts to hits until Deactivate runs.
            Activate();
        }

        public override void Activate()
        {
            racer.ExternalArmor.OnReceivedDamage += DamageReceived;
        }

        public override void Deactivate()
        {
            racer.ExternalArmor.OnReceivedDamage -= DamageReceived;
        }

        public bool GetEvade()
        {
            var behaviour = pilot.GetCurrentDefensiveBehaviour();
            if (behaviour.EvadeOnHit)
            {
                timer.interval = behaviour.EvasionTime;
                // Inverted: an interval not yet reached means the racer is still inside its
                // evasion window.
                return !timer.IsIntervalReached();
            }
            else
            {
                return false;
            }
        }

        public bool GetEvadeLeft()
        {
            // When the direction interval has elapsed, the call returns the side held so far and
            // flips the stored side for later calls.
            if (evasionDirectionTimer.SetStartTimeIfIntervalReached())
            {
                bool t = evadeLeft;
                evadeLeft = !evadeLeft;
                return t;
            }
            return evadeLeft;
        }

        private void DamageReceived(float damage, IDamageSource source)
        {
            // we need a source (a racer) to evade from
            if (source != null && source.Racer != null)
            {
                // Damage from a null source, or from a source without a racer, leaves both timers
                // untouched.
                timer.startTime = Time.realtimeSinceStartup;
                // if an event triggers evading look in the opposite direction first
                evasionDirectionTimer.startTime = Time.realtimeSinceStartup;
            }
        }
    }
}
