/*
 * Checks that AbstractEventDispatcher delivers a triggered event to the subscribers for its sender
 * and to the broadcast subscribers of its type, in that order, and to no one for an event type
 * without subscribers.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class EventDispatcherTests
    {
        /// <summary>
        /// The enum values serve as the dispatcher's event keys.
        /// </summary>
        enum RaceEvent { Started = 1, Finished = 2 }

        class RaceDispatcher : AbstractEventDispatcher { }

        [Fact]
        public void EventsReachBroadcastAndPerSenderSubscribers()
        {
            RaceDispatcher dispatcher = new RaceDispatcher();
            object racerA = new object(), racerB = new object();
            List<string> heard = new List<string>();
            dispatcher.SubscribeBroadcast(RaceEvent.Finished, (s, e) => heard.Add("all " + e.Data["lap"]));
            dispatcher.SubscribeFrom(racerA, RaceEvent.Finished, (s, e) => heard.Add("A " + e.Data["lap"]));

            // Sender A reaches both handlers, its own first.
            dispatcher.TriggerEvent(racerA, RaceEvent.Finished, new ActionEventArgs(new Hashtable { { "lap", 1 } }));
            // B has no subscriber of its own, so only the broadcast handler hears lap 2.
            dispatcher.TriggerEvent(racerB, RaceEvent.Finished, new ActionEventArgs(new Hashtable { { "lap", 2 } }));
            // Started has no subscriber, so lap 3 is heard by no one.
            dispatcher.TriggerEvent(racerA, RaceEvent.Started, new ActionEventArgs(new Hashtable { { "lap", 3 } }));

            Assert.Equal(new[] { "A 1", "all 1", "all 2" }, heard);
        }
    }
}
