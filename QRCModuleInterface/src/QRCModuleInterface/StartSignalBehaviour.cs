/*
 * Drives the pre-race countdown on clients. SetupCountdownFor works backwards from the race start
 * time through countdownDelays to get each step's start time, then enables the component.
 * FixedUpdate advances one step per tick once that step's time has passed. ThrowStepEvents raises
 * the dispatcher events and the one-shot Ready and Go callbacks, and SetGreen jumps straight to
 * the final step.
 */
using System;
using System.Collections;

using UnityEngine;

using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;

using QRCModuleInterface;

namespace QRCModuleInterface
{
    public class StartSignalBehaviour : MonoBehaviour
    {
        public float[] countdownDelays;

        private bool isSilent = false;

        private int step = -1;
        private double nextStepTime = -1d;
        private double[] stepStartTimes;
        private GameEventDispatcher eventDispatcher = null;


        public event System.Action Ready = null;
        public event System.Action Go = null;

        public float WaitTime {
            get {
                float waittime = 0f;
                for (int i = 0; i < countdownDelays.Length; i++) {
                    waittime += countdownDelays[i];
                }
                return waittime;
            }
        }

        private bool DoesThrowEvents {
            get {
                return !isSilent && eventDispatcher != null;
            }
        }

        public void SetupCountdownFor(double startTime, bool silent, GameEventDispatcher dispatcher)
        {
            // Server doesn't need to do anything about Countdown
            if (Network.isServer)
                return;

            eventDispatcher = dispatcher;

            stepStartTimes = new double[countdownDelays.Length + 1];
            stepStartTimes[countdownDelays.Length ] = startTime;
            isSilent = silent;

            // Delays {1, 1, 1} with start time 100 give step times 97, 98, 99 and 100.
            for (int i = countdownDelays.Length; i > 0; i--)
            {
                stepStartTimes[ i - 1] = stepStartTimes[i] - countdownDelays[i - 1];
            }

            this.step = -1;
            this.nextStepTime = stepStartTimes[0];  

            enabled = true;
        }

        /// <summary>
        /// Clears Ready and Go before jumping, so neither fires. If the countdown had not ended,
        /// the final step events still go out. The dispatcher is then dropped, so no later events
        /// are sent.
        /// </summary>
        public void SetGreen()
        {
            Ready = null;
            Go = null;

            if (step < countdownDelays.Length)
            {
                step = countdownDelays.Length;
                ThrowStepEvents(this, step);
            }

            eventDispatcher = null;
        }

        void FixedUpdate() 
        {
            if (stepStartTimes == null)
                return;
            if (step >= countdownDelays.Length)
            {
                this.enabled = false;
                return;
            }
            
            double realTime = Time.time;

            // At most one step advances per tick. The index check keeps nextStepTime inside the
            // array on the last step, and the tick after the final step disables the component.
            if (realTime - nextStepTime >= (double) 0)
            {
                step++;
                if (step < stepStartTimes.Length - 1) nextStepTime = stepStartTimes[step+1];
                ThrowStepEvents(this, step);
            }
        }

        /// <summary>
        /// With three delays, step 0 also sends COUNTDOWN_STARTED, and steps 0 to 3 send Count 3,
        /// 2, 1, 0. Ready fires at step 2, and Go with COUNTDOWN_ENDED at step 3. Each callback is
        /// cleared after firing, so it runs once.
        /// </summary>
        private void ThrowStepEvents(object sender, int step)
        {
            if (step == 0)
            {
                if (DoesThrowEvents)
                    eventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.COUNTDOWN_STARTED);
            }

            if (DoesThrowEvents)
            {
                Hashtable tb = new Hashtable();
                tb.Add("Count", countdownDelays.Length - step);
                eventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.COUNTDOWN_STEP, new ActionEventArgs(tb));
            }

            if (step >= (countdownDelays.Length - 1))
            {
                if (Ready != null)
                {
                    Ready();
                    Ready = null;
                }
            }

            if (step >= countdownDelays.Length)
            {
                if (Go != null)
                {
                    Go();
                    Go = null;
                }


                if (DoesThrowEvents)
                    eventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.COUNTDOWN_ENDED);
            }
        }
        
        void OnDestroy()
        {
            Go = null;
            Ready = null;
        }
    }
}
