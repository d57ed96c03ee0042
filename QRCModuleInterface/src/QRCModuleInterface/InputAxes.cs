using UnityEngine;

namespace QRCModuleInterface {
	/// <summary>
	/// Contains all existing input axe names as statics.
	/// </summary>
	public class InputAxes {

		/// <summary>
		/// How many axis there are.
		/// </summary>
		public const int Count= 4;
		
		/// <summary>
		/// The order must match Count and the indices that GetIndex returns.
		/// </summary>
		public static readonly string[] Names = new string[] {
			"Vertical",
			"Horizontal",
			"AirbrakeLeft",
			"AirbrakeRight"
		};

		/// <summary>
		/// Gets index of the specifed name.
		/// </summary>
		/// <returns>The index.</returns>
		/// <param name="name">Name must match one of the variables specified above.</param>
		public int GetIndex(string name) {
			// Case-sensitive exact match; returns -1 for an unknown name.
			return System.Array.FindIndex(InputAxes.Names, n => n.Equals(name));
		}
	}
}
