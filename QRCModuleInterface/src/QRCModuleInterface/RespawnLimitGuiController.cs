using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

namespace QRCModuleInterface {
	internal class RespawnLimitGuiController : AbstractRacerGuiController {
		
		private int limit= 0;
		private int deaths= 0;
		
		public GameObject respawnCount;
		private ARace myRace;
		
		
		// Called when this object is added to the GUI updater list.
		protected override void OnActivation() {
			myRace = Match as ARace;
			// Match is cast with "as" and dereferenced right away, so this controller assumes the
			// current match is an ARace.
			limit = myRace.PlayerRespawnLimit;
			RacerDeathRespawnBehaviour byDeathBehaviour = Player.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
			if (byDeathBehaviour != null) {
				// Starts from the deaths already counted on the racer, so a counter activated
				// mid-race shows the correct remainder.
				deaths = byDeathBehaviour.deaths;
			}
			else {
				deaths = 0;
			}
			
			// Must be paired with the unsubscribe in OnDeactivation, or a deactivated controller
			// would keep counting deaths.
			Player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandlePlayerDeath);
			SetDisplayText();
		}
		
		// Called when this object is removed from the GUI updater list.
		protected override void OnDeactivation() {
			Player.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandlePlayerDeath);
			myRace = null;
		}
		
		protected override void OnUpdate() {
		}
		
		// Use this for initialization
		void Start () {
			// Find UI elements
			respawnCount = FindChildRecursively("VAR_Respawn_Count");
			// Start can run after OnActivation, so the text is set again once the label object has
			// been found.
			SetDisplayText();
		}
		
		public void HandlePlayerDeath(object sender, ActionEventArgs args) {
			deaths++;
			SetDisplayText();
		}
		
		private void SetDisplayText() {
			// The remainder is not clamped: with a limit of 3 and 4 deaths this shows "x -1".
			SetText(respawnCount, "x " + (limit - deaths));
		}
	}
}
