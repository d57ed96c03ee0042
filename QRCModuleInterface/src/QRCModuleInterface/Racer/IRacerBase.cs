using System.Collections;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface.Ai;
using UnityEngine;

namespace QRCModuleInterface.Racer {
    /// <summary>
    /// Encapsulates all components and behaviours of a ship and manages its visibility.
    /// </summary>
    public interface IRacerBase {

        /// <summary>
        /// Subscribes an <see cref="ActionEventHandler"/> for a given <see cref="eventId"/>.
        /// Internally uses <see cref="GameEventDispatcher.SubscribeEventHandler"/>.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="handler">The event handler.</param>
        void SubscribeRacerEventHandler(System.Enum eventId, ActionEventHandler handler);

        /// <summary>
        /// Removes the given <see cref="handler"/> and it's <see cref="eventId"/>.
        /// Internally uses <see cref="GameEventDispatcher.UnsubscribeEventHandler"/>.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="handler">The event handler.</param>
        void UnsubscribeRacerEventHandler(System.Enum eventId, ActionEventHandler handler);

        /// <summary>
        /// Triggers handling of a racer event.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="data">The <see cref="ActionEventArgs"/> which are applied to each event handler.</param>
        void TriggerRacerEvent(System.Enum eventId, Hashtable data);

        /// <summary>
        /// Collects the IDs of the ship components for a manufacturer, a tier, and a body.
        /// </summary>
        IShipConfigInfo ShipInfo { get; }

        /// <summary>
        /// A convenience method to check if the current Racer is on the given <see cref="ITrigger"/> <see cref="UnityEngine.GameObject"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="ITrigger"/> implementation to check for.</typeparam>
        /// <returns><c>True</c>iff the Racer currently overlaps with the Gameobject of the <see cref="ITrigger"/> implementation.</returns>
        bool IsOnTrigger<T>() where T : ITrigger;

        /// <summary>
        /// Gets a value indicating whether this instance is dead.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dead; otherwise, <c>false</c>.
        /// </value>
        bool IsDead { get; }

        /// <summary>
        /// The <see cref="IRacerEngine"/> component for making the vehicle move into the forward direction 
        /// with a customizable momentum and for limiting its speed.
        /// </summary>
        IRacerEngine ExternalEngine { get; }

        /// <summary>
        /// A <see cref="IRacerGravMechanics"/> component for magnetically binding the vehicle to the racing track.
        /// </summary>
        IRacerGravMechanics ExternalGravMechanics { get; }

        /// <summary>
        /// A <see cref="IRacerBooster"/> component adding energy to the vehicle.
        /// </summary>
        IRacerBooster ExternalBooster { get; }

        /// <summary>
        /// A <see cref="IRacerCooler"/> component radiating the heat of the vehicle with a customizable cooling rate.
        /// </summary>
        IRacerCooler ExternalCooler { get; }

        /// <summary>
        /// A <see cref="IRacerArmor"/> component modeling the taken damage of the vehicle.
        /// </summary>
        IRacerArmor ExternalArmor { get; }

        /// <summary>
        /// A <see cref="IRacerShield"/> component modeling a second layer of the vehicle which can take damage.
        /// </summary>
        IRacerShield ExternalShield { get; }

        /// <summary>
        /// A <see cref="IRacerPickups"/> component managing <see cref="IPickup"/>s
        /// </summary>
        IRacerPickups ExternalPickups { get; }

        /// <summary>
        /// A <see cref="IRacerModifierList"/> component managing for adding and removing <see cref="ARacerModifier"/>s.
        /// </summary>
        IRacerModifierList ExternalModifiers { get; }

        /// <summary>
        /// An array of the weapons a <see cref="IRacerBase"/> has.
        /// </summary>
        IRacerWeapon[] ExternalWeapons { get; }

        /// <summary>
        /// Reference to this <see cref="IRacerBase"/>'s <see cref="IPickupWeapon"/> which fires <see cref="IProjectile"/>s of <see cref="IPickup"/>s.
        /// </summary>
        IPickupWeapon PickupWeapon { get; }

        /// <summary>
        /// A <see cref="ICheckpointRecorder"/> component which registers the track progress of a <see cref="IRacerBase"/>.
        /// </summary>
        ICheckpointRecorder CheckpointRecorder { get; }

        /// <summary>
        /// The ship's manufacturer's quirk.
        /// </summary>
        IManufacturerQuirk Quirk { get; }

        /// <summary>
        /// The root <see cref="GameObject"/> of the ship. Clone this prefab to create a new <see cref="IRacerBase"/>.
        /// </summary>
        GameObject UnityObject { get; }

        /// <summary>
        /// Secondary Weapon muzzle transform.
        /// </summary>
        Transform SecondaryWeaponMuzzle { get; set; }

        /// <summary>
        /// Second layer Secondary Weapon muzzle transform.
        /// </summary>
        Transform MineLayerMuzzle { get; set; }

        ///<summary>
        ///Gets the game mode info of the current game mode.
        ///</summary>
        ///<value> <see cref="IGameModeInfo"/> that contains the current position of the player. </value>
        IGameModeInfo GameModeInfo { get; }

        /// <summary>
        /// Settable by the game mode at runtime as well as readable.
        /// </summary>
        bool InputSoundsActivated { get; set; }

        /// <summary>
        /// Finally kills the racer. This method does not respawn the racer.
        /// </summary>
        void Die(IDamageSource source);

        /// <summary>
        /// Immediately kills the racer and respawns him at the specified location and orientation.
        /// </summary>
        /// <param name="position">The position where the racer should respawn at.</param>
        /// <param name="direction">The angle the racer should respawn at.</param>
        /// <param name="removeModifiers">Flag that indicates if the Racer's modifier list should be cleared.</param>
        /// <param name="invulnerabilityDuration">The invulnerability duration, a parameter for e.g. adding an additional protection modifier. This is "added" to a default duration</param>
        void Respawn(Vector3 position, Quaternion direction, bool removeModifiers, float invulnerabilityDuration);

        /// <summary>
        /// Moves the racer to the given position and rotation.
        /// </summary>
        void MoveTo(Vector3 pos, Quaternion rot);

        /// <summary>
        /// Activates this <see cref="IRacerBase"/> by activating it's components.
        /// </summary>
        void Activate(IGameModeInfo gameModeInfo);

        /// <summary>
        /// Deactivates the racer.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Avoids applying damage while the shield exists
        /// </summary>
        /// <param name="damageValue">The damage value.</param>
        /// <param name="shieldMultiplier">The multiplier applied to the damage on the shield.</param>
        /// <param name="source">The cause of the damage.</param>
        void ApplyDamage(float damageValue, float shieldMultiplier, IDamageSource source);

        /// <summary>
        /// Applies a damage force depending on the type, the source position and the ship's geometry.
        /// </summary>
        /// <param name="forceVector">vector for the damge force.</param>
        /// <param name="sourcePos">position of the source that applied the damage.</param>
        /// <param name="mode">the force mode. mode can be any enum of ForceMode.</param>
        /// <param name="hitModDuration">the hit modifier duration. default value should be 0.25f.</param>
        void ApplyDamageForce(Vector3 forceVector, Vector3 sourcePos, ForceMode mode, float hitModDuration);

        /// <summary>
        /// Setup whether this <see cref="IRacerBase"/> will race towards the track start or finish direction.
        /// </summary>
        /// <param name="direction">The racing direction.</param>
        void SetupDirection(TrackDirection direction);
    }
}
