/*
 * Keeps a racer's external weapons blocked for a safe period after the race countdown. Init
 * subscribes to the COUNTDOWN_ENDED broadcast. When it fires, each external weapon gets a
 * WeaponBlockModifier lasting safeTime, and if requested, WEAPONS_UNLOCKED is triggered once
 * safeTime has passed. OnDestroy removes the subscription and uses the dispatcher stored by Init.
 */
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

namespace QRCModuleInterface
{
    public class WeaponDelayedReleaseBehavior : MonoBehaviour
    {
        private IRacerBase rBase;
        private GameEventDispatcher eventDispatcher;
        private float safeTime = 0f;
        private bool sendSignal = false;

        public void Init(IRacerBase racer, GameEventDispatcher dispatcher, float safeTime, bool sendSignalOnEnd)
        {
            rBase = racer;            
            eventDispatcher = dispatcher;
            this.safeTime = safeTime;
            sendSignal = sendSignalOnEnd;
            eventDispatcher.SubscribeBroadcast(GameEventDispatcher.EventType.COUNTDOWN_ENDED, HandleCountdownEnded);
        }

        private void OnDestroy()
        {
            rBase = null;
            eventDispatcher.UnsubscribeBroadcast(GameEventDispatcher.EventType.COUNTDOWN_ENDED, HandleCountdownEnded);
            eventDispatcher = null;
        }

        private void HandleCountdownStarted(object sender, ActionEventArgs args)
        {
        }

        private void HandleCountdownEnded(object sender, ActionEventArgs args)
        {
            foreach (IRacerWeapon iw in rBase.ExternalWeapons)
            {
                WeaponBlockModifier wbm = new WeaponBlockModifier(iw, safeTime);
                rBase.ExternalModifiers.Add(wbm);
            }            
            if (sendSignal)
            {
                // The delay equals safeTime so the unlock signal lines up with the end of the
                // block modifiers. Invoke finds SendSignal by name.
                Invoke("SendSignal", safeTime);
            }
        }

        private void SendSignal()
        {
            eventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.WEAPONS_UNLOCKED);
        }
    }
}
