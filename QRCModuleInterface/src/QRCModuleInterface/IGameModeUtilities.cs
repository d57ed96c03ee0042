using LORVOLIA.GameIndependent.Shared.Assets;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;
using System;
using System.Collections;

namespace QRCModuleInterface {

    /// <summary>
    /// Gives access to specific functionality in a mode independent way.
    /// </summary>
    public interface IGameModeUtilities {

        /// <summary>
        /// Returns an event dispatcher.
        /// </summary>
        /// <returns>The event dispatcher instance.</returns>
        GameEventDispatcher GetGameEventDispatcher();

        /// <summary>
        /// Returns a GUI event dispatcher.
        /// </summary>
        /// <returns>The GUI event dispatcher instance.</returns>
        GUIEventDispatcher GetGUIEventDispatcher();

        /// <summary>
        /// Returns an asset pool farm to build your own pools.
        /// </summary>
        /// <returns>The asset pool farm instance.</returns>
        IAssetPoolFarm<AssetControlledGameObject> GetAssetPoolFarm();

        /// <summary>
        /// Sets up an autopilot for a <see cref="IRacerBase"/>.
        /// </summary>
        /// <param name="rBase">The racer.</param>
        /// <param name="pilot">The autopilot.</param>
        /// <param name="templateId">The id of the new engine.</param>
        /// <returns>True if successful, false otherwise.</returns>
        bool SetupAutopilot(IRacerBase rBase, AAutopilot pilot, int templateId);

        /// <summary>
        /// Loads the track with the specified ID.
        /// </summary>
        /// <param name="trackId">The path id.</param>
        void LoadTrack(int trackId);

        /// <summary>
        /// Runs a callback with a delay of a specified amount of seconds.
        /// (Does <i>not</i> work with modes where Time.timeScale = 0 for pausing)
        /// </summary>
        /// <param name="callback">The callback that should be run later.</param>
        /// <param name="waitSeconds">The delay of the execution.</param>
        /// <param name="persistent">True if the execution should happen even when game mode is inactive, False otherwise (default).</param>
        void RunLater(Action callback, float waitSeconds, bool persistent = false);

        /// <summary>
        /// Starts a coroutine in the host MonoBehaviour of the game mode.
        /// </summary>
        /// <param name="coroutine">The coroutine.</param>
        /// <param name="persistent">True if the execution should happen even when game mode is inactive, False otherwise.</param>
        void StartCoroutine(IEnumerator coroutine, bool persistent = false);

        /// <summary>
        /// Returns the specified entry of a datamap. (e.g. a weapon)
        /// </summary>
        /// <typeparam name="T">The desired type.</typeparam>
        /// <param name="templateId">The datamap id.</param>
        /// <param name="entry">The entry to look for.</param>
        /// <returns>The entry if everything works, the default value otherwise.</returns>
        T GetFromDatamap<T>(int templateId, string entry);

        /// <summary>
        /// Creates an <see cref="IPickup"/> pool to be filled from <see cref="CreatePickup"/>.
        /// </summary>
        /// <param name="id">The pool ID.</param>
        /// <param name="capacity">The mas. amount of <see cref="IPickup"/>s in the pool.</param>
        void CreatePickupPool(int id, int capacity);

        /// <summary>
        /// Creates an <see cref="IPickup"/> with a specified token ID.
        /// </summary>
        /// <param name="id">The pool ID.</param>
        /// <param name="tier">The pickup tier.</param>
        /// <returns>The pickup if the pool exists, null otherwise.</returns>
        IPickup CreatePickup(int id, int tier);
    }
}
