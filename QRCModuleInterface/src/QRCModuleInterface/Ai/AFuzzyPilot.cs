/*
 * Drives an AI racer on each physics step by picking a target and steering toward it through a
 * steering inference system. The target is the nearest visible trigger object lying between the
 * racer and its tractor, or else the tractor itself. The resulting throttle, steering, airbrake,
 * weapon, boost and pickup inputs are reported through the RaceAi getters. Start builds the field
 * of vision, the look-behind timer and the enemy record, and OnTurnedOn runs Init and subscribes
 * to respawns. Each FixedUpdate steers, then scans enemy racers, then hands the fresh enemy record
 * to the pickup behaviour. Behaviour data comes from the racer's aiType, with pickup-driven
 * overrides taking precedence, and OnTurnedOff undoes the engine scaling and subscriptions.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface.Ai.Behaviours;
using QRCModuleInterface.Ai.BehaviourData;
using QRCModuleInterface.Racer;
using UnityEngine;
using Random = UnityEngine.Random;

namespace QRCModuleInterface.Ai
{
    public abstract class AFuzzyPilot : RaceAi
    {
        public bool drawGizmos = false;

        /// <summary>
        /// The vision angles and box size are read only in Start, when the FieldOfVision is built.
        /// </summary>
        public float visionVerticalAngle = 7f;
        public float visionHorizontalAngle = 10f;
        public float visionWidth = 15f;
        public float visionHeight = 5f;

        public bool allowBoost = true;
        public bool getBoostpads = true;
        /// <summary>
        /// Steering output beyond this magnitude applies the matching airbrake; with 1.2, an
        /// outAngle of -1.5 brakes left and 0.9 brakes neither side.
        /// </summary>
        public float airbrakeAngle = 1.2f;

        /// <summary>
        /// Serves as the field-of-vision range, the cutoff for counting an enemy as in range, and
        /// the denominator of GetCurrentFrontDistanceInPercent.
        /// </summary>
        protected float viewDistance = 200f;
        protected const float TARGET_REACHED_DISTANCE = 150f;
        /// <summary>
        /// Also passed as the percentage to CoinFlip when deciding whether to keep firing.
        /// </summary>
        protected const float TARGET_PASSED_ANGLE = 50f;

        /// <summary>
        /// Followed when no trigger target is chosen; its position also decides which trigger
        /// objects are accepted.
        /// </summary>
        protected Tractor tractor;
        protected IRacerPickups pickups;
        protected SteeringAbility steeringAbility = SteeringAbility.GOOD;

        private enum Direction
        {
            Left,
            Front,
            Right
        }

        /// <summary>
        /// Starts at 10000 in every direction; it is fed to the boost and pickup behaviours and to
        /// the front-distance percentage.
        /// </summary>
        private DirectionInput forwardHits = new DirectionInput(10000.0f, 10000.0f, 10000.0f);
        protected ISteeringInferenceSystem steeringInferenceSystem;
        private BoostBehaviour boostBehaviour;
        private PickupBehaviour pickupBehavour;
        private DefensiveBehaviour defensiveBehaviour;
        private Timer lookBehindTimer;
        private Timer visionScramblerTimer;
        /// <summary>
        /// True only for the step in which the look-behind timer fires. On that step triggers are
        /// not scanned, sighted enemies count as behind, no ranges are recorded and pickups are not
        /// used on their own.
        /// </summary>
        private bool lookBehind;
        /// <summary>
        /// Steering value set by the inference system each step and then nudged by evasion;
        /// GetHorizontal returns it and the airbrake getters compare it against airbrakeAngle.
        /// </summary>
        private float outAngle;
        private TargetObject targetObject;
        private EnemiesInView enemies;
        /// <summary>
        /// Carries GetFireWeapon's decision into GetContinueFireWeapon, so GetFireWeapon must be
        /// polled first.
        /// </summary>
        private Boolean continueShooting;


        /// <summary>
        /// Measures intervals against Time.realtimeSinceStartup, so it is not slowed by the game's
        /// time scale; a startTime of 0 counts the interval from application start.
        /// </summary>
        public class Timer
        {
            public float startTime;
            public float interval;

            public Timer()
            {
            }

            public Timer(float interval)
            {
                this.interval = interval;
            }

            /// <summary>
            /// After a reset the timer counts as expired as soon as the application has run longer
            /// than the interval.
            /// </summary>
            public void Reset()
            {
                this.startTime = 0.0f;
            }

            public bool IsIntervalReached()
            {
                // The comparison is strict: with startTime 10 and interval 1, the timer is reached
                // only after more than 11 seconds of real time.
                return (double) this.startTime + (double) this.interval < (double) Time.realtimeSinceStartup;
            }

            /// <summary>
            /// Returns true at most once per interval and restarts the interval from now; with
            /// lookBehindTimer's 1 second this makes lookBehind true about once per second.
            /// </summary>
            public bool SetStartTimeIfIntervalReached()
            {
                if (this.IsIntervalReached())
                {
                    this.startTime = Time.realtimeSinceStartup;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Rebuilt by CheckForOtherRacers each step. Only the first inRange entries of ranges are
        /// current, and older values beyond that count stay in the array.
        /// </summary>
        public class EnemiesInView
        {
            public bool isEnemyInFront;
            public bool isEnemyBehind;
            public bool isEnemyNear;
            public bool canShoot;
            public int inRange;
            public float[] ranges;

            /// <summary>
            /// The array length caps how many in-range enemies a single step can record.
            /// </summary>
            public EnemiesInView(int maxPlayerCount)
            {
                this.ranges = new float[maxPlayerCount];
            }
        }

        public abstract bool IsFirst();

        protected abstract void InitTractor();

        protected abstract int GetTier();

        protected abstract int GetMaxPlayerCount();

        /// <summary>
        /// Init creates the behaviours, steering system and tractor that FixedUpdate uses, so it
        /// must run before the pilot starts working.
        /// </summary>
        protected override void OnTurnedOn()
        {
            this.Init();
            this.racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRespawn);
        }

        /// <summary>
        /// Clears the current target, deactivates the behaviours and destroys the tractor's
        /// GameObject. It then divides the engine scaling back out and removes both event handlers.
        /// </summary>
        protected override void OnTurnedOff()
        {
            this.targetObject.GameObject = null;
            if (this.pickupBehavour != null)
                this.pickupBehavour.Deactivate();
            if (this.defensiveBehaviour != null)
                this.defensiveBehaviour.Deactivate();
            if (this.tractor != null)
                UnityEngine.Object.Destroy((UnityEngine.Object) ((Component) this.tractor).gameObject);
            // Must run once for each Init: skipping it leaves the engine scaled, and a second call
            // divides the modifiers out twice.
            this.ResetEngine();
            if (racer != null)
            {
                this.racer.ExternalModifiers.ModifierAdded -= this.OnModifierAdded;
                this.racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED,
                    OnRespawn);
            }
        }

        private void OnRespawn(object sender, ActionEventArgs args)
        {
            tractor.Reset();
        }

        /// <summary>
        /// Throttle is always full; AI types differ in speed through the gear speeds scaled in
        /// InitSteeringAbility.
        /// </summary>
        public override float GetVertical()
        {
            return 1f;
        }

        public override float GetHorizontal()
        {
            return this.outAngle;
        }

        public override bool GetFireWeapon()
        {
            // Fires only when an enemy is in the attack cone, the pickup is not replacing the
            // primary weapon, and the temperature percentage is below the allowed limit.
            continueShooting = this.enemies.canShoot && !this.pickupBehavour.UseInsteadOfPrimaryWeapon && this.IsTemperatureBelowAllowed();
            return continueShooting;
        }

        /// <summary>
        /// While a burst runs, each poll stops it if the cooler is too hot and otherwise continues
        /// on CoinFlip(50). The burst ends on the first failed flip, and without a running burst
        /// the result stays false.
        /// </summary>
        public override bool GetContinueFireWeapon()
        {
            if (continueShooting)
            {
                if (!this.IsTemperatureBelowAllowed())
                {
                    continueShooting = false;
                }
                else
                {
                    continueShooting = CoinFlip(TARGET_PASSED_ANGLE);
                }
            }

            return continueShooting;
        }

        /// <summary>
        /// Airbrakes stay off until the vision-scrambler duration has passed since the last
        /// scrambler modifier; with a duration of 3 and a modifier at 10 s, they return after 13 s.
        /// </summary>
        public override float GetAirbrakeLeft()
        {
            return this.visionScramblerTimer.IsIntervalReached() &&
                   this.outAngle < -this.airbrakeAngle
                ? 1f
                : 0.0f;
        }

        public override float GetAirbrakeRight()
        {
            return this.visionScramblerTimer.IsIntervalReached() &&
                   this.outAngle > this.airbrakeAngle
                ? 1f
                : 0.0f;
        }

        public override bool GetBoost()
        {
            return this.allowBoost && this.boostBehaviour.GetBoost(this.forwardHits);
        }

        public override bool GetUsePickup()
        {
            // A pickup is used on its own only on normal steps, but when it replaces the primary
            // weapon it is used whenever an enemy is in the attack cone, even on look-behind
            // steps.
            if ((!this.lookBehind && this.pickupBehavour.UsePickup) ||
                (this.pickupBehavour.UseInsteadOfPrimaryWeapon && this.enemies.canShoot))
            {
                return true;
            }

            return false;
        }

        public override bool GetDropPickup()
        {
            return this.pickupBehavour.DropPickup;
        }

        public override int GetActivePickup()
        {
            return this.pickupBehavour.SelectPickup;
        }

        public override bool GetNextPickup()
        {
            return this.pickupBehavour.SwitchPickup;
        }

        public override bool GetDashLeft()
        {
            return false;
        }

        public override bool GetDashRight()
        {
            return false;
        }

        public float GetCurrentFrontDistanceInPercent()
        {
            // With the initial front distance of 10000 and a viewDistance of 200 this yields 5000.
            return this.GetPercentage(this.forwardHits.FrontDistance, this.viewDistance);
        }

        public float GetCurrentTemperature()
        {
            // A percentage of the maximum: 60 of 120 gives 50, which IsTemperatureBelowAllowed
            // compares against ProhibitTemperatureRise.
            return this.GetPercentage(this.racer.ExternalCooler.CurrentTemperature,
                this.racer.ExternalCooler.MaxTemperature);
        }

        public bool IsTemperatureBelowAllowed()
        {
            return GetCurrentTemperature() < aiType.AiTypeData.ProhibitTemperatureRise;
        }

        public float GetCurrentEnergy()
        {
            return this.GetPercentage(this.racer.ExternalEngine.CurrentEnergy, this.racer.ExternalEngine.MaxEnergy);
        }

        public float GetCurrentArmor()
        {
            return this.GetPercentage(this.racer.ExternalArmor.CurrentArmor, this.racer.ExternalArmor.MaxArmor);
        }

        /// <summary>
        /// Each GetCurrent…Behaviour returns the pickup behaviour's override when one is set,
        /// otherwise the aiType default; pickup data itself has no override.
        /// </summary>
        public BoostBehaviourData GetCurrentBoostBehaviour()
        {
            return this.pickupBehavour.ChangedBoostBehaviour == null
                ? this.aiType.BoostBehaviour
                : this.pickupBehavour.ChangedBoostBehaviour;
        }

        public EnergyBehaviourData GetCurrentEnergyBehaviour()
        {
            return this.pickupBehavour.ChangedEnergyBehaviour == null
                ? this.aiType.EnergyBehaviour
                : this.pickupBehavour.ChangedEnergyBehaviour;
        }

        public OffensiveBehaviourData GetCurrentOffensiveBehaviour()
        {
            return this.pickupBehavour.ChangedOffensivebehaviour == null
                ? this.aiType.OffensiveBehaviour
                : this.pickupBehavour.ChangedOffensivebehaviour;
        }

        public DefensiveBehaviourData GetCurrentDefensiveBehaviour()
        {
            return this.pickupBehavour.ChangedDefensiveBehaviour == null
                ? this.aiType.DefensiveBehaviour
                : this.pickupBehavour.ChangedDefensiveBehaviour;
        }

        public PathfindingBehaviourData GetCurrentPathfindingBehaviour()
        {
            return this.pickupBehavour.ChangedPathfindingBehaviour == null
                ? this.aiType.PathfindingBehaviour
                : this.pickupBehavour.ChangedPathfindingBehaviour;
        }

        public PickupBehaviourData GetCurrentPickupBehaviour()
        {
            return this.aiType.PickupBehaviour;
        }

        public static bool CoinFlip(float percentage)
        {
            // With integer bounds, Random.Range excludes 100, so rand runs from 0 to 99; a
            // percentage of 50 passes for 0 through 50, which is 51 of 100 values.
            var rand = Random.Range(0, 100);
            return rand <= percentage;
        }

        /// <summary>
        /// True if any object of any target group lies strictly closer than range; unlike trigger
        /// selection, this check does not skip inactive objects.
        /// </summary>
        public bool IsTargetInRange(int range)
        {
            foreach (var targetObject in targetObjectsList)
            {
                foreach (var obj in targetObject.Objects)
                {
                    if (Vector3.Distance(obj.transform.position, transform.position) < range)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected virtual void Start()
        {
            this.FieldOfVision = new FieldOfVision(this.transform, this.viewDistance, this.visionHorizontalAngle,
                this.visionVerticalAngle, this.visionWidth, this.visionHeight);
            this.lookBehindTimer = new Timer(1f);
            // The enemy range array is sized once here from GetMaxPlayerCount.
            this.enemies = new EnemiesInView(GetMaxPlayerCount());
        }

        private void Init()
        {
            // Order matters here. InitBehaviours creates visionScramblerTimer, which
            // OnModifierAdded writes once InitVisionScramblerBehaviour subscribes. InitSteering
            // reads the steeringAbility set by InitSteeringAbility, otherwise the default GOOD
            // would be used.
            pickups = racer.ExternalPickups;
            this.InitBehaviours();
            this.InitSteeringAbility();
            this.InitSteering();
            this.InitTractor();
            InitVisionScramblerBehaviour();
        }

        private void OnModifierAdded(object sender, RacerModifiers.ModifierListChangedEventArgs e)
        {
            // Only modifiers of the vision-scrambler type restart the timer that suppresses
            // airbrakes.
            if (e.Modifier.GetModifierTypeAsInt() ==
                (int) RacerAttributesEventDispatcher.EventTypes.VISIONSCRAMBLER_CHANGED)
            {
                visionScramblerTimer.startTime = Time.realtimeSinceStartup;
            }
        }


        protected void InitVisionScramblerBehaviour()
        {
            this.racer.ExternalModifiers.ModifierAdded += this.OnModifierAdded;
        }

        protected void InitSteeringAbility()
        {
            // Scales every gear speed and both turn limits by the AI type's modifiers; a
            // SpeedModificator of 1.1 turns a gear speed of 100 into 110, and ResetEngine divides
            // it back to 100.
            this.steeringAbility = aiType.AiTypeData.SteeringAbility;
            float[] gearSpeeds = this.racer.ExternalEngine.GearSpeeds;
            for (int i = 0; i < gearSpeeds.Length; ++i)
                gearSpeeds[i] *= aiType.AiTypeData.SpeedModificator;
            this.racer.ExternalEngine.GearSpeeds = gearSpeeds;
            this.racer.ExternalEngine.MinTurn *= aiType.AiTypeData.TurnModificator;
            this.racer.ExternalEngine.MaxTurn *= aiType.AiTypeData.TurnModificator;
        }

        protected void ResetEngine()
        {
            // Restoration divides by the current aiType's modifiers, so aiType must not change
            // between InitSteeringAbility and this call.
            if (this.racer != null)
            {
                float[] gearSpeeds = this.racer.ExternalEngine.GearSpeeds;
                for (int i = 0; i < gearSpeeds.Length; ++i)
                    gearSpeeds[i] /= aiType.AiTypeData.SpeedModificator;
                this.racer.ExternalEngine.GearSpeeds = gearSpeeds;
                this.racer.ExternalEngine.MinTurn /= aiType.AiTypeData.TurnModificator;
                this.racer.ExternalEngine.MaxTurn /= aiType.AiTypeData.TurnModificator;
            }
        }

        protected void InitBehaviours()
        {
            visionScramblerTimer = new Timer(aiType.AiTypeData.VisionScramblerDuration);
            this.boostBehaviour = new BoostBehaviour(this, this.racer);
            pickupBehavour = new PickupBehaviour(this, this.racer);
            defensiveBehaviour = new DefensiveBehaviour(this, this.racer);
        }

        protected void InitSteering()
        {
            this.steeringInferenceSystem = this.steeringFactory.CreateSteeringInferenceSystem(
                this.racer.ExternalEngine,
                this.steeringAbility);
        }

        protected virtual void FixedUpdate()
        {
            if (!this.Working)
                return;
            Debug.DrawLine(transform.position, this.tractor.CachedTransform.position, Color.red);
            // Step order matters: lookBehind is decided first and Drive updates the field of
            // vision and the steering. CheckForOtherRacers then tests enemies against that updated
            // field, and the pickup behaviour reads the freshly built enemy record.
            this.lookBehind = this.lookBehindTimer.SetStartTimeIfIntervalReached();
            Drive();
            CheckForOtherRacers();
            this.pickupBehavour.Update(this.enemies, this.forwardHits);
        }

        private void Drive()
        {
            if (!lookBehind)
            {
                foreach (var targetObjects in targetObjectsList)
                {
                    CheckForPositiveTriggers(targetObjects);
                }
            }

            // Falls back to following the tractor when no trigger object is targeted.
            Transform target = this.targetObject.GameObject == null
                ? this.tractor.CachedTransform
                : this.targetObject.GameObject.transform;
            Vector3 toTarget = target.position - this.transform.position;
            float pitch = this.CalculateVerticalAngle(this.transform.forward, toTarget, true);
            // The signed pitch to the target becomes a rotation about the racer's right axis,
            // which FieldOfVision.Update receives together with the look-behind flag.
            Quaternion spreadTotal = Quaternion.AngleAxis(pitch, this.transform.right);
            this.FieldOfVision.Update(spreadTotal, this.lookBehind);
            // A target within 150 units, or more than 50 degrees off the heading, is dropped. This
            // step still steers at its position, and the next step picks a new trigger or the
            // tractor.
            if (this.HasReached(target.position) || this.HasPassed(target.position))
                this.targetObject.GameObject = null;
            this.steeringInferenceSystem.Inference(this.transform, target.position, out this.outAngle);
            AddProjectileEvasion();
        }

        private void AddProjectileEvasion()
        {
            // Shifts the steering by a fixed 0.3 toward the chosen side, after inference so the
            // shift is not overwritten.
            if (defensiveBehaviour.GetEvade())
            {
                if (defensiveBehaviour.GetEvadeLeft())
                {
                    outAngle -= 0.3f;
                }
                else
                {
                    outAngle += 0.3f;
                }
            }
        }

        private bool HasReached(Vector3 position)
        {
            return (double) Vector3.Distance(position, this.transform.position) < 150.0;
        }

        private bool HasPassed(Vector3 position)
        {
            // The angle is unsigned, so a target 60 degrees to either side counts as passed.
            return (double) this.CalculateHorizontalAngle(this.transform.forward, position - this.transform.position,
                false) > 50.0;
        }

        private void CheckForPositiveTriggers(TargetObjects objects)
        {
            // A group is considered only when there is no current target or its priority is at
            // least the current target's, and its Condition holds.
            if (!((this.targetObject.GameObject == null ||
                   this.targetObject.Priority <= objects.Priority)) || !objects.Condition)
                return;
            float nearestDistance = float.MaxValue;
            float distance;
            for (int index = 0; index < objects.Objects.Length; ++index)
            {
                GameObject candidate = objects.Objects[index];
                if (candidate.active)
                {
                    Vector3 position = candidate.transform.position;
                    // An angle above 140 degrees between the tractor-to-candidate and
                    // racer-to-candidate vectors means the candidate lies roughly between the
                    // racer and the tractor.
                    float angle = Vector3.Angle(position - this.tractor.CachedTransform.position,
                        position - this.transform.position);
                    // nearestDistance resets on each call. Within a group the nearest object wins, but a
                    // later qualifying group replaces that choice even if its object is farther
                    // away.
                    if (this.FieldOfVision.IsInside(position) && (double) angle > 140.0 &&
                        (double) (distance = Vector3.Distance(position, this.transform.position)) < (double) nearestDistance)
                    {
                        nearestDistance = distance;
                        this.SetTarget(objects, index);
                    }
                }
            }
        }

        private float CalculateHorizontalAngle(Vector3 origin, Vector3 targetDirection, bool signed = true)
        {
            // The double cross product removes targetDirection's component along the racer's up
            // axis. The angle to origin is then measured, and a dot product of zero or less gives
            // the negative sign.
            Vector3 rhs = Vector3.Cross(targetDirection, this.transform.up);
            Vector3 rotated = Vector3.Cross(rhs, -this.transform.up);
            float angle = Vector3.Angle(origin, rotated);
            if (signed)
                angle *= (double) Vector3.Dot(rotated, Vector3.Cross(origin, this.transform.up)) <= 0.0 ? -1f : 1f;
            return angle;
        }

        private float CalculateVerticalAngle(Vector3 origin, Vector3 targetDirection, bool signed = true)
        {
            // Same projection about the racer's right axis, giving the pitch of targetDirection
            // relative to origin.
            Vector3 rhs = Vector3.Cross(targetDirection, this.transform.right);
            Vector3 rotated = Vector3.Cross(rhs, -this.transform.right);
            float angle = Vector3.Angle(origin, rotated);
            if (signed)
                angle *= (double) Vector3.Dot(targetDirection,
                             Vector3.Cross(this.transform.right, origin)) <= 0.0
                    ? -1f
                    : 1f;
            return angle;
        }

        private void SetTarget(TargetObjects targetObjects, int index)
        {
            this.targetObject.GameObject = targetObjects.Objects[index];
            this.targetObject.Position = targetObjects.Objects[index].transform.position;
            // Storing the priority keeps later lower-priority groups from replacing this target.
            this.targetObject.Priority = targetObjects.Priority;
        }

        private void CheckForOtherRacers()
        {
            this.enemies.inRange = 0;
            this.enemies.isEnemyInFront = false;
            this.enemies.isEnemyNear = false;
            this.enemies.canShoot = false;
            // isEnemyBehind is cleared only on look-behind steps, so it keeps its value for about
            // a second between them.
            if (lookBehind)
            {
                this.enemies.isEnemyBehind = false;
            }

            for (int index = 0; index < enemyRacers.Count; ++index)
            {
                var gameObject = enemyRacers[index].UnityObject;
                if (enemyRacers[index].IsDead || gameObject == null || !gameObject.active)
                    continue;
                bool isInside = this.FieldOfVision.IsInside(gameObject.transform.position);
                // On normal steps only the first visible enemy sets isEnemyInFront. On look-behind
                // steps isEnemyInFront stays false after the reset, so any visible enemy sets
                // isEnemyBehind.
                if (!this.enemies.isEnemyInFront && isInside)
                {
                    if (lookBehind)
                    {
                        this.enemies.isEnemyBehind = true;
                    }
                    else
                    {
                        this.enemies.isEnemyInFront = true;
                    }


                }

                float distance = Vector3.Distance(transform.position, gameObject.transform.position);
                // Ranges are recorded only on normal steps, and only for visible enemies within
                // viewDistance.
                if (distance < viewDistance && isInside == true && !lookBehind)
                {
                    this.enemies.ranges[this.enemies.inRange] = distance;
                    ++this.enemies.inRange;
                }

                var offensiveBehaviour = GetCurrentOffensiveBehaviour();
                // canShoot ignores the field of vision: any enemy inside AttackRange and within
                // AttackAngle on either side sets it.
                if (!this.enemies.canShoot && ((double) distance < offensiveBehaviour.AttackRange &&
                                               (double) this.CalculateHorizontalAngle(this.transform.forward,
                                                   gameObject.transform.position - this.transform.position, false) <
                                               offensiveBehaviour.AttackAngle))
                    this.enemies.canShoot = true;
            }

            // isEnemyNear becomes true only if at least one range was recorded this step.
            if (this.enemies.inRange <= 0)
                return;
            this.enemies.isEnemyNear = true;
        }

        private float GetPercentage(float value, float max)
        {
            // For example, a value of 30 with a max of 120 gives 25; a max of 0 gives infinity or
            // NaN.
            return value / max * 100f;
        }

        private bool HasFreePickupSlots()
        {
            // Returns true as soon as any slot has zero or fewer charges.
            for (int index = 0; index < pickups.SlotCount; ++index)
            {
                if (pickups.GetCharges(index) <= 0)
                    return true;
            }

            return false;
        }
    }
}
