/*
 * Scales a player's speed each frame through a speed modifier, based on the player's placement
 * relative to a target player. Init subscribes to respawn events and adds the modifier. A respawn
 * re-adds it if it is no longer in the racer's list. OnDestroy unsubscribes and removes it.
 */
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using System.Collections.Generic;

namespace QRCModuleInterface {
    // Handles speed modification

    public class GroupSpeedBehavior : MonoBehaviour {

        public float baseFraction = 0.2f; // up to 20% of normal speed.
        public float perPlaceFraction = 0;

        public float multi;
        IPlayer player;
        IPlayer target;
        IRacerBase rBase;
        ARace race;
        GenericSpeedModifier mod;

        public virtual void Init(IPlayer player, IPlayer target, ARace match)  {
            this.player = player;
            this.target = target;
            race = match;         
            rBase = this.player != null ? this.player.Racer : null;
            if (rBase != null) {
                rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, HandlePlayerRespawn);
                AddGroupSpeedModifier();
            }
        }

        protected void OnDestroy() {
            if (rBase != null) {
                rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, HandlePlayerRespawn);
                if (mod != null) {
                    rBase.ExternalModifiers.Remove(mod);
                    mod = null;
                }
                rBase = null;
            }

            player = null;
            target = null;
            race = null;
        }

        void HandlePlayerRespawn(object sender, ActionEventArgs args) {
            AddGroupSpeedModifier();
        }

        void AddGroupSpeedModifier() {
            // A new modifier is created when none exists or when the stored one is no longer in
            // the racer's modifier list.
            if ((mod == null) || (!rBase.ExternalModifiers.Contains(mod))) {
                mod = new GenericSpeedModifier(rBase.ExternalEngine, -1, 1, 1);
                rBase.ExternalModifiers.Add(mod);
            }
        }

        void Update() {
            if (mod != null) {
                List<IPlayer> arrayList = race.GetPlayerPlacements();
                int placeOfPlayer = arrayList.IndexOf(player);
                int placeOfTarget = arrayList.IndexOf(target);
                multi = 1;
                // The multiplier stays 1 if either player is missing from the placements or both
                // share an index.
                if (placeOfPlayer >= 0 && placeOfTarget >= 0 && placeOfPlayer != placeOfTarget) {
                    multi += (placeOfPlayer < placeOfTarget) ? -baseFraction : baseFraction;
                    // Example: baseFraction 0.2 and perPlaceFraction 0.05, with the player at
                    // index 1 and the target at 3, give 1 - 0.2 - 0.1 = 0.7. With the player at 4
                    // and the target at 1, it is 1 + 0.2 + 0.15 = 1.35.
                    multi += (placeOfPlayer - placeOfTarget) * perPlaceFraction;
                }
                mod.speedMulti = multi;
            }
        }
    }
}
