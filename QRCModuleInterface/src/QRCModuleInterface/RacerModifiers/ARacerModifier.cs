using System;
using System.Linq;
using System.Collections.Generic;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface.RacerModifiers {
	/// <summary>
	/// Represents a modifying effect on the racer and its attributes.
	/// </summary>
	public abstract class ARacerModifier {

		/// <summary>
		/// Gets or sets the priority of this modifier. Higher values are relevant for later in the execution chain.
		/// </summary>
		/// <value>Relative priority, lower values will be executed first.</value>
		public int priority= 0;

		/// <summary>
		/// The character of this modifier can be positive, negative or neutral for diplay in the GUI.
		/// </summary>
		protected ModifierCharacter character= ModifierCharacter.NONE;

		/// <summary>
		/// Gets the character of this modifier.
		/// </summary>
		public ModifierCharacter Character {
			// Subclasses set character in their constructors; it only describes how the modifier
			// is shown and does not change its effect.
			get { return this.character; }
		}

		/// <summary>
		/// A list of types that are incompatible with this modifier.
		/// </summary>
		public Type[] prohibitors = new Type[] { };

		/// <summary>
		/// Gets or sets the state of this modifier.
		/// </summary>
		public virtual bool IsExpired {
			// Subclasses may override this; durable modifiers also report expired once their time
			// has run out.
			get;
			protected set;
		}
		
		private bool enabled= true;
		/// <summary>
		/// Can be used to temporarily suppress this modifier.
		/// </summary>
		public bool IsEnabled {
			get {
				return this.enabled;
			}
			set {
				// The handler is only raised on a real change, so setting the same value twice
				// fires nothing.
				if (this.enabled != value) {
					this.enabled= value;
					if (enabledChangedHandler != null) {
						// tell list or whoever is interested
						enabledChangedHandler(this, new EventArgs());
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the duration of the modifier if the modifier is durable, otherwise a negative value..
		/// </summary>
		/// <returns>Positive value: time in seconds, negative value: not durable.</returns>
		public virtual float GetModifierDuration() {
			// Non-durable modifiers report -1 here, which marks them as permanent.
			return -1;
		}
		
		/// <summary>
		/// Gets the type of this modifier.
		/// </summary>
		/// <returns>Type as integer.</returns>
		public abstract int GetModifierTypeAsInt();

		/// <summary>
		/// Invoked when modifier was added to a list.
		/// </summary>
		/// <param name="list">List.</param>
		public abstract void OnAdd(IRacerModifierList list);

		/// <summary>
		/// Invoked when modifier was removed from a list.
		/// </summary>
		/// <param name="list">List.</param>
		public abstract void OnRemove(IRacerModifierList list);

		/// <summary>
		/// Expire this instance.
		/// </summary>
		public void Expire () {
			// Only sets the flag; the handlers stay hooked until the owning list calls OnRemove.
			IsExpired= true;
		}

		/// <summary>
		/// Subscribes to the EnabledChanged event.
		/// </summary>
		public event EventHandler EnabledChanged {
			add {
				EventHandler handler;
				EventHandler newHandler;
				// The loop retries until no other thread changed the field between reading it and
				// swapping it, so concurrent subscriptions are not lost.
				do {
					handler= this.enabledChangedHandler; 
					newHandler= (EventHandler)System.Delegate.Combine(handler, value);
				} while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.enabledChangedHandler, newHandler, handler) != handler);
			}
			remove	{
				EventHandler handler;
				EventHandler newHandler;
				// Same compare-and-swap loop as add; removing a handler that was never added
				// leaves the chain unchanged.
				do {
					handler= this.enabledChangedHandler; 
					newHandler= (EventHandler)System.Delegate.Remove(handler, value);
				} while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.enabledChangedHandler, newHandler, handler) != handler);
			}
		}

		// The "real" event.
		private EventHandler enabledChangedHandler;

		/// <summary>
		/// Sorts and adds a handler to an event.
		/// </summary>
		/// <param name="eventHook">Event hook.</param>
		/// <param name="handler">Handler.</param>
		public static void AddModHandlerSorted (object lockObj, ref FloatModHandler eventHook, FloatModHandler handler) {
			// The chain is rebuilt under the lock, so concurrent adds to the same hook must share
			// one lockObj.
			lock (lockObj) {
				if (eventHook == null) {
					eventHook+= handler;
				}
				else {
					// Merges the new handler into the current chain and sorts the whole list by
					// priority.
					List<Delegate> sortedInvocationList= GetSortedInvocationList(eventHook, handler);
					
					// Clears the hook before re-adding so no handler ends up in the chain twice.
					eventHook= null;
					
					// Re-adds the handlers in sorted order, so a lower priority runs first and a
					// later modifier can overwrite an earlier one's result.
					foreach (Delegate d in sortedInvocationList) eventHook+= (FloatModHandler)d;
				}
			}
		}
		/// <summary>
		/// Sorts and adds a handler to an event.
		/// </summary>
		/// <param name="eventHook">Event hook.</param>
		/// <param name="handler">Handler.</param>
		public static void AddModHandlerSorted (object lockObj, ref BoolModHandler eventHook, BoolModHandler handler) {
			lock (lockObj) {
				if (eventHook == null)
					eventHook+= handler;
				else {
					List<Delegate> sortedInvocationList= GetSortedInvocationList(eventHook, handler);
					
					eventHook= null;
					
					foreach (Delegate d in sortedInvocationList) eventHook+= (BoolModHandler)d;
				}
			}
		}
		/// <summary>
		/// Sorts and adds a handler to an event.
		/// </summary>
		/// <param name="eventHook">Event hook.</param>
		/// <param name="handler">Handler.</param>
		public static void AddModHandlerSorted (object lockObj, ref FloatBoolModHandler eventHook, FloatBoolModHandler handler) {
			lock (lockObj) {
				if (eventHook == null)
					eventHook+= handler;
				else {
					List<Delegate> sortedInvocationList= GetSortedInvocationList(eventHook, handler);
					
					eventHook= null;
					
					foreach (Delegate d in sortedInvocationList) eventHook+= (FloatBoolModHandler)d;
				}
			}
		}
		
		/// <summary>
		/// Static helper to sort invocation lists.
		/// </summary>
		/// <param name="eventHook">Event hook.</param>
		/// <param name="handler">Handler.</param>
		/// <returns>Returns the invocation list sorted by priority.</returns>
		private static List<Delegate> GetSortedInvocationList (MulticastDelegate eventHook, Delegate handler) {
			// The current chain plus the new handler, put in a list so it can be sorted.
			List<Delegate> sortedInvocationList= eventHook.GetInvocationList().ToList();
			
			sortedInvocationList.Add(handler);
			
			// List.Sort is not stable, so handlers with equal priority can end up in any order
			// relative to each other.
			sortedInvocationList.Sort(new PrioSorter());
			
			return sortedInvocationList;
		}
		
		private class PrioSorter : IComparer<Delegate>  {
		   public int Compare(Delegate x, Delegate y) {
				ARacerModifier cmpX = x.Target as ARacerModifier;
				ARacerModifier cmpY = y.Target as ARacerModifier;
		       
				// A handler whose target is not a modifier is sorted ahead of the others.
				if (cmpX == null)
					return -1;
				if (cmpY == null)
					return 1;
				// Subtracting the priorities is fine for the small values used here but would
				// overflow near the int limits.
				return cmpX.priority - cmpY.priority;
		   	}
		}
	}
}
