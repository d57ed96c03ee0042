/*
 * Immutable set of conditions for when the AI uses a pickup, all supplied to the constructor and
 * exposed through properties with private setters. Values are stored as passed without range
 * checks, so Probability and TemperatureOver keep whatever float the caller gives and Range may be
 * negative. The class holds data only; nothing in it evaluates these conditions.
 */
using System;

namespace QRCModuleInterface.Ai.BehaviourData
{
    public class PickupUsageData
    {
        public int TargetsInRange { get; private set; }
        public bool PositiveTriggerInRange { get; private set; }
        public int Range { get; private set; }
        public bool NotFirst { get; private set; }
        public bool InsteadOfPrimaryWeapon { get; private set; }
        public bool TargetBehind { get; private set; }
        public bool FrontClear { get; private set; }
        public bool OnHit { get; private set; }
        public float TemperatureOver { get; private set; }
        public float Probability { get; private set; }
        public bool UseAfterExpired { get; private set; }

        public PickupUsageData(int targetsInRange, bool positiveTriggerInRange, int range, bool notFirst, bool
                    insteadOfPrimaryWeapon, bool targetBehind, bool frontClear, bool onHit, float temperatureOver, float probability, bool
                    useAfterExpired)
        {
            TargetsInRange = targetsInRange;
            PositiveTriggerInRange = positiveTriggerInRange;
            Range = range;
            NotFirst = notFirst;
            InsteadOfPrimaryWeapon = insteadOfPrimaryWeapon;
            TargetBehind = targetBehind;
            FrontClear = frontClear;
            OnHit = onHit;
            TemperatureOver = temperatureOver;
            Probability = probability;
            UseAfterExpired = useAfterExpired;
        }
    }
}
