using System.Collections.Generic;
using UnityEngine;

namespace QRCModuleInterface {

    /// <summary>
    /// <see cref="ITrack"/>s represent a race track on which ships race.
    /// </summary>
    public interface ITrack {

        /// <summary>
        /// The name of the track.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the unique track identifier (same as in data mapping).
        /// </summary>
        int ID { get; }

        /// <summary>
        /// All of the colliders that compose the track ground.
        /// </summary>
        IList<Collider> TrackGroundColliders { get; }

        /// <summary>
        /// Returns the forward drivable colliders.
        /// </summary>
        IList<Collider> TrackGroundForwardColliders { get; }

        /// <summary>
        /// Returns the backward drivable colliders.
        /// </summary>
        IList<Collider> TrackGroundBackwardColliders { get; }

        /// <summary>
        /// All the colliders that represent the track walls.
        /// </summary>
        IList<Collider> TrackWallColliders { get; }

        /// <summary>
        /// If present, all the colliders that represent the track shell.
        /// If there is no shell, it will be an empty list.
        /// </summary>
        IList<Collider> TrackShellColliders { get; }

        /// <summary>
        /// Returns ALL the colliders that compose the track.
        /// </summary>
        IList<Collider> TrackAllColliders { get; }

        /// <summary>
        /// All the pickup pads on the track.
        /// </summary>
        IDictionary<int, IPickupTrigger> PickupPads { get; }

        /// <summary>
        /// All the trigger pads on the track.
        /// </summary>
        IList<ITrigger> TriggerPads { get; }

        /// <summary>
        /// Returns all of the checkpoints that make up the track.
        /// </summary>
        IList<ICheckpoint> StageCheckpoints { get; }

        /// <summary>
        /// Returns if this track allows backward racing.
        /// </summary>
        bool AllowsBackward { get; }

        /// <summary>
        /// Setups the track by enabling pads valid for the given tier and track direction.
        /// </summary>
        /// <param name="tier">The tier that the track should use.</param>
        /// <param name="direction">The track direction.</param>
        void SetupTriggerPads(int tier, TrackDirection direction);

        /// <summary>
        /// Updates the colliders of the track pads to match the new primitive type.
        /// Also sets the order in which pickups appear in the trigger pads.
        /// </summary>
        /// <param name="tier">The tier that the track should use.</param>
        /// <param name="configType">The type of pickup queue.</param>
        void SetPickupConfiguration(int tier, int configType);

        /// <summary>
        /// Returns the checkpoint manager for this track.
        /// </summary>
        ICheckpointManager GetCheckointManager();
    }
}
