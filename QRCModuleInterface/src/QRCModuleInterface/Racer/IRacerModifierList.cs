using QRCModuleInterface.RacerModifiers;
using System;
namespace QRCModuleInterface.Racer {

    /// <summary>
    /// A list for adding and removing <see cref="ARacerModifier"/>s sorted into priority levels.
    /// </summary>
    public interface IRacerModifierList {

        /// <summary>
        /// Triggered when a modifier has been added to a list.
        /// sender = the modifier list.
        /// eventArgs = information about the added modifier.
        /// </summary>
        event EventHandler<ModifierListChangedEventArgs> ModifierAdded;

        /// <summary>
        /// Triggered when a modifier has been removed from a list.
        /// sender = the modifier list.
        /// eventArgs = information about the removed modifier.
        /// </summary>
        event EventHandler<ModifierListChangedEventArgs> ModifierRemoved;

        /// <summary>
        /// Triggered when a modifier has been updated.
        /// sender = the modifier list.
        /// eventArgs = information about the updated modifier.
        /// </summary>
        event EventHandler<ModifierListChangedEventArgs> ModifierUpdated;


        /// <summary>
        /// Adds the modifier with respect to its <see cref="ARacerModifier.Priority"/>.
        /// </summary>
        /// <param name="mod">The modifier</param>
        /// <returns><c>True</c> when the modifier was not already added and added successfully.</returns>
        bool Add(ARacerModifier mod);

        /// <summary>
        /// Removed the given modifier from this list.
        /// </summary>
        /// <param name="mod">The modifier to remove from list</param>
        /// <returns><c>True</c> when the modifier was successfully removed.</returns>
        bool Remove(ARacerModifier mod);

        /// <summary>
        /// updates the given modifier. triggers a handler called when modifier is changed.
        /// </summary>
        /// <param name="modifier">The modifier that is updated</param>
        void ModifierUpdate(ARacerModifier modifier);

        /// <summary>
        /// Determines whether the specified modifier is contained within this list.
        /// </summary>
        /// <param name="modifier">The modifier.</param>
        /// <returns><c>True</c> when the modifier is contained within.</returns>
        bool Contains(ARacerModifier modifier);

        /// <summary>
        /// Determines whether this list contains a modifier of the specified type.
        /// </summary>
        /// <param name="type">The Type.</param>
        /// <returns>
        ///   <c>true</c> if this list contains a modifier of the specified type; otherwise, <c>false</c>.
        /// </returns>
        bool Contains(Type type);

        /// <summary>
        /// Gets a list of all included modifiers.
        /// </summary>
        /// <returns>All modifiers in a list.</returns>
        ARacerModifier[] GetModifiers();

        /// <summary>
        /// Gets a list of all modifiers of the given type.
        /// </summary>
        /// <typeparam name="T">the type that is used to select and return the list.</typeparam>
        /// <returns>A list of all modifiers of the queried type.</returns>
        T[] GetModifiers<T>() where T : ARacerModifier;

        /// <summary>
        /// Gets the modifier of the given type.
        /// If multiple this gets the first of that type, which has the highest priority.
        /// </summary>
        /// <typeparam name="T">the type that is used to select and return from the list.</typeparam>
        /// <returns>The modifier that is of the queried type.</returns>
        T GetModifier<T>() where T : ARacerModifier;

    }
}
