/*
 * Decides on each call whether the AI racer should boost, throttled by a usage timer whose
 * interval is the current boost behaviour's UsageTime. While that interval since the last accepted
 * boost has not been reached, the answer is true without any checks, so a started boost carries
 * on. After that, a new boost needs every condition to pass, and it restarts the timer.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.Ai.Paths;

namespace QRCModuleInterface.Ai.Behaviours
{
    public class BoostBehaviour : AFuzzyPilotBehaviour
    {
        private AFuzzyPilot.Timer usageTimer;

        private IRacerBase racer;

        public BoostBehaviour(AFuzzyPilot pilot, IRacerBase racer)
            :base(pilot)
        {
            this.racer = racer;
            usageTimer = new AFuzzyPilot.Timer();
        }

        public bool GetBoost(DirectionInput forwardHits)
        {
            var boostBehaviour = pilot.GetCurrentBoostBehaviour();
            var energyBehaviour = pilot.GetCurrentEnergyBehaviour();
            usageTimer.interval = boostBehaviour.UsageTime;
            // The interval is refreshed from the pilot on every call, so a changed UsageTime takes
            // effect at once.
            if (usageTimer.IsIntervalReached())
            {
                float energy = pilot.GetCurrentEnergy();
                bool coin = AFuzzyPilot.CoinFlip(boostBehaviour.UsageProbability);
                bool temp = pilot.IsTemperatureBelowAllowed();
                bool energyLeft = energy >= energyBehaviour.PreserveEnergy;
                // Off a pit trigger this passes; on one, energy must also reach
                // BoostOnEnergyPadAt.
                bool pads = !racer.IsOnTrigger<IPitTrigger>() || energy >= energyBehaviour.BoostOnEnergyPadAt;
                bool forwardDistance = pilot.GetCurrentFrontDistanceInPercent() >= boostBehaviour.FrontDistance;
                bool boostNow = pads && forwardDistance && coin && temp && energyLeft;
                if(boostNow)
                {
                    // Only an accepted boost restarts the timer; a rejected one leaves startTime
                    // unchanged.
                    usageTimer.startTime = Time.realtimeSinceStartup;
                }
                return boostNow;
            }
            else
            {
                return true;
            }
        }
    }
}
