using System;

namespace QRCModuleInterface.RacerModifiers {
	/// <summary>
	/// Denotes the modifier for the event arguments.
	/// </summary>
	public class ModifierListChangedEventArgs : EventArgs {
		
		/// <summary>
		/// The modifier involved.
		/// </summary>
		public readonly ARacerModifier Modifier;

		/// <summary>
		/// Initializes a new instance of the <see cref="ModifierListChangedEventArgs"/> class.
		/// </summary>
		/// <param name="modifier">Modifier.</param>
		public ModifierListChangedEventArgs (ARacerModifier modifier) {
			// Holds a reference to the modifier, not a copy.
			this.Modifier = modifier;
		}
	}
}
