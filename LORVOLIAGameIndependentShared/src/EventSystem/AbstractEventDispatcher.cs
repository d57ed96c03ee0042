/*
 * Keeps handler tables keyed by event number and routes TriggerEvent calls to them. Enum-based
 * calls convert the enum to an int and go through AddHandler, RemoveHandler and TryDispatchEvent,
 * which use a per-sender table and a broadcast table; a null sender means broadcast. The obsolete
 * overloads that take a target use a third table of their own and call handlers directly. None of
 * the tables are locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace LORVOLIA.GameIndependent.Shared.EventSystem
{
    /// <summary>
    /// Dispatcher class handling events and their subscribers.
    /// Offers method to subscribe, unsubscribe and dispatch events.
    /// </summary>
    public abstract class AbstractEventDispatcher
    {
        ActionEventArgs defaultArgs = new ActionEventArgs(new Hashtable());

        /// <summary>
        /// Maps a sender object, then an event number, to the combined handler entry. A sender's
        /// inner list stays here even after all its events are removed.
        /// </summary>
        Dictionary<object, SortedList<int, ActionEvent>> eventHandlers = new Dictionary<object, SortedList<int, ActionEvent>>();
        /// <summary>
        /// Holds handlers registered with a null sender; DispatchEvent runs them for every sender,
        /// after any sender-specific ones.
        /// </summary>
        SortedList<int, ActionEvent> broadcastHandlers = new SortedList<int, ActionEvent>();
        /// <summary>
        /// Used only by the obsolete target overloads: event number, then target object, to handler
        /// entry.
        /// </summary>
        SortedList<int, Dictionary<object, ActionEvent>> targetedHandlerList = new SortedList<int, Dictionary<object, ActionEvent>>();

        #region CONSTRUCTOR
        public void Initialise()
        {
        }

        #endregion

        #region EVENT CONTROL METHODS USING OBJECTS

        [Obsolete]
        public void SubscribeEventHandler(int eventType, ActionEventHandler eventHandler, object target)
        {
            if (targetedHandlerList.ContainsKey(eventType))
            {
                // A second subscription for the same event and target is combined into the
                // existing entry rather than added as a new one.
                if (targetedHandlerList[eventType].ContainsKey(target))
                    targetedHandlerList[eventType][target].EventHandler += eventHandler;
                else
                    targetedHandlerList[eventType].Add(target, new ActionEvent(eventType, eventHandler));
            }
            else
            {
                targetedHandlerList.Add(eventType, new Dictionary<object, ActionEvent>());
                targetedHandlerList[eventType].Add(target, new ActionEvent(eventType, eventHandler));
            }
        }

        [Obsolete]
        public void UnsubscribeEventHandler(int eventType, ActionEventHandler eventHandler, object target)
        {
            if (targetedHandlerList.ContainsKey(eventType))
            {
                if (targetedHandlerList[eventType].ContainsKey(target))
                {
                    // The entry stays even when no handler is left; TriggerEvent checks
                    // EventDelegate for null before calling it.
                    targetedHandlerList[eventType][target].EventHandler -= eventHandler;
                }
            }
        }

        /// <summary>
        /// Unlike the int and Enum dispatch paths, this overload is not wrapped in
        /// TryDispatchEvent, so a handler's exception reaches the caller.
        /// </summary>
        [Obsolete]
        public virtual void TriggerEvent(object sender, object target, int eventType, ActionEventArgs args)
        {                        
            if (targetedHandlerList.ContainsKey(eventType))
            {
                if (targetedHandlerList[eventType].ContainsKey(target))
                {
                    if (targetedHandlerList[eventType][target].EventDelegate != null)
                    {
                        targetedHandlerList[eventType][target].EventDelegate(sender, args);
                    }
                }
            }
        }

        #endregion

        #region EVENT CONTROL METHODS
        /// <summary>
        /// A null sender routes these int-based calls to the broadcast table.
        /// </summary>
        [Obsolete]
        public void SubscribeEventHandler(int eventType, ActionEventHandler eventHandler) { AddHandler(null, eventType, eventHandler); }
        [Obsolete]
        public void UnsubscribeEventHandler(int eventType, ActionEventHandler eventHandler) { RemoveHandler(null, eventType, eventHandler); }

        [Obsolete]
        public virtual void TriggerEvent(object sender, int eventType, ActionEventArgs args)
        {
            TryDispatchEvent(sender, eventType, args);
        }

        public void SubscribeBroadcast(Enum eventType, ActionEventHandler eventHandler) { SubscribeFrom(null, eventType, eventHandler); }
        public void UnsubscribeBroadcast(Enum eventType, ActionEventHandler eventHandler) { UnsubscribeFrom(null, eventType, eventHandler); }
        /// <summary>
        /// Convert.ToInt32 makes the key numeric, so members of different enum types with equal
        /// values share one entry; two enums whose first member is 0 both map to key 0.
        /// </summary>
        public void SubscribeFrom(object sender, Enum eventType, ActionEventHandler eventHandler) { AddHandler(sender, Convert.ToInt32(eventType), eventHandler); }
        public void UnsubscribeFrom(object sender, Enum eventType, ActionEventHandler eventHandler) { RemoveHandler(sender, Convert.ToInt32(eventType), eventHandler); }
        public void TriggerEvent(object sender, Enum eventType, ActionEventArgs args) { TryDispatchEvent(sender, Convert.ToInt32(eventType), args); }
        /// <summary>
        /// Handlers receive null args here, not an empty ActionEventArgs.
        /// </summary>
        public void TriggerEvent(object sender, Enum eventType) { TryDispatchEvent(sender, Convert.ToInt32(eventType), null); }

        #endregion

        #region INTERNAL CORE DISPATCH FUNCTIONALITY

        /// <summary>
        /// One try covers both stages of DispatchEvent, so when a sender handler throws, the
        /// exception is logged and the broadcast handlers for that trigger do not run.
        /// </summary>
        void TryDispatchEvent(object sender, int eventType, ActionEventArgs args)
        {
            try
            {
                DispatchEvent(sender, eventType, args);
            }
            catch (Exception e)
            {
                DebugLog.DebugLog.Error("Exception occured while dispatching event.", e);
            }
        }

        void DispatchEvent(object sender, int eventType, ActionEventArgs args)
        {
            // A null sender skips the per-sender stage, so only broadcast handlers fire.
            if (sender != null)
            {
                if (eventHandlers.ContainsKey(sender))
                {
                    SortedList<int, ActionEvent> handlerList = eventHandlers[sender];

                    if (handlerList.ContainsKey(eventType))
                    {
                        handlerList[eventType].EventDelegate(sender, args);
                    }
                }
            }

            // Broadcast events
            if (broadcastHandlers.ContainsKey(eventType))
            {
                broadcastHandlers[eventType].EventDelegate(sender, args);
            }
        }

        // Use this function to map event handlers to previously added subscribers
        void AddHandler(object sender, int eventType, ActionEventHandler handler)
        {
            SortedList<int, ActionEvent> evts;

            if (sender == null)
            {
                evts = broadcastHandlers;
            }
            else
            {
                if (!eventHandlers.ContainsKey(sender))
                    eventHandlers.Add(sender, new SortedList<int, ActionEvent>());

                evts = eventHandlers[sender];
            }

            // Handlers for the same sender and event are combined into one ActionEvent entry; the
            // first subscription creates it.
            if (evts.ContainsKey(eventType)) evts[eventType].EventHandler += handler;
            else evts.Add(eventType, new ActionEvent(eventType, handler));
        }

        void RemoveHandler(object sender, int eventType, ActionEventHandler handler)
        {
            SortedList<int, ActionEvent> evts;
            if (sender == null)
            {
                evts = broadcastHandlers;
            }
            else
            {
                if (!eventHandlers.ContainsKey(sender))
                {
                    return;
                }

                evts = eventHandlers[sender];
            }

            if (evts.ContainsKey(eventType))
            {
                evts[eventType].EventHandler -= handler;
                // Once the last handler is gone the event entry is dropped, so DispatchEvent's
                // ContainsKey check no longer finds it and the next AddHandler starts a new entry.
                if (evts[eventType].EventDelegate == null)
                {
                    // Delete empty event dst
                    evts.Remove(eventType);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Event payload carrying a Hashtable; the parameterless constructor leaves Data null.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        protected Hashtable data;
        public Hashtable Data { get { return data; } }

        public ActionEventArgs() { }
        public ActionEventArgs(Hashtable data)
        {
            this.data = data;
        }
    }
}
