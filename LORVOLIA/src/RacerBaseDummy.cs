using System;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
 
public class RacerBaseDummy : MonoBehaviour, IRacerBase
{
    #region map variables

    /// <summary>
    /// GetComponent runs on every access and yields null when the GameObject lacks the matching
    /// dummy component.
    /// </summary>
    public ICheckpointRecorder CheckpointRecorder    { get { return GetComponent<CheckpointRecorderDummy>(); } }
    public IRacerArmor         ExternalArmor         { get; set; }
    public IRacerBooster       ExternalBooster       { get; set; }
    public IRacerCooler        ExternalCooler        { get; set; }
    public IRacerEngine        ExternalEngine        { get { return GetComponent<EngineDummy>(); } }
    public IRacerGravMechanics ExternalGravMechanics { get { return GetComponent<GravitationMechanicsDummy>(); } }
    public IRacerModifierList  ExternalModifiers     { get; set; }
    public IRacerPickups       ExternalPickups       { get; set; }
    public IRacerShield        ExternalShield        { get; set; }
    public IRacerWeapon[]      ExternalWeapons       { get; set; }
    public IPickupWeapon       PickupWeapon          { get; set; }
    public IGameModeInfo       GameModeInfo          { get; set; }
    public bool                InputSoundsActivated  { get; set; }
    public bool                IsDead                { get; set; }
    public Transform           MineLayerMuzzle       { get; set; }
    public IManufacturerQuirk  Quirk                 { get; set; }
    public Transform           SecondaryWeaponMuzzle { get; set; }
    public IShipConfigInfo     ShipInfo              { get; set; }
    public GameObject          UnityObject           { get { return gameObject; } }
    #endregion

    void Awake()
    {
        // Tagged in Awake so tag-based lookups find the racer before any Start runs.
        gameObject.tag = "Racer";
        // Only ExternalModifiers gets a default; the other settable interface properties stay null
        // until assigned.
        ExternalModifiers = new ModifierList();
    }

    public void Activate(IGameModeInfo gameModeInfo) { }

    public void ApplyDamage(float damageValue, float shieldMultiplier, IDamageSource source) { }

    public void ApplyDamageForce(Vector3 forceVector, Vector3 sourcePos, ForceMode mode, float hitModDuration) { }

    public void Deactivate() { }

    public void Die(IDamageSource source) { }

    public bool IsOnTrigger<T>() where T : ITrigger
    {
        // Reports the racer as never standing on any trigger type.
        return false;
    }

    public void MoveTo(Vector3 pos, Quaternion rot) { }

    public void Respawn(Vector3 position, Quaternion direction, bool removeModifiers, float invulnerabilityDuration) { }

    public void SetupDirection(TrackDirection direction) { }

    public void SubscribeRacerEventHandler(Enum eventId, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventHandler handler) { }

    public void TriggerRacerEvent(Enum eventId, System.Collections.Hashtable data) { }

    public void UnsubscribeRacerEventHandler(Enum eventId, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventHandler handler) { }

    public override bool Equals(object o)
    {
        // Two dummies are equal when their GameObject names match, so same-named racers count as
        // one; anything not a RacerBaseDummy is unequal.
        return o is RacerBaseDummy ? ((RacerBaseDummy)o).name.Equals(name) : false;
    }

    public override int GetHashCode()
    {
        // Hashes the name, consistent with Equals.
        return name.GetHashCode();
    }
}
