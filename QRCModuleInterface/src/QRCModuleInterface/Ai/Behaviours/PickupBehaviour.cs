/*
 * Decides each frame whether an AI racer should use, drop or keep its selected pickup, and
 * publishes the result as properties that the pilot reads. Update must run every frame. It loads
 * the current pickup settings, stores the enemies in view, refreshes how long each slot has held
 * charges, and then runs the decision. A pickup is dropped if it has no per-pickup settings or has
 * been held too long. It is fired when it has expired and its settings allow use after expiry, or
 * when any usage condition holds and the probability roll passes. Firing also publishes that
 * pickup's behaviour overrides, which stay in place until the racer loses a modifier of the
 * pickup's type.
 */
using QRCModuleInterface.Ai.BehaviourData;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using System;
using UnityEngine;
using static QRCModuleInterface.Ai.AFuzzyPilot;

namespace QRCModuleInterface.Ai.Behaviours
{
    public class PickupBehaviour : AFuzzyPilotBehaviour
    {
        /// <summary>
        /// Read-once value: a stored index is returned once and then reset to -1, so later reads
        /// give -1 until a new index is stored.
        /// </summary>
        public int SelectPickup
        {
            get
            {
                if (selectPickup != -1)
                {
                    int temp = selectPickup;
                    selectPickup = -1;
                    return temp;
                }
                return selectPickup;
            }
        }
        public bool UsePickup { get; private set; }
        public bool DropPickup { get; private set; }
        public bool SwitchPickup
        {
            // Switching is allowed unless a drop was decided this frame or the selected pickup is
            // still being used.
            get
            {
                if(racer.ExternalPickups.SelectedPickup != null)
                {
                    return !DropPickup && !racer.ExternalPickups.SelectedPickup.UsageInProgress;
                }
                return !DropPickup;
            }
        }
        public bool UseInsteadOfPrimaryWeapon { get; private set; }
        public BoostBehaviourData ChangedBoostBehaviour { get; private set; }
        public EnergyBehaviourData ChangedEnergyBehaviour { get; private set; }
        public OffensiveBehaviourData ChangedOffensivebehaviour { get; private set; }
        public DefensiveBehaviourData ChangedDefensiveBehaviour { get; private set; }
        public PathfindingBehaviourData ChangedPathfindingBehaviour { get; private set; }

        private PickupBehaviourData dm;
        private IRacerBase racer;
        private IRacerPickups pickups;

        private bool active = false;
        private Type modifierType;
        private int selectPickup = -1;
        /// <summary>
        /// One entry per slot, holding the realtimeSinceStartup at which the slot was first seen
        /// with charges; 0 means the slot is empty. It is sized by SlotCount in Activate.
        /// </summary>
        private float[] pickupTimes;
        private EnemiesInView enemies;

        public PickupBehaviour(AFuzzyPilot pilot, IRacerBase racer) : base(pilot)
        {
            this.racer = racer;
            this.pickups = racer.ExternalPickups;

            Activate();
        }

        /// <summary>
        /// The constructor already calls this, so Activate is meant to be paired with Deactivate.
        /// It also resets every slot's hold time.
        /// </summary>
        public override void Activate()
        {
            active = true;
            racer.ExternalModifiers.ModifierRemoved += OnModListChanged;
            pickupTimes = new float[racer.ExternalPickups.SlotCount];

        }

        public override void Deactivate()
        {
            active = false;
            racer.ExternalModifiers.ModifierRemoved -= OnModListChanged;
        }

        public void Update(EnemiesInView enemies, DirectionInput forwardHits)
        {
            // The settings are fetched again every frame, so changes to the pilot's current pickup
            // behaviour take effect at once.
            dm = pilot.GetCurrentPickupBehaviour();

            this.enemies = enemies;
            
            if (!active)
            {
                active = true;
            }

            UpdateTimes();
            CheckPickups(forwardHits);
        }

        void UpdateTimes()
        {
            // Example: a slot that gains charges at t=12.5 stores 12.5 and keeps it until its
            // charges reach 0, when it goes back to 0.
            for(int i = 0; i < pickupTimes.Length; i++)
            {
                if (pickups.GetCharges(i) == 0)
                {
                    pickupTimes[i] = 0f;
                } else if (pickupTimes[i] == 0f)
                {
                    pickupTimes[i] = Time.realtimeSinceStartup;
                }
            }
        }

        void CheckPickups(DirectionInput forwardHits)
        {
            // These flags are cleared on every call, so a use or drop decision lasts for one frame
            // only.
            UsePickup = false;
            DropPickup = false;
            UseInsteadOfPrimaryWeapon = false;

            if (pickups.CurrentIndex != -1)
            {
                IPickup pickup = pickups.SelectedPickup;

                if (pickup != null && !pickup.UsageInProgress)
                {
                    DecidePickupUsage(forwardHits, pickup);
                }
            }
        }

        void DecidePickupUsage(DirectionInput forwardHits, IPickup pickup)
        {
            IndividualPickupData ipb = GetIndividualPickupbehaviour(pickup);

            if(ipb == null ||IsPickupOverDropTime())
            {
                // Drop, because there is no setting for this pickup or it was held too long.
                SetDropPickup();
                return;
            }
            PickupUsageData pu = ipb.PickupUsage;
            // Using the pickup in place of the primary weapon takes precedence, and in that branch
            // no behaviour overrides are applied.
            if (pu.InsteadOfPrimaryWeapon)
            {
                UseInsteadOfPrimaryWeapon = true;
            } else if ((IsPickupExpired() && pu.UseAfterExpired) || ConditionsMet(forwardHits, pu))
            {
                SetUsePickup();
                ChangeBehaviours(pickup, ipb);
            }
        }

