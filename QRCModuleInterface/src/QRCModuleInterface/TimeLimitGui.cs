using System;
using UnityEngine;

namespace QRCModuleInterface {

	/// <summary>
	/// A small GUI element, that can be added as a UIModule to the GuiController, that displays the progress and the remaining time of a time limited race.
	/// </summary>
	public class TimeLimitGui : AbstractRacerGuiController {

		/// <summary>
		/// the underscore object that will be updated with the race progress.
		/// </summary>
		public GameObject countdownSlider;

		/// <summary>
		/// the underscore object that will be updated with the race time.
		/// </summary>
		public GameObject countdownTime;
		
		private ITimeLimitedRace myRace;
		
		/// <summary>
		/// Called when this object is added to the GUI updater list.
		/// </summary>
		protected override void OnActivation()
		{
			// If Match is not an ITimeLimitedRace, myRace stays null and the slider and time text
			// are left untouched.
			myRace= Match as ITimeLimitedRace;
		}

		/// <summary>
		/// Called when this object is removed from the GUI updater list.
		/// </summary>
		protected override void OnDeactivation()
		{
			myRace = null;
		}

		/// <summary>
		/// Called every frame.
		/// </summary>
		protected override void OnUpdate() {
			if (myRace != null) {
				// A Duration of zero or less marks an untimed race; checking it first also keeps
				// the division below from dividing by zero.
				bool isTimed = myRace.Duration > 0;
				// Fraction of time used, e.g. 30 of 120 seconds gives 0.25; it is not clamped once
				// RaceTime exceeds Duration.
				float timedSlider = isTimed ? myRace.RaceTime / myRace.Duration : 0;
				SetSlider(countdownSlider, timedSlider);
				
				// Remaining time, e.g. 120 - 30 gives 90 seconds; it turns negative once RaceTime
				// passes Duration.
				string timedText = isTimed ? TimeStringFromSeconds(myRace.Duration - myRace.RaceTime) : "--:--:--";
				SetText(countdownTime, timedText);
			}
		}
		
		void Start () {
			// Found by name in Start, so the public fields set in the inspector are overwritten
			// here.
			countdownSlider = FindChildRecursively("Progress Bar");
			countdownTime = FindChildRecursively("VAR_Time");
		}
	}
}
