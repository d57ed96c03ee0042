using UnityEngine;

namespace QRCModuleInterface {
	/// <summary>
	/// A small GUI element, that can be added as a UIModule to the GuiController, that displays the buff count of the current race.
	/// </summary>
	public class BuffCounterGui : AbstractRacerGuiController {

		/// <summary>
		/// the underscore object that will be updated with the buff.
		/// </summary>
		private GameObject label;

		/// <summary>
		/// the race from the match manager.
		/// </summary>
		private IBuffRace match;

		/// <summary>
		/// Called when this object is added to the GUI updater list.
		/// </summary>
		protected override void OnActivation()
		{
			// If Match is not an IBuffRace, match stays null and OnUpdate draws nothing, so the
			// label keeps whatever text it had.
			match= Match as IBuffRace;
			label= FindChildRecursively("VAR_BuffCounter");	
		}

		/// <summary>
		/// Called when this object is removed from the GUI updater list.
		/// </summary>
		protected override void OnDeactivation()
		{
			// Clearing the race reference stops OnUpdate from writing to the label after
			// deactivation.
			match= null;
		}

		/// <summary>
		/// Called every frame.
		/// </summary>
		protected override void OnUpdate()
		{
			if (match != null) {
				// Rewrites the label text every frame, even when the count has not changed.
				SetText(label, ""+match.BuffCount);
			}
		}
	}
}