        bool IsPickupExpired()
        {
            // With ExpireAfterSeconds 10 and a slot filled at t=12.5, the pickup counts as expired
            // after 22.5.
            return (pickupTimes[pickups.CurrentIndex] + dm.ExpireAfterSeconds) < Time.realtimeSinceStartup;
        }

        bool IsPickupOverDropTime()
        {
            // A drop is forced only when every slot holds charges; if any slot is empty, nothing
            // is dropped for holding time.
            for (int i = 0; i < pickups.SlotCount; i++)
            {
                if (pickups.GetCharges(i) == 0)
                {
                    return false;
                }
            }
            // This is one second past expiry, so with the numbers above it would be 23.5.
            return (pickupTimes[pickups.CurrentIndex] + dm.ExpireAfterSeconds + 1) < Time.realtimeSinceStartup;
        }

        IndividualPickupData GetIndividualPickupbehaviour(IPickup pickup)
        {
            PickupBehaviourData behaviourData = pilot.GetCurrentPickupBehaviour();

            // The lookup uses TemplateId. An unknown pickup is logged and returns null, which
            // makes the caller drop it.
            if (behaviourData.PickupBehaviourToIndividualPickupBehaviours.ContainsKey(pickup.TemplateId))
            {
                return behaviourData.PickupBehaviourToIndividualPickupBehaviours[pickup.TemplateId].IndividualPickupData;
            }
            Debug.LogError("I don't know this pickup: " + pickup.GetType() + "(" + pickup.TemplateId + ")");
            return null;
        }

        bool ConditionsMet(DirectionInput forwardHits, PickupUsageData pu)
        {
            bool eInRange = EnemiesInRange(pu);
            bool frontClear = FrontClear(forwardHits, pu);
            bool tempOver = TemperatureOver(pu);
            bool notFirst = NotFirst(pu);
            bool inBehind = EnemyBehind(pu);
            bool trigInRange = TriggerInRange(pu);

            // All six checks and the roll run on every call. Any single check is enough, but the
            // roll must succeed as well.
            bool probability = CoinFlip(pu.Probability);

            return ((eInRange || frontClear || tempOver || notFirst || inBehind || trigInRange) && probability);
        }

        private bool EnemiesInRange(PickupUsageData pu)
        {
            // TargetsInRange -1 turns this check off. A value of 0 always passes because the count
            // can never be below 0.
            if (pu.TargetsInRange > -1)
            {
                int inRange = 0;
                // Example: TargetsInRange 2, Range 100 and ranges [30, 80, 150] give a count of 2,
                // so the check passes.
                for (int i = 0; i < enemies.inRange; i++)
                {
                    if (enemies.ranges[i] <= pu.Range)
                    {
                        inRange += 1;
                    }
                }
                return pu.TargetsInRange <= inRange;
            } else
            {
                return false;
            }
        }
        bool TemperatureOver(PickupUsageData pu)
        {
            // This check has no switch of its own and passes only when the temperature is strictly
            // above the threshold.
            return pilot.GetCurrentTemperature() > pu.TemperatureOver;
        }
        bool FrontClear(DirectionInput forwardHits, PickupUsageData pu)
        {
            return pu.FrontClear && !forwardHits.HasFrontHit;
        }
        bool NotFirst(PickupUsageData pu)
        {
            return pu.NotFirst && !pilot.IsFirst();
        }
        bool EnemyBehind(PickupUsageData pu)
        {
            return pu.TargetBehind && enemies.isEnemyBehind;
        }
        bool TriggerInRange(PickupUsageData pu)
        {
            // This check has no switch of its own and reuses the same Range as the enemy count.
            return pilot.IsTargetInRange(pu.Range);
        }

        void SetUsePickup()
        {
            UsePickup = true;
            DropPickup = false;
        }

        void SetDropPickup()
        {
            UsePickup = false;
            DropPickup = true;
        }

        void ChangeBehaviours(IPickup pickup, IndividualPickupData ipb)
        {
            // A null override means that behaviour is left unchanged.
            ChangedBoostBehaviour = ipb.ChangeBoostBehaviour;
            ChangedEnergyBehaviour = ipb.ChangeEnergyBehaviour;
            ChangedOffensivebehaviour = ipb.ChangeOffensiveBehaviour;
            ChangedDefensiveBehaviour = ipb.ChangeDefensiveBehaviour;
            ChangedPathfindingBehaviour = ipb.ChangePathfindingBehaviour;

            if (IsAnyBehaviourChanged())
            {
                // Only self pickups may change behaviours. Their modifier type is stored so that
                // OnModListChanged can clear the overrides when that effect is removed. For any
                // other pickup type, the overrides are logged and cleared.
                if (pickup is ISelfPickup selfPickup)
                {
                    modifierType = selfPickup.ModifierType;
                }
                else
                {
                    Debug.LogError("Can only change behaviours for SelfPickups. (" + pickup.TemplateId + ")");
                    ResetChangedBehaviours();
                }
            }
        }

        bool IsAnyBehaviourChanged()
        {
            return ChangedBoostBehaviour != null || ChangedEnergyBehaviour != null || ChangedOffensivebehaviour != null || ChangedDefensiveBehaviour != null || ChangedPathfindingBehaviour != null;
        }

        void OnModListChanged(System.Object sender, ModifierListChangedEventArgs e)
        {
            // The match is on the exact runtime type, so subclasses of the stored modifier type do
            // not clear the overrides.
            if (e.Modifier.GetType().Equals(modifierType))
            {
                ResetChangedBehaviours();
            }
        }

        void ResetChangedBehaviours()
        {
            ChangedBoostBehaviour = null;
            ChangedEnergyBehaviour = null;
            ChangedOffensivebehaviour = null;
            ChangedDefensiveBehaviour = null;
            ChangedPathfindingBehaviour = null;
        }
    }
}
