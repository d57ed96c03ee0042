using System.Collections.Generic;
using UnityEngine;

namespace QRCModuleInterface {

    /// <summary>
    /// Defines the behaviour that is used to spawn objects on the track.
    /// This can be used to instantiate prefabs in a certain fashion.
    /// </summary>
    public interface ISpawnBehaviour {

        /// <summary>
        /// Spawns a prefab relative to the given checkpoint using the specified spawn properties.
        /// </summary>
        /// <param name="checkpoint">The checkpoint that points to the spawn location. Please use it to geomterically relate the spawning to the track.</param>
        /// <param name="spawn">Contains all the information necessary to spawn a prefab, e.g. the position, the prefab template id, the spawning behaviour
        /// and user-defined arguments for your custom implementation of this interface.</param>
        List<GameObject> Spawn(ICheckpoint checkpoint, Spawnable spawn);
    }
}
